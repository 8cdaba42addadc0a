/*
 * Turns a Windows Forms DataGridView into a formatted .xlsx file and passes it to the viewer. View
 * collects the columns and rows through PdfBuilder, converts each cell with Valor and each column
 * format with Formato, and then Escreve lays out the workbook with NPOI and saves it under a temp
 * name. WpfXlsViewer also writes through Escreve, so both kinds of grid get the same layout: two
 * bold title lines, a blank row, a grey header row and the data from the fifth row down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using PdfUtility;
using BorderStyle = NPOI.SS.UserModel.BorderStyle;

namespace ExcelUtility
{
    public static class XlsViewer
    {
        public static void View(DataGridView grid, string nomeDoAplicativo, string titulo)
        {
            var colunas = PdfBuilder.Colunas(grid);
            var linhas = PdfBuilder.Linhas(grid).Select(r => colunas.Select(c => Valor(r.Cells[c.Index])).ToArray());
            // Formats come from each column's InheritedStyle, so a format set only on the grid's
            // default cell style also applies.
            PdfViewer.View(Escreve(nomeDoAplicativo, titulo, colunas.Select(c => c.HeaderText).ToList(), colunas.Select(c => Formato(c.InheritedStyle.Format)).ToList(), linhas));
        }

        // Numbers and dates stay numbers and dates; what the grid shows blank (CellFormatting) stays blank.
        private static object Valor(DataGridViewCell celula)
        {
            var texto = PdfBuilder.Texto(celula);
            // A decimal 1234.5 that the grid shows as text is kept as the number 1234.5. A null
            // value, or a zero that formatting shows as nothing, yields the empty text instead.
            return !string.IsNullOrEmpty(texto) && (WpfPdfBuilder.IsNumero(celula.Value) || celula.Value is DateTime) ? celula.Value : texto;
        }

        // The grid's .NET format as an Excel format: "N2" → "#,##0.00", "d" → "dd/mm/yyyy", custom formats as they are.
        private static string Formato(string formato) => formato == "d" ? "dd/mm/yyyy" : formato?.Length > 1 && formato[0] == 'N' && int.TryParse(formato.Substring(1), out var casas) ? "#,##0" + (casas > 0 ? "." + new string('0', casas) : "") : string.IsNullOrEmpty(formato) ? null : formato;

        // Writes the .xlsx (application name and title, column headers, one row per grid row) and returns its path.
        internal static string Escreve(string nomeDoAplicativo, string titulo, List<string> cabecalhos, List<string> formatos, IEnumerable<object[]> linhas)
        {
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("Plan1");
            var negrito = workbook.CreateFont();
            negrito.IsBold = true;
            var estiloDoTitulo = workbook.CreateCellStyle();
            estiloDoTitulo.SetFont(negrito);
            var estiloDoCabecalho = workbook.CreateCellStyle();
            estiloDoCabecalho.SetFont(negrito);
            estiloDoCabecalho.FillForegroundColor = IndexedColors.Grey25Percent.Index;
            estiloDoCabecalho.FillPattern = FillPattern.SolidForeground;
            estiloDoCabecalho.BorderBottom = BorderStyle.Thin;
            // Estilo builds one style per distinct format string on first use, so all cells with
            // the same format share that style instead of each adding a new one to the workbook.
            var estilos = new Dictionary<string, ICellStyle>();
            ICellStyle Estilo(string formato)
            {
                if (!estilos.TryGetValue(formato, out var estilo))
                {
                    estilos[formato] = estilo = workbook.CreateCellStyle();
                    estilo.DataFormat = workbook.CreateDataFormat().GetFormat(formato);
                }
                return estilo;
            }
            var celula = sheet.CreateRow(0).CreateCell(0);
            celula.SetCellValue(nomeDoAplicativo);
            celula.CellStyle = estiloDoTitulo;
            celula = sheet.CreateRow(1).CreateCell(0);
            celula.SetCellValue(titulo);
            celula.CellStyle = estiloDoTitulo;
            // Rows 0 and 1 hold the application name and the title, row 2 stays empty and row 3
            // holds the headers. Data starts at row 4.
            var row = sheet.CreateRow(3);
            for (int i = 0; i < cabecalhos.Count; i++)
            {
                celula = row.CreateCell(i);
                celula.SetCellValue(cabecalhos[i]);
                celula.CellStyle = estiloDoCabecalho;
            }
            int numeroDaLinha = 4;
            foreach (var linha in linhas)
            {
                row = sheet.CreateRow(numeroDaLinha++);
                for (int i = 0; i < linha.Length; i++)
                {
                    celula = row.CreateCell(i);
                    var valor = linha[i];
                    if (valor is DateTime data)
                    {
                        celula.SetCellValue(data);
                        // An explicit format is lower-cased, so a .NET pattern like dd/MM/yyyy
                        // reaches Excel as dd/mm/yyyy. Without one, a value at midnight gets a
                        // date-only format and any other time of day adds hh:mm.
                        celula.CellStyle = Estilo(formatos[i]?.ToLowerInvariant() ?? (data.TimeOfDay == TimeSpan.Zero ? "dd/mm/yyyy" : "dd/mm/yyyy hh:mm"));
                    }
                    else if (WpfPdfBuilder.IsNumero(valor))
                    {
                        celula.SetCellValue(Convert.ToDouble(valor));
                        // Without a column format, decimal, double and float values get #,##0.00
                        // and integral values get 0. For example, 1234.5m shows as 1,234.50 and 42
                        // shows as 42.
                        celula.CellStyle = Estilo(formatos[i] ?? (valor is decimal || valor is double || valor is float ? "#,##0.00" : "0"));
                    }
                    else celula.SetCellValue(Convert.ToString(valor));
                }
            }
            // Freezes the four rows above the data, so the titles and headers stay in view while
            // scrolling.
            sheet.CreateFreezePane(0, 4);
            // Only as many columns as there are headers are auto-sized. This runs after all rows
            // are written, so the widths account for the data.
            for (int i = 0; i < cabecalhos.Count; i++) sheet.AutoSizeColumn(i);
            var arquivo = new ExcelFileNameGenerator().Name();
            // The stream is closed before the path is returned, so the viewer opens a finished
            // file.
            using (var saida = new FileStream(arquivo, FileMode.Create)) workbook.Write(saida);
            return arquivo;
        }
    }
}
