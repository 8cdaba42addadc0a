/*
 * Builds an XLSX quotation map with NPOI, saves it to a new file and returns that file's name.
 * Write stores the view model, creates the workbook and sheet on the base class, then calls the
 * section writers in a fixed order. All of them share the rowIndex cursor and each takes the next
 * row with ++rowIndex, so their call order is the row order. Columns start at index 1, and each
 * supplier in Mapa.Fornecedores occupies three consecutive columns (price, quantity, total). The
 * header rows and every quotation row step through those columns the same way, which keeps each
 * value under its supplier's heading.
 */
using static ValnoVia.ViewModels.MapaDeCotacoesViewModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System.IO;
using ExcelUtility;
using DataTransfer.DTO;

namespace ValnoVia.Writers
{
    public class MapaDeCotacoesExcelWriter : BasicExcelWriter
    {

        /// <summary>
        /// Set at the start of Write and read by every section method, none of which takes
        /// parameters.
        /// </summary>
        private MapaVM mapaVM;

        /// <summary>
        /// These styles are filled once by criaEstilos and reused for every cell of their kind
        /// instead of creating a style per cell.
        /// </summary>
        private ICellStyle estiloDosFiltros;

        private ICellStyle estiloDaColunaFornecedor;

        private ICellStyle estiloDaColunaProduto;
        private ICellStyle estiloDaColunaUnidade;
        private ICellStyle estiloDaColunaQuantidade;
        private ICellStyle estiloDaColunaPreco;

        /// <summary>
        /// Zero-based row cursor shared by all sections; it is only ever incremented and is not
        /// reset inside Write. On a new writer the title goes to row 1, row 2 stays blank, the
        /// general data fills rows 3 to 5, the two header rows are 6 and 7, and quotations start at
        /// row 8.
        /// </summary>
        private int rowIndex;

        /// <summary>
        /// Escreve o relatório dados informados 
        /// </summary>
        /// <param name="mapaVM"></param>
        /// <returns></returns>
        public string Write(MapaVM mapaVM)
        {
            this.mapaVM = mapaVM;
            workbook = new XSSFWorkbook();
            sheet = workbook.CreateSheet("Plan1");
            sheet.DisplayGridlines = false;

            // NUMERO DE FORNECEDORES * 3 COLUNAS POR FORNECEDOR + 4 COLUNAS FIXAS
            int numberOfColumns = mapaVM.Mapa.Fornecedores.Count * 3 + 4;
            
            string title = $"Mapa de Cotações {mapaVM.Mapa.Id}";
            // WriteTitle receives the incremented cursor, so the title goes to row 1 and is given
            // numberOfColumns; with two suppliers that is 2 * 3 + 4 = 10.
            WriteTitle(title, ++ rowIndex, numberOfColumns);

            // Advances the cursor without creating a row, which leaves one empty row between the
            // title and the general data.
            rowIndex++;

            // The styles must exist before the general data, header and quotation rows use them.
            criaEstilos();
            escreveDadosGeraisDoMapa();
            escreveCabecalhoDasCotacoes();
            escreveCotacoes();

            // Runs after every row exists, so the sizing sees the final contents.
            AutoSizeColumns(numberOfColumns);


            ExcelFileNameGenerator excelFileNameGenerator = new ExcelFileNameGenerator();
            string file = excelFileNameGenerator.Name();
            // FileMode.Create overwrites any file that already has the generated name.
            FileStream stream = new FileStream(file, FileMode.Create);
            workbook.Write(stream);

            // The caller receives the path of the saved workbook, not its contents.
            return file;
        }

