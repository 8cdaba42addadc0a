/*
 * Turns a WinForms DataGridView, or prepared headers, widths, alignments and rows, into PDF bytes.
 * The output has a title, one line per filter, and a full-width table whose header repeats on each
 * page, with the application name, print time and page number in the footer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace PdfUtility
{
    public static class PdfBuilder
    {
        // In the order of FConfiguraImpressao.cbPapel's items: A4, Carta, Ofício, A3.
        private static readonly Rectangle[] Papeis = { PageSize.A4, PageSize.Letter, PageSize.Legal, PageSize.A3 };

        // The last argument's meaning is not visible in src (FRelatorioDeItensDeOrdensDeCompra passes false); it changes nothing.
        public static byte[] Build(int papel, DataGridView grid, string titulo, Dictionary<string, string> filtros, string nomeDoAplicativo, bool paisagem, bool b)
        {
            // Takes only visible, non-image columns in display order, so the PDF follows the
            // layout on screen.
            var colunas = Colunas(grid);
            // Rows are read lazily while the table is built; cells are looked up by the column's
            // Index, which follows the data rather than DisplayIndex.
            var linhas = Linhas(grid).Select(r => colunas.Select(c => Texto(r.Cells[c.Index])).ToArray());
            return Build(papel, titulo, filtros, nomeDoAplicativo, paisagem, colunas.Select(c => c.HeaderText).ToList(), colunas.Select(c => (float)c.Width).ToList(), colunas.Select(c => Alinhamento(c.InheritedStyle.Alignment.ToString())).ToList(), linhas);
        }

        internal static byte[] Build(int papel, string titulo, Dictionary<string, string> filtros, string nomeDoAplicativo, bool paisagem, List<string> cabecalhos, List<float> larguras, List<int> alinhamentos, IEnumerable<string[]> linhas)
        {
            // Unknown paper codes fall back to A4, e.g. 2 gives Legal and 7 gives A4.
            var pagina = papel >= 0 && papel < Papeis.Length ? Papeis[papel] : PageSize.A4;
            var saida = new MemoryStream();
            var documento = new Document(paisagem ? pagina.Rotate() : pagina, 20, 20, 20, 20);
            PdfWriter.GetInstance(documento, saida);
            documento.AddAuthor(nomeDoAplicativo ?? "");
            documento.AddTitle(titulo ?? "");
            // The true flag makes HeaderFooter append the page number after "Página ".
            documento.Footer = new HeaderFooter(new Phrase(nomeDoAplicativo + "  -  " + DateTime.Now.ToString("dd/MM/yyyy HH:mm") + "  -  Página ", BasicPdfWriter.HELVETICA_8_NORMAL), true) { BorderWidth = 0, Alignment = Element.ALIGN_RIGHT };
            documento.Open();
            documento.Add(new Paragraph(titulo ?? "", BasicPdfWriter.ARIAL_10_BOLD));
            var fonteDosFiltros = FontFactory.GetFont(FontFactory.COURIER, 8, Font.NORMAL);
            // Key and value are joined as they stand, e.g. "Status: " and "Aberto" print "Status:
            // Aberto".
            foreach (var filtro in filtros ?? new Dictionary<string, string>()) documento.Add(new Paragraph(filtro.Key + filtro.Value, fonteDosFiltros));
            // Widths are relative shares of the page width; a zero width becomes 1 so every column
            // keeps a positive share.
            var tabela = new PdfPTable(larguras.Select(l => Math.Max(l, 1f)).ToArray()) { WidthPercentage = 100, HeaderRows = 1, SpacingBefore = 6 };
            tabela.DefaultCell.BorderWidth = .5f;
            tabela.DefaultCell.BorderColor = BaseColor.Gray;
            // Cells copy DefaultCell when they are added, so the grey background must be set
            // before the header row and switched to white right after it.
            tabela.DefaultCell.BackgroundColor = BasicPdfWriter.TABLE_HEADER_BACKGROUND_COLOR;
            tabela.DefaultCell.HorizontalAlignment = Element.ALIGN_CENTER;
            foreach (var cabecalho in cabecalhos) tabela.AddCell(new Phrase(cabecalho ?? "", BasicPdfWriter.HELVETICA_8_BOLD));
            tabela.DefaultCell.BackgroundColor = BasicPdfWriter.TABLE_BODY_BACKGROUND_COLOR;
            foreach (var linha in linhas)
                for (int i = 0; i < linha.Length; i++)
                {
                    // Each row must have as many values as alinhamentos has entries.
                    tabela.DefaultCell.HorizontalAlignment = alinhamentos[i];
                    tabela.AddCell(new Phrase(linha[i] ?? "", BasicPdfWriter.HELVETICA_8_NORMAL));
                }
            documento.Add(tabela);
            documento.Close();
            // ToArray still works after Close has closed the MemoryStream.
            return saida.ToArray();
        }

        internal static List<DataGridViewColumn> Colunas(DataGridView grid) => grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && !(c is DataGridViewImageColumn)).OrderBy(c => c.DisplayIndex).ToList();

        internal static IEnumerable<DataGridViewRow> Linhas(DataGridView grid) => grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow && r.Visible);

        /// <summary>
        /// Booleans print as Sim or Não; a null FormattedValue becomes an empty string.
        /// </summary>
        internal static string Texto(DataGridViewCell celula) => celula.FormattedValue is bool b ? (b ? "Sim" : "Não") : Convert.ToString(celula.FormattedValue);

        /// <summary>
        /// Checks how the alignment name ends: MiddleRight gives right, TopCenter gives centre, and
        /// NotSet or anything else gives left.
        /// </summary>
        internal static int Alinhamento(string alinhamento) => alinhamento.EndsWith("Right") ? Element.ALIGN_RIGHT : alinhamento.EndsWith("Center") ? Element.ALIGN_CENTER : Element.ALIGN_LEFT;
    }
}
