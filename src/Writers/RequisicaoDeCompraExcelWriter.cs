/*
 * Exports a purchase requisition to an .xlsx workbook with a single sheet and returns the path of
 * the file it writes. Write fills the inherited workbook and sheet fields in order: four title
 * rows, a header row, then one row per item. The requisition's two reference flags decide both the
 * column count and whether the optional reference columns appear. Header and data rows share one
 * list of cell styles indexed by column.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using ExcelUtility;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Presentation.Infra.Context;

namespace ValnoVia.Writers
{
    public class RequisicaoDeCompraExcelWriter : BasicExcelWriter
    {
        public string Write(RequisicaoDeCompraDTO requisicao, int numeroDaUltimaVersao)
        {
            workbook = new XSSFWorkbook();
            sheet = workbook.CreateSheet("Plan1");
            sheet.DisplayGridlines = false;

            // Column 0 stays blank, so the 5 covers indexes 0 to 4, and each optional column adds
            // one. With both flags set the count is 7, reaching index 6; the titles and
            // auto-sizing use this count.
            int colunas = 5;
            colunas += requisicao.IsContemReferencias ? 1 : 0;
            colunas += requisicao.IsContemReferenciasAlternativas ? 1 : 0;

            // The post-increments place the titles on rows 1 to 4 and the header on row 5. Row 0
            // stays empty and items start at row 6.
            int numeroDaLinha = 1;
            base.WriteTitle(Context.NomeDoAplicativo, numeroDaLinha++, colunas);
            base.WriteTitle($"Requisição de Compra {requisicao.Id} - Versão {requisicao.NumeroDaVersao}/{numeroDaUltimaVersao}", numeroDaLinha++, colunas);
            // Without a cost center the null-conditional yields null, and concatenation treats
            // that as empty, leaving just the label.
            base.WriteTitle("Centro de Custos " + requisicao.CentroDeCusto?.Nome, numeroDaLinha++, colunas);
            base.WriteTitle(requisicao.DescricaoDosItensDoImobilizado, numeroDaLinha++, colunas);

            var styles = createCellStyles();

            writeColumnHeaders(styles, numeroDaLinha++, requisicao.IsContemReferencias, requisicao.IsContemReferenciasAlternativas);

            writeCellValues(requisicao, styles, numeroDaLinha);

            base.AutoSizeColumns(colunas);

            string fileName = new ExcelFileNameGenerator().Name();
            // FileMode.Create replaces any existing file of that name.
            System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
            workbook.Write(stream, false);

            return fileName;
        }

        private List<ICellStyle> createCellStyles()
        {
            // Index i is the style for column i + 1, for headers and values alike. Index 2 adds
            // the #,##0 number format for quantities, and all of them share thin borders and a 25%
            // grey fill.
            return new List<ICellStyle>
            {
                CreateCellStyle(HorizontalAlignment.Left, BorderStyle.Thin, IndexedColors.Grey25Percent.Index),
                CreateCellStyle(HorizontalAlignment.Center, BorderStyle.Thin, IndexedColors.Grey25Percent.Index),
                CreateCellStyle(HorizontalAlignment.Center, BorderStyle.Thin, IndexedColors.Grey25Percent.Index, "#,##0"),
                CreateCellStyle(HorizontalAlignment.Center, BorderStyle.Thin, IndexedColors.Grey25Percent.Index),
                CreateCellStyle(HorizontalAlignment.Left, BorderStyle.Thin, IndexedColors.Grey25Percent.Index),
                CreateCellStyle(HorizontalAlignment.Left, BorderStyle.Thin, IndexedColors.Grey25Percent.Index),
            };
        }

        /// <summary>
        /// Data starts at column 1, so column 0 stays blank. The alternative references take
        /// column 6 after the references, or column 5 when there are none.
        /// </summary>
        private void writeColumnHeaders(List<ICellStyle> styles, int rowIndex, bool isContemReferencias, bool isContemReferenciasAlternativas)
        {
            var row = sheet.CreateRow(rowIndex);
            WriteCellValue("Produto", row, 1, styles[0]);
            WriteCellValue("Unidade", row, 2, styles[1]);
            WriteCellValue("Quantidade", row, 3, styles[2]);
            WriteCellValue("Prioridade", row, 4, styles[3]);
            if (isContemReferencias)
            {
                WriteCellValue("Referência", row, 5, styles[4]);
            }
            if (isContemReferenciasAlternativas)
            {
                WriteCellValue("Ref.Alternativa", row, isContemReferencias ? 6 : 5, styles[5]);
            }
        }

        private void writeCellValues(RequisicaoDeCompraDTO requisicao, List<ICellStyle> styles, int rowIndex)
        {
            // rowIndex is a local copy advanced once per item, and an empty item list writes no
            // rows. A stock id, when present, prefixes the name: 42 and Parafuso give 42 -
            // Parafuso.
            foreach (RequisicaoDeCompraDTO.Item item in requisicao.Itens)
            {
                var row = sheet.CreateRow(rowIndex);
                var produto = !item.IdItemDeEstoque.HasValue ? item.NomeDoItem : $"{item.IdItemDeEstoque} - {item.NomeDoItem}";
                WriteCellValue(produto, row, 1, styles[0]);
                WriteCellValue(item.AbreviaturaDaUnidade, row, 2, styles[1]);
                // Stored as a numeric cell. The #,##0 style shows it without decimals, while the
                // cell keeps the fractional value.
                WriteCellValue((double)item.Quantidade, row, 3, styles[2]);
                WriteCellValue(item.Prioridade, row, 4, styles[3]);
                if (requisicao.IsContemReferencias)
                {
                    WriteCellValue(item.Referencia, row, 5, styles[4]);
                }
                if (requisicao.IsContemReferenciasAlternativas)
                {
                    WriteCellValue(item.ReferenciaAlternativa, row, requisicao.IsContemReferencias ? 6 : 5, styles[5]);
                }
                rowIndex++;
            }
        }
    }
}