        private void criaEstilos()
        {
            // Only the quantity and price styles carry a number format: quantities show two to
            // four decimals and prices exactly two, so 1234.5 appears as 1,234.50 under both.
            estiloDosFiltros = CreateCellStyle(HorizontalAlignment.Left, BorderStyle.None, IndexedColors.White.Index, null);
            estiloDaColunaFornecedor = CreateCellStyle(HorizontalAlignment.Center, BorderStyle.Thin, IndexedColors.Grey25Percent.Index, null);
            estiloDaColunaProduto = CreateCellStyle(HorizontalAlignment.Left, BorderStyle.Thin, IndexedColors.Grey25Percent.Index, null);
            estiloDaColunaUnidade = CreateCellStyle(HorizontalAlignment.Center, BorderStyle.Thin, IndexedColors.Grey25Percent.Index, null);
            estiloDaColunaQuantidade = CreateCellStyle(HorizontalAlignment.Center, BorderStyle.Thin, IndexedColors.Grey25Percent.Index, "#,##0.00##");
            estiloDaColunaPreco = CreateCellStyle(HorizontalAlignment.Center, BorderStyle.Thin, IndexedColors.Grey25Percent.Index, "#,##0.00");
        }

        private void escreveDadosGeraisDoMapa()
        {
            IRow row;

            // Each line is written in column 1 and merged across columns 1 and 2 to give the label
            // text more room.
            row = sheet.CreateRow(++rowIndex);
            WriteCellValue($"Data: {mapaVM.DataDeCriacao}", row, 1, estiloDosFiltros);
            sheet.AddMergedRegion(new CellRangeAddress(row.RowNum, row.RowNum, 1, 2));

            row = sheet.CreateRow(++rowIndex);
            WriteCellValue($"Título: {mapaVM.Titulo}", row, 1, estiloDosFiltros);
            sheet.AddMergedRegion(new CellRangeAddress(row.RowNum, row.RowNum, 1, 2));
            
            row = sheet.CreateRow(++rowIndex);
            WriteCellValue($"Requisição: {mapaVM.Requisicao}", row, 1, estiloDosFiltros);
            sheet.AddMergedRegion(new CellRangeAddress(row.RowNum, row.RowNum, 1, 2));
        }

        private void escreveCabecalhoDasCotacoes()
        {
            int column = 0;

            // In the first header row, the fixed headings fill columns 1 to 3, and each supplier's
            // name goes in the first of its three columns.
            IRow row = sheet.CreateRow(++rowIndex);
            WriteCellValue("Produto", row, ++column, estiloDaColunaProduto);
            WriteCellValue("Unidade", row, ++column, estiloDaColunaUnidade);
            WriteCellValue("Quantidade", row, ++column, estiloDaColunaQuantidade);

            foreach (MapaDeCotacoesDTO.FornecedorDTO fornecedor in mapaVM.Mapa.Fornecedores)
            {
                WriteCellValue(fornecedor.NomeFantasia, row, ++column, estiloDaColunaFornecedor);
                // The blank cells get the same style, so the cells covered by the merge keep the
                // border and fill.
                WriteCellValue("", row, ++column, estiloDaColunaFornecedor);
                WriteCellValue("", row, ++column, estiloDaColunaFornecedor);
                // After three increments, column points at the supplier's last column, so the
                // range column-2 to column merges its three cells; the first supplier covers
                // columns 4 to 6 and the second covers 7 to 9.
                sheet.AddMergedRegion(new CellRangeAddress(row.RowNum, row.RowNum, column - 2, column));
            }

            // The last heading comes after all supplier columns, at column 3 × supplier count + 4.
            WriteCellValue("Valor Total", row, ++column, estiloDaColunaPreco);

            // Starts again from column 0 so that the second header row lines up with the first.
            column = 0;

            row = sheet.CreateRow(++rowIndex);
            WriteCellValue("", row, ++column, estiloDaColunaProduto);
            // Each fixed heading is merged with the blank cell below it, so Produto, Unidade and
            // Quantidade span both header rows.
            sheet.AddMergedRegion(new CellRangeAddress(row.RowNum-1, row.RowNum, column, column));
            WriteCellValue("", row, ++column, estiloDaColunaUnidade);
            sheet.AddMergedRegion(new CellRangeAddress(row.RowNum - 1, row.RowNum, column, column));
            WriteCellValue("", row, ++column, estiloDaColunaQuantidade);
            sheet.AddMergedRegion(new CellRangeAddress(row.RowNum - 1, row.RowNum, column, column));

            // The subheadings sit under each supplier's merged name, in the same three-column
            // order that escrevePreco writes.
            for (int i = 0; i < mapaVM.Mapa.Fornecedores.Count; i++)
            {
                WriteCellValue("Preço", row, ++column, estiloDaColunaPreco);
                WriteCellValue("Quantidade", row, ++column, estiloDaColunaQuantidade);
                WriteCellValue("Valor Total", row, ++column, estiloDaColunaPreco);
            }

            // Goes under Valor Total, which completes the two-row heading of the last column.
            WriteCellValue("ao Menor Preço", row, ++column, estiloDaColunaPreco);

        }

