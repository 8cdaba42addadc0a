/*
 * Walks a WPF visual tree to reach a DataGrid cell's container and put the keyboard in its editor.
 * TryFindCell goes from a cell's item and column to its DataGridCell, and climbs with FindParent
 * when the content's parent isn't the cell. SelectContent searches down the cell with the
 * breadth-first search.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Presentation.Infra.Wpf
{
    public static class VisualTreeExtensions
    {
        // Breadth-first: the nearer descendants come first (a TabControl's content host before its tab headers' presenters).
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject pai) where T : DependencyObject
        {
            // A null root yields nothing instead of throwing.
            if (pai == null) yield break;
            var fila = new Queue<DependencyObject>();
            fila.Enqueue(pai);
            while (fila.Count > 0)
            {
                var atual = fila.Dequeue();
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(atual); i++)
                {
                    var filho = VisualTreeHelper.GetChild(atual, i);
                    // The root itself is never yielded, only its descendants. Every child is
                    // queued whether or not it matches, so matches nested inside a match are found
                    // as well.
                    if (filho is T encontrado) yield return encontrado;
                    fila.Enqueue(filho);
                }
            }
        }

        /// <summary>
        /// Same as FindVisualChild: the nearest descendant of type T, or null when there is none.
        /// </summary>
        public static T FindChild<T>(this DependencyObject pai) where T : DependencyObject => pai.FindVisualChildren<T>().FirstOrDefault();

        public static T FindVisualChild<T>(this DependencyObject pai) where T : DependencyObject => pai.FindVisualChildren<T>().FirstOrDefault();

        // The cell's container, or null when its row or column is not realised (virtualised away).
        public static DataGridCell TryFindCell(this DataGrid grid, DataGridCellInfo celula)
        {
            // A cell info without a column or item, such as a default one, has no cell.
            if (celula.Column == null || celula.Item == null) return null;
            var linha = grid.ItemContainerGenerator.ContainerFromItem(celula.Item) as DataGridRow;
            if (linha == null) return null;
            var conteudo = celula.Column.GetCellContent(linha);
            // The content's Parent is normally the cell. When it isn't, the visual tree is climbed
            // from the content.
            return conteudo?.Parent as DataGridCell ?? (conteudo == null ? null : FindParent<DataGridCell>(conteudo));
        }

        // Focuses the cell's text box (the cell itself when it has none) and selects all of its text.
        public static void SelectContent(this DataGridCell celula)
        {
            var textBox = celula.FindVisualChild<TextBox>();
            if (textBox == null)
            {
                celula.Focus();
                return;
            }
            // Keyboard focus goes to the text box itself, so typing replaces the selected text.
            Keyboard.Focus(textBox);
            textBox.SelectAll();
        }

        private static T FindParent<T>(DependencyObject filho) where T : DependencyObject
        {
            var atual = VisualTreeHelper.GetParent(filho);
            while (atual != null && !(atual is T)) atual = VisualTreeHelper.GetParent(atual);
            return atual as T;
        }
    }
}
