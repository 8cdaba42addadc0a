/*
 * Exports a WPF DataGrid to PDF by reading each visible column's value for every item through a
 * copy of the column's binding. It then passes the headers, widths, alignments and text rows to
 * PdfBuilder.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using iTextSharp.text;

namespace PdfUtility
{
    public static class WpfPdfBuilder
    {
        public static byte[] Build(int papel, DataGrid grid, string titulo, Dictionary<string, string> filtros, string nomeDoAplicativo, bool paisagem)
        {
            var colunas = Colunas(grid);
            var itens = Itens(grid);
            // A column is right-aligned when its first non-null raw value is numeric, such as a
            // decimal price; a column whose values are all null stays left-aligned.
            var alinhamentos = colunas.Select(c => itens.Select(i => Valor(c, i, false)).FirstOrDefault(v => v != null) is var v && IsNumero(v) ? Element.ALIGN_RIGHT : Element.ALIGN_LEFT).ToList();
            var linhas = itens.Select(i => colunas.Select(c => (string)Valor(c, i, true)).ToArray());
            // A column not yet measured, with ActualWidth 0, counts as 100 units wide.
            return PdfBuilder.Build(papel, titulo, filtros, nomeDoAplicativo, paisagem, colunas.Select(c => c.Header?.ToString()).ToList(), colunas.Select(c => (float)(c.ActualWidth > 0 ? c.ActualWidth : 100)).ToList(), alinhamentos, linhas);
        }

        internal static List<DataGridColumn> Colunas(DataGrid grid) => grid.Columns.Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex).ToList();

        /// <summary>
        /// Drops the blank new-row placeholder the grid shows when adding rows is enabled.
        /// </summary>
        internal static List<object> Itens(DataGrid grid) => grid.Items.Cast<object>().Where(i => i != CollectionView.NewItemPlaceholder).ToList();

        // The column's value for the item through a copy of its binding (path, converter, StringFormat when formatado).
        internal static object Valor(DataGridColumn coluna, object item, bool formatado)
        {
            var original = coluna.ClipboardContentBinding as Binding;
            // Without a clipboard binding path, SortMemberPath names the property; with neither,
            // the value is null.
            var caminho = original?.Path?.Path ?? coluna.SortMemberPath;
            if (string.IsNullOrEmpty(caminho)) return null;
            var binding = new Binding(caminho) { Mode = BindingMode.OneWay, Converter = original?.Converter, ConverterParameter = original?.ConverterParameter, StringFormat = original?.StringFormat };
            // The current culture is set because WPF formats bindings in en-US otherwise, which
            // would change how numbers and dates look.
            var alvo = new TextBlock { DataContext = item, Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag) };
            // Tag is an object target, so it receives the converted raw value; StringFormat
            // applies only to Text.
            BindingOperations.SetBinding(alvo, FrameworkElement.TagProperty, binding);
            BindingOperations.SetBinding(alvo, TextBlock.TextProperty, binding);
            return alvo.Tag is bool b ? (b ? "Sim" : "Não") : formatado ? alvo.Text : alvo.Tag;
        }

        internal static bool IsNumero(object valor) => valor is decimal || valor is double || valor is float || valor is int || valor is long || valor is short || valor is byte;
    }
}