        private void escreveCotacoes()
        {

            // Writes one sheet row per quotation, in the order of mapaVM.Cotacoes.
            foreach (CotacaoVM cotacao in mapaVM.Cotacoes)
            {
                int colIndex = 0;

                IRow row = sheet.CreateRow(++rowIndex);

                WriteCellValue(cotacao.NomeDoProduto, row, ++colIndex, estiloDaColunaProduto);
                WriteCellValue(cotacao.AbreviaturaDaUnidadeDeMedida, row, ++colIndex, estiloDaColunaUnidade);
                WriteCellValue(cotacao.Quantidade, row, ++colIndex, estiloDaColunaQuantidade);

                // Loop index i selects property set i+1 (Preco1 for the first supplier, and so
                // on), so the order of Mapa.Fornecedores has to match that numbering; the switch
                // covers indices 0 to 5.
                for (int i = 0; i < mapaVM.Mapa.Fornecedores.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            escrevePreco(cotacao.Preco1, cotacao.Quantidade1, cotacao.ValorTotal1, row, ref colIndex);
                            break;
                        case 1:
                            escrevePreco(cotacao.Preco2, cotacao.Quantidade2, cotacao.ValorTotal2, row, ref colIndex);
                            break;
                        case 2:
                            escrevePreco(cotacao.Preco3, cotacao.Quantidade3, cotacao.ValorTotal3, row, ref colIndex);
                            break;
                        case 3:
                            escrevePreco(cotacao.Preco4, cotacao.Quantidade4, cotacao.ValorTotal4, row, ref colIndex);
                            break;
                        case 4:
                            escrevePreco(cotacao.Preco5, cotacao.Quantidade5, cotacao.ValorTotal5, row, ref colIndex);
                            break;
                        case 5:
                            escrevePreco(cotacao.Preco6, cotacao.Quantidade6, cotacao.ValorTotal6, row, ref colIndex);
                            break;

                        default:
                            break;
                    }
                }

                // Written after the supplier blocks, so it lands in the same column as the Valor
                // Total heading.
                WriteCellValue(cotacao.ValorTotalAoMenorPreco, row, ++colIndex, estiloDaColunaPreco);
            }
        }

        /// <summary>
        /// Moves the caller's column forward through ref by exactly three in both branches. That
        /// keeps later suppliers and the final total aligned even when a supplier has no price.
        /// </summary>
        private void escrevePreco(decimal? preco, decimal? quantidade, decimal? valorTotal, IRow row, ref int colIndex)
        {
            // Only the price decides whether the block is filled; a quantity or total without a
            // price is not shown.
            if (preco.HasValue)
            {
                WriteCellValue(preco, row, ++colIndex, estiloDaColunaPreco);
                WriteCellValue(quantidade, row, ++colIndex, estiloDaColunaQuantidade);
                WriteCellValue(valorTotal, row, ++colIndex, estiloDaColunaPreco);
            }
            else
            {
                WriteCellValue("", row, ++colIndex, estiloDaColunaPreco);
                WriteCellValue("", row, ++colIndex, estiloDaColunaQuantidade);
                WriteCellValue("", row, ++colIndex, estiloDaColunaPreco);
            }
        }
    }
}
