/*
 * Exports a WPF DataGrid by reading its columns and item values through WpfPdfBuilder, writing
 * them with XlsViewer.Escreve and handing the resulting path to PdfViewer.View.
 */
using System.Linq;
using System.Windows.Controls;
using PdfUtility;

namespace ExcelUtility
{
    public static class WpfXlsViewer
    {
        public static void View(DataGrid grid, string nomeDoAplicativo, string titulo)
        {
            var colunas = WpfPdfBuilder.Colunas(grid);
            var linhas = WpfPdfBuilder.Itens(grid).Select(i => colunas.Select(c => WpfPdfBuilder.Valor(c, i, false)).ToArray());
            // Every format is null, so Escreve picks each cell's format from its value's type.
            PdfViewer.View(XlsViewer.Escreve(nomeDoAplicativo, titulo, colunas.Select(c => c.Header?.ToString()).ToList(), colunas.Select(c => (string)null).ToList(), linhas));
        }
    }
}
