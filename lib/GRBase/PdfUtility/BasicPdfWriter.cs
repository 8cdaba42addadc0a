/*
 * Base for report writers on iTextSharp: it provides shared fonts, alignments, colours and number
 * formats, plus a Document that writes into a MemoryStream. Subclasses call initDocument first,
 * may set reportTitle and then call initPageHeader, and fill table with AddCell in currentFont.
 * After document.Close they read the bytes from GetMemoryStream.
 */
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace PdfUtility
{
    public class BasicPdfWriter
    {
        public static readonly Font ARIAL_10_BOLD = FontFactory.GetFont("Arial", 10, Font.BOLD);
        public static readonly Font ARIAL_10_BOLD_RED = FontFactory.GetFont("Arial", 10, Font.BOLD, BaseColor.Red);
        public static readonly Font ARIAL_8_BOLD = FontFactory.GetFont("Arial", 8, Font.BOLD);
        public static readonly Font ARIAL_8_NORMAL = FontFactory.GetFont("Arial", 8, Font.NORMAL);
        public static readonly Font HELVETICA_8_NORMAL = FontFactory.GetFont(FontFactory.HELVETICA, 8, Font.NORMAL);
        public static readonly Font HELVETICA_8_BOLD = FontFactory.GetFont(FontFactory.HELVETICA, 8, Font.BOLD);
        public static readonly Font HELVETICA_10_UNDERLINE = FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.UNDERLINE);
        /// <summary>
        /// Aliases of iTextSharp's Element alignment codes, for values such as
        /// DefaultCell.HorizontalAlignment.
        /// </summary>
        public const int HORIZONTAL_ALIGN_LEFT = Element.ALIGN_LEFT, HORIZONTAL_ALIGN_CENTER = Element.ALIGN_CENTER, HORIZONTAL_ALIGN_RIGHT = Element.ALIGN_RIGHT, VERTICAL_ALIGN_CENTER = Element.ALIGN_MIDDLE;
        public static readonly BaseColor TABLE_HEADER_BACKGROUND_COLOR = new BaseColor(230, 230, 230), TABLE_BODY_BACKGROUND_COLOR = BaseColor.White, TABLE_HEADER_BORDER_COLOR = BaseColor.Black, TABLE_BODY_BORDER_COLOR = BaseColor.Gray;
        public const float TABLE_HEADER_BORDER_WIDTH = .5f, TABLE_BODY_BORDER_WIDTH = .2f;
        /// <summary>
        /// Number patterns with thousands grouping, one without decimals and one with two.
        /// </summary>
        public const string NUMERIC_NON_DIGIT_CELL_FORMAT = "#,##0", NUMERIC_2_DIGITS_CELL_FORMAT = "#,##0.00";

        protected Document document;
        /// <summary>
        /// The subclass must create the table before any AddCell call.
        /// </summary>
        protected PdfPTable table;
        /// <summary>
        /// The font AddCell applies to every cell's text.
        /// </summary>
        protected Font currentFont = ARIAL_8_NORMAL;
        protected string currentDataFormat;
        protected HeaderFooter pageFooter;
        /// <summary>
        /// Printed in bold in the page header when not empty; set it before initPageHeader.
        /// </summary>
        protected string reportTitle;
        private MemoryStream stream;

        protected void initDocument(Rectangle pagina, float esquerda, float direita, float topo, float @base)
        {
            document = new Document(pagina, esquerda, direita, topo, @base);
            stream = new MemoryStream();
            // CloseStream = false keeps the MemoryStream usable after document.Close, which
            // GetMemoryStream depends on.
            PdfWriter.GetInstance(document, stream).CloseStream = false;
        }

        // Logo, report title and the given title on every page; numerado adds "Página N" below them.
        protected void initPageHeader(Image logo, Paragraph titulo, bool numerado = false)
        {
            var cabecalho = new Phrase(string.Empty, ARIAL_8_NORMAL);
            if (logo != null)
            {
                // Shrinks the logo to fit 120 by 40 points while keeping its proportions.
                logo.ScaleToFit(120, 40);
                // Wraps the image in a chunk so it sits inline in the header phrase; the true flag
                // lets the line grow to the image's height.
                cabecalho.Add(new iTextSharp.text.Chunk(logo, 0, 0, true));
                cabecalho.Add(Chunk.NEWLINE);
            }
            if (!string.IsNullOrEmpty(reportTitle))
            {
                cabecalho.Add(new Chunk(reportTitle, ARIAL_10_BOLD));
                cabecalho.Add(Chunk.NEWLINE);
            }
            if (titulo != null) cabecalho.Add(titulo);
            if (numerado)
            {
                cabecalho.Add(Chunk.NEWLINE);
                cabecalho.Add(new Chunk("Página ", ARIAL_8_NORMAL));
            }
            // With numerado true, HeaderFooter appends the page number after "Página "; the header
            // gets only a bottom rule.
            document.Header = new HeaderFooter(cabecalho, numerado) { Border = Rectangle.BOTTOM_BORDER, BorderWidth = .5f };
        }

        // Call after document.Close(): the whole PDF, positioned at its start.
        protected MemoryStream GetMemoryStream()
        {
            stream.Position = 0;
            return stream;
        }

        protected void AddCell(string texto) => table.AddCell(new Phrase(texto ?? string.Empty, currentFont));

        protected void AddCell(string texto, int alinhamentoHorizontal)
        {
            var alinhamento = table.DefaultCell.HorizontalAlignment;
            // Each cell copies DefaultCell's settings when it is added, so the alignment is
            // changed for this one cell and then restored.
            table.DefaultCell.HorizontalAlignment = alinhamentoHorizontal;
            AddCell(texto);
            table.DefaultCell.HorizontalAlignment = alinhamento;
        }

        // The port names it Chunk.Newline; RequisicaoDeCompraPdfWriter's Chunk.NEWLINE and new Chunk(...) bind here.
        protected class Chunk : iTextSharp.text.Chunk
        {
            public static readonly iTextSharp.text.Chunk NEWLINE = Newline;
            public Chunk(string texto, Font fonte) : base(texto, fonte) { }
        }
    }
}
