/*
 * Base for sheet writers that share one NPOI workbook and one sheet, with helpers for a bold title
 * row, styled cells and column auto-sizing. Subclasses must assign workbook and sheet before
 * calling any helper, because every method reads those fields. Every WriteCellValue overload goes
 * through CreateCell, so the cell is always created, and styled when a style is given, even when
 * no value is written.
 */
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace ExcelUtility
{
    public class BasicExcelWriter
    {
        protected IWorkbook workbook;
        protected ISheet sheet;

        // Columns 0..numberOfColumns inclusive: one writer counts column 0, the other does not.
        protected void WriteTitle(string titulo, int rowIndex, int numberOfColumns)
        {
            var fonte = workbook.CreateFont();
            fonte.IsBold = true;
            var estilo = workbook.CreateCellStyle();
            estilo.SetFont(fonte);
            WriteCellValue(titulo, sheet.CreateRow(rowIndex), 0, estilo);
            // With numberOfColumns 5 the title spans columns 0 to 5, six cells. With 0 it stays in
            // one unmerged cell.
            if (numberOfColumns > 0) sheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 0, numberOfColumns));
        }

        protected void AutoSizeColumns(int numberOfColumns)
        {
            for (int i = 0; i <= numberOfColumns; i++) sheet.AutoSizeColumn(i);
        }

        protected ICellStyle CreateCellStyle(HorizontalAlignment alinhamento, BorderStyle borda, short corDeFundo, string formato = null)
        {
            // Each call adds a new style to the workbook, so reusing the returned style across
            // many cells avoids adding one style per cell.
            var estilo = workbook.CreateCellStyle();
            estilo.Alignment = alinhamento;
            estilo.VerticalAlignment = VerticalAlignment.Center;
            estilo.BorderTop = estilo.BorderBottom = estilo.BorderLeft = estilo.BorderRight = borda;
            estilo.FillForegroundColor = corDeFundo;
            estilo.FillPattern = FillPattern.SolidForeground;
            if (formato != null) estilo.DataFormat = workbook.CreateDataFormat().GetFormat(formato);
            return estilo;
        }

        protected void WriteCellValue(string valor, IRow row, int coluna, ICellStyle estilo) => CreateCell(row, coluna, estilo).SetCellValue(valor);

        protected void WriteCellValue(decimal? valor, IRow row, int coluna, ICellStyle estilo)
        {
            var cell = CreateCell(row, coluna, estilo);
            // A null value leaves the cell created and styled but empty.
            if (valor.HasValue) cell.SetCellValue((double)valor.Value);
        }

        protected void WriteCellValue(double valor, IRow row, int coluna, ICellStyle estilo) => CreateCell(row, coluna, estilo).SetCellValue(valor);

        private static ICell CreateCell(IRow row, int coluna, ICellStyle estilo)
        {
            var cell = row.CreateCell(coluna);
            if (estilo != null) cell.CellStyle = estilo;
            return cell;
        }
    }
}
