/*
 * Renders a quotation map as a landscape A4 PDF held in memory. It writes a title line, a block of
 * general data, and a grid that sets each product's quantity beside every supplier's price,
 * quantity and total, plus the lowest-price total. GeraPdf runs a fixed sequence on one writer: it
 * attaches the footer, opens the document, writes the sections and closes the document before the
 * stream is taken. Each section builds a table in the inherited table field, fills it through
 * AddCell using the inherited currentFont and the table's DefaultCell, then adds it to the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Infra.TypeExtension;
using Presentation.Infra.Context;
using DataTransfer.DTO;
using static ValnoVia.ViewModels.MapaDeCotacoesViewModel;
using PdfUtility;

namespace ValnoVia.Writers
{
    public class MapaDeCotacoesPdfWriter : BasicPdfWriter
    {
        /// <summary>
        /// Set once by GeraPdf before any section is written; every section method reads its data
        /// from here.
        /// </summary>
        private MapaVM mapaVM;

        public static MemoryStream GeraPdf(MapaVM mapaVM)
        {
            MapaDeCotacoesPdfWriter pdfWriter = new MapaDeCotacoesPdfWriter();
            pdfWriter.mapaVM = mapaVM;
            pdfWriter.initDocument(PageSize.A4.Rotate(), 20f, 20f, 20f, 20f);
            // The footer is attached before document.Open so it is already in place when the first
            // page begins.
            pdfWriter.escreveRodape();
            pdfWriter.document.Open();
            pdfWriter.escreveTitulo();
            pdfWriter.escreveDadosGeraisDoMapa();
            pdfWriter.escreveCotacoes();
            pdfWriter.document.Close();

            return pdfWriter.GetMemoryStream();
        }

        private void escreveTitulo()
        {
            // Single full-width column. The title cell is added as a ready PdfPCell, which keeps
            // its own settings instead of taking DefaultCell's, so its borders are switched off on
            // the cell itself too.
            table = new PdfPTable(1);
            table.SetWidths(new int[] { 100 });
            table.HeaderRows = 0;
            table.WidthPercentage = 100;
            table.DefaultCell.DisableBorderSide(PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER);

            PdfPCell cell = new PdfPCell(new Phrase("Mapa de Cotações " + mapaVM.Mapa.Id, ARIAL_10_BOLD));
            cell.PaddingTop = 10;
            cell.HorizontalAlignment = HORIZONTAL_ALIGN_CENTER;
            cell.DisableBorderSide(PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER);
            table.AddCell(cell);

            document.Add(table);
        }

        private void escreveDadosGeraisDoMapa()
        {
            // Label and value columns in an 8 to 92 ratio. Cells go in pairs, so each AddCell pair
            // below fills exactly one row.
            table = criaTabela(new int[] { 8, 92 });
            table.DefaultCell.PaddingTop = 2;
            table.DefaultCell.PaddingBottom = 2;
            table.DefaultCell.DisableBorderSide(PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER);

            AddCell("Data:");
            AddCell(mapaVM.DataDeCriacao);

            // The title and requisition rows are skipped when null or blank, while the date row is
            // always written. Adding only whole pairs keeps every row complete.
            if (!string.IsNullOrWhiteSpace(mapaVM.Titulo))
            {
                AddCell("Título:");
                AddCell(mapaVM.Titulo);
            }

            if (!string.IsNullOrWhiteSpace(mapaVM.Requisicao))
            {
                AddCell("Requisição:");
                AddCell(mapaVM.Requisicao);
            }

            document.Add(table);
        }

        private void escreveCotacoes()
        {
            // Relative widths: product 15, unit 3, quantity 3, then three runs of 4 per supplier
            // for its price, quantity and total columns, and 5 for the lowest-price total. With 2
            // suppliers that is 3 + 6 + 1 = 10 columns.
            List<int> larguraColunas = new List<int>();
            larguraColunas.Add(15);
            larguraColunas.Add(3);
            larguraColunas.Add(3);
            larguraColunas.AddRange(mapaVM.Mapa.Fornecedores.Select(f => 4));
            larguraColunas.AddRange(mapaVM.Mapa.Fornecedores.Select(f => 4));
            larguraColunas.AddRange(mapaVM.Mapa.Fornecedores.Select(f => 4));
            larguraColunas.Add(5);

            table = criaTabela(larguraColunas.ToArray());
            currentFont = ARIAL_8_BOLD;
            // The first three header cells span both header rows. Afterwards the earlier vertical
            // alignment and a rowspan of 1 are restored, so later cells occupy a single row.
            int tmpVerticalAlignment = table.DefaultCell.VerticalAlignment;
            table.DefaultCell.VerticalAlignment = VERTICAL_ALIGN_CENTER;
            table.DefaultCell.Rowspan = 2;
            AddCell("Produto", HORIZONTAL_ALIGN_CENTER);
            AddCell("Un", HORIZONTAL_ALIGN_CENTER);
            AddCell("Quant", HORIZONTAL_ALIGN_CENTER);
            table.DefaultCell.Rowspan = 1;
            table.DefaultCell.VerticalAlignment = tmpVerticalAlignment;

            foreach (MapaDeCotacoesDTO.FornecedorDTO fornecedor in mapaVM.Mapa.Fornecedores)
            {
                // Each supplier's name and contact sit over its three sub-columns. Colspan goes
                // back to 1 so the next cell isn't widened.
                table.DefaultCell.Colspan = 3;
                AddCell(fornecedor.NomeFantasia + "\n" + fornecedor.NomeDoContato, HORIZONTAL_ALIGN_CENTER);
                table.DefaultCell.Colspan = 1;
            }

            table.DefaultCell.Rowspan = 2;
            AddCell("Valor Total ao Menor Preco", HORIZONTAL_ALIGN_CENTER);
            table.DefaultCell.Rowspan = 1;

            currentFont = ARIAL_8_BOLD;
            // The second header row holds only the supplier sub-headings, because the rowspans
            // above already cover its first three columns and its last one. With 2 suppliers it
            // adds 6 cells.
            for (int i = 0; i < mapaVM.Mapa.Fornecedores.Count; i++)
            {
                AddCell("Preço", HORIZONTAL_ALIGN_CENTER);
                AddCell("Quant", HORIZONTAL_ALIGN_CENTER);
                AddCell("Valor Total", HORIZONTAL_ALIGN_CENTER);
            }

            // Always adds exactly three cells for one supplier, using blanks when the price has no
            // value, so later cells stay under the right headings. Numbers get grouping and two
            // decimals, e.g. 1234.5 becomes 1,234.50 under a culture with those separators.
            void escrevePreco(decimal? preco, decimal? quantidade, decimal? valorTotal)
            {
                if (preco.HasValue)
                {
                    AddCell(string.Format("{0:#,##0.00}", preco), HORIZONTAL_ALIGN_CENTER);
                    AddCell(string.Format("{0:#,##0.00}", quantidade), HORIZONTAL_ALIGN_CENTER);
                    AddCell(string.Format("{0:#,##0.00}", valorTotal), HORIZONTAL_ALIGN_CENTER);
                }
                else
                {
                    AddCell(string.Empty, HORIZONTAL_ALIGN_CENTER);
                    AddCell(string.Empty, HORIZONTAL_ALIGN_CENTER);
                    AddCell(string.Empty, HORIZONTAL_ALIGN_CENTER);
                }
            }

            int ultimoIndiceDaColecaoDeCotacoes = mapaVM.Cotacoes.LastIndex;
            currentFont = ARIAL_8_NORMAL;
            // Body cells drop their top and bottom borders, so rows are divided only by vertical
            // lines. The row at the last index turns the bottom border back on to close the grid.
            table.DefaultCell.DisableBorderSide(PdfPCell.TOP_BORDER);
            table.DefaultCell.DisableBorderSide(PdfPCell.BOTTOM_BORDER);
            for (int i = 0; i <= ultimoIndiceDaColecaoDeCotacoes; i++)
            {
                if (i == ultimoIndiceDaColecaoDeCotacoes)
                {
                    table.DefaultCell.EnableBorderSide(PdfPCell.BOTTOM_BORDER);
                }

                CotacaoVM cotacao = mapaVM.Cotacoes[i];
                AddCell(cotacao.NomeDoProduto, HORIZONTAL_ALIGN_LEFT);
                AddCell(cotacao.AbreviaturaDaUnidadeDeMedida, HORIZONTAL_ALIGN_CENTER);
                AddCell(string.Format("{0:#,##0.00}", cotacao.Quantidade), HORIZONTAL_ALIGN_CENTER);

                // Supplier position j reads the quote fields numbered j + 1, so the first supplier
                // uses Preco1, Quantidade1 and ValorTotal1. Cases exist for positions 0 to 5.
                for (int j = 0; j < mapaVM.Mapa.Fornecedores.Count; j++)
                {
                    switch (j)
                    {
                        case 0:
                            escrevePreco(cotacao.Preco1, cotacao.Quantidade1, cotacao.ValorTotal1);
                            break;
                        case 1:
                            escrevePreco(cotacao.Preco2, cotacao.Quantidade2, cotacao.ValorTotal2);
                            break;
                        case 2:
                            escrevePreco(cotacao.Preco3, cotacao.Quantidade3, cotacao.ValorTotal3);
                            break;
                        case 3:
                            escrevePreco(cotacao.Preco4, cotacao.Quantidade4, cotacao.ValorTotal4);
                            break;
                        case 4:
                            escrevePreco(cotacao.Preco5, cotacao.Quantidade5, cotacao.ValorTotal5);
                            break;
                        case 5:
                            escrevePreco(cotacao.Preco6, cotacao.Quantidade6, cotacao.ValorTotal6);
                            break;
                    }
                }

                AddCell(string.Format("{0:#,##0.00}", cotacao.ValorTotalAoMenorPreco), HORIZONTAL_ALIGN_CENTER);
            }

            document.Add(table);
        }

        private void escreveRodape()
        {
            // The Complete extension produces the footer's first line and the gap between the
            // application name and the time. The time is the local clock when the PDF is
            // generated, and false leaves the footer without a page number.
            Phrase frase = new Phrase(string.Empty.Complete(124, "_"), ARIAL_8_NORMAL);
            frase.Add(Context.NomeDoAplicativo + string.Empty.Complete(197, " ") + DateTime.Now.ToString("dd/MM/yyyy HH:mm"));
            pageFooter = new HeaderFooter(frase, false);
            pageFooter.BorderWidth = 0;
            document.Footer = pageFooter;
        }

        /// <summary>
        /// Shared setup for the data tables: full width, 4 points of space above, and thin black
        /// borders with the header background on every cell added through DefaultCell, body rows
        /// included. It also resets currentFont to normal weight, so a caller that wants bold must
        /// set the font after this call.
        /// </summary>
        private PdfPTable criaTabela(int[] largurasDasColunas)
        {
            PdfPTable table = new PdfPTable(largurasDasColunas.Length);
            table.HeaderRows = 0;
            table.WidthPercentage = 100;
            table.SetWidths(largurasDasColunas);
            table.DefaultCell.BackgroundColor = TABLE_HEADER_BACKGROUND_COLOR;
            table.DefaultCell.BorderColor = iTextSharp.text.Color.BLACK;
            table.DefaultCell.BorderWidth = 0.5f;
            table.DefaultCell.VerticalAlignment = VERTICAL_ALIGN_CENTER;
            table.DefaultCell.HorizontalAlignment = HORIZONTAL_ALIGN_LEFT;
            table.SpacingBefore = 4;
            currentFont = ARIAL_8_NORMAL;
            return table;
        }
    }
}
