/*
 * Renders a PDF of a purchase order's outstanding balances and returns it as a MemoryStream. The
 * static Write creates a writer and stores the order and the company looked up in EmpresaCache. It
 * then sets up the A4 document and its page header, opens the document, writes the body and closes
 * it before taking the stream. The body is written in a fixed order: the supplier block, the table
 * heading, then one row per item. writeHeader creates the table that writeDetails keeps filling.
 */
using System.IO;

using DataTransfer.DTO;

using iTextSharp.text;
using iTextSharp.text.pdf;

using PdfUtility;

using static Facilities.Caches.Cache;

using Infra.TypeExtension;
using Presentation.Infra.Context;

namespace ValnoVia.Writers
{
    public class SaldoDeOrdemDeCompraPdfWriter : BasicPdfWriter
    {
        /// <summary>
        /// Set by Write before any private method runs; the render methods read these fields
        /// instead of taking parameters.
        /// </summary>
        private OrdemDeCompraDTO ordem;
        private EmpresaDTO empresa;

        public static MemoryStream Write(OrdemDeCompraDTO ordem, string nome)
        {
            var writer = new SaldoDeOrdemDeCompraPdfWriter();
            writer.ordem = ordem;
            // The company record comes from the cache by id rather than from ordem.Empresa, and it
            // supplies the name, legal name, document number and logo.
            writer.empresa = EmpresaCache.Consulta(ordem.Empresa.Id);

            // Sets up an A4 page with a margin of 20 on all four sides.
            writer.initDocument(PageSize.A4, 20, 20, 20, 20);

            writer.reportTitle = writer.empresa.Nome;

            Paragraph paragrafoDoCabecalho = new Paragraph();

            // The legal name is added only when it differs from the trade name, which already
            // appears as the report title.
            if (writer.empresa.RazaoSocial != writer.empresa.Nome)
            {
                paragrafoDoCabecalho.Add(new Paragraph(writer.empresa.RazaoSocial, BasicPdfWriter.HELVETICA_8_NORMAL));
            }

            // Blank or whitespace-only address parts are dropped together with their separator.
            // For example, Logradouro "Rua A", Numero "10", an empty Complemento, Bairro "Centro"
            // and Cidade "Lima" give "Rua A,10 - Centro - Lima".
            paragrafoDoCabecalho.Add(new Paragraph
            (
                (string.IsNullOrEmpty(ordem.EnderecoDeFaturamento.Logradouro) || ordem.EnderecoDeFaturamento.Logradouro.Trim().Length == 0 ? string.Empty : ordem.EnderecoDeFaturamento.Logradouro) +
                (string.IsNullOrEmpty(ordem.EnderecoDeFaturamento.Numero) || ordem.EnderecoDeFaturamento.Numero.Trim().Length == 0 ? string.Empty : "," + ordem.EnderecoDeFaturamento.Numero) +
                (string.IsNullOrEmpty(ordem.EnderecoDeFaturamento.Complemento) || ordem.EnderecoDeFaturamento.Complemento.Trim().Length == 0 ? string.Empty : " " + ordem.EnderecoDeFaturamento.Complemento) +
                (string.IsNullOrEmpty(ordem.EnderecoDeFaturamento.Bairro) || ordem.EnderecoDeFaturamento.Bairro.Trim().Length == 0 ? string.Empty : " - " + ordem.EnderecoDeFaturamento.Bairro) +
                (string.IsNullOrEmpty(ordem.EnderecoDeFaturamento.Cidade) || ordem.EnderecoDeFaturamento.Cidade.Trim().Length == 0 ? string.Empty : " - " + ordem.EnderecoDeFaturamento.Cidade) +
                (string.IsNullOrEmpty(ordem.EnderecoDeFaturamento.Estado) || ordem.EnderecoDeFaturamento.Estado.Trim().Length == 0 ? string.Empty : " - " + ordem.EnderecoDeFaturamento.Estado) +
                (string.IsNullOrEmpty(ordem.EnderecoDeFaturamento.Cep) || ordem.EnderecoDeFaturamento.Cep.Trim().Length == 0 ? string.Empty : " - " + MyString.OnlyNumbers(ordem.EnderecoDeFaturamento.Cep).Format("#####-###")),
                BasicPdfWriter.HELVETICA_8_NORMAL
            ));

            // The label depends on the company type: CPF for a natural person and CNPJ otherwise.
            // The state registration comes from the order, not from the company.
            paragrafoDoCabecalho.Add(new Paragraph((writer.empresa.IsFisica ? "CPF: " : "CNPJ: ") + writer.empresa.CnpjCpf + " - Inscrição estadual: "+ordem.InscricaoEstadual, BasicPdfWriter.HELVETICA_8_NORMAL));
            // The name supplied by the caller closes the header in bold.
            paragrafoDoCabecalho.Add(new Paragraph(nome, BasicPdfWriter.HELVETICA_8_BOLD));

            // When there is no logo, the header receives null instead of an image.
            writer.initPageHeader(writer.empresa.Logotipo != null ? GetImageFromArray(writer.empresa.Logotipo) : null, paragrafoDoCabecalho);

            // The title and page header are set up before Open, and content is added between Open
            // and Close, as iTextSharp requires for Document.Add.
            writer.document.Open();
            writer.document.AddAuthor(Context.NomeDoAplicativo);

            writer.writeReport();

            writer.document.Close();

            // The stream is taken only after Close has finished the document.
            return writer.GetMemoryStream();
        }

        private void writeReport()
        {
            // The order of these calls is the order on the page, and writeDetails depends on the
            // table that writeHeader creates.
            writeFornecedor();
            writeHeader();
            writeDetails();
        }

        private void writeFornecedor()
        {
            currentFont = BasicPdfWriter.HELVETICA_10_UNDERLINE;
            Paragraph paragraph = new Paragraph();
            Phrase phrase = new Phrase("Fornecedor: ", BasicPdfWriter.ARIAL_8_BOLD);
            paragraph.Add(phrase);

            // Labels use Arial 8 bold and values Arial 8 normal, combined into one paragraph per
            // line.
            phrase = new Phrase(ordem.Fornecedor.Nome, BasicPdfWriter.ARIAL_8_NORMAL);
            paragraph.Add(phrase);
            document.Add(paragraph);

            paragraph = new Paragraph();
            phrase = new Phrase("Endereço: ", BasicPdfWriter.ARIAL_8_BOLD);
            paragraph.Add(phrase);
            // Bairro, city, state and CEP are appended with " - " only when they are not blank.
            // The CEP is passed through MyString.OnlyNumbers and formatted with the #####-###
            // pattern.
            phrase = new Phrase
            (
                   ordem.Fornecedor.Logradouro +
                   (string.IsNullOrEmpty(ordem.Fornecedor.Bairro) || ordem.Fornecedor.Bairro.Trim().Length == 0 ? string.Empty : " - " + ordem.Fornecedor.Bairro) +
                   (string.IsNullOrEmpty(ordem.Fornecedor.NomeDoMunicipio) || ordem.Fornecedor.NomeDoMunicipio.Trim().Length == 0 ? string.Empty : " - " + ordem.Fornecedor.NomeDoMunicipio) +
                   (string.IsNullOrEmpty(ordem.Fornecedor.SiglaDoEstado) || ordem.Fornecedor.SiglaDoEstado.Trim().Length == 0 ? string.Empty : " - " + ordem.Fornecedor.SiglaDoEstado) +
                   (string.IsNullOrEmpty(ordem.Fornecedor.Cep) || ordem.Fornecedor.Cep.Trim().Length == 0 ? string.Empty : " - " + MyString.OnlyNumbers(ordem.Fornecedor.Cep).Format("#####-###")),
                   BasicPdfWriter.ARIAL_8_NORMAL
            );
            paragraph.Add(phrase);
            document.Add(paragraph);

            paragraph = new Paragraph();
            phrase = new Phrase("Telefone: ", BasicPdfWriter.ARIAL_8_BOLD);
            paragraph.Add(phrase);
            phrase = new Phrase
            (
                   ordem.Fornecedor.Telefone,
                   BasicPdfWriter.ARIAL_8_NORMAL
            );
            paragraph.Add(phrase);
            document.Add(paragraph);


            // A single-space paragraph acts as a blank line before the table heading.
            document.Add(new Paragraph(" ", BasicPdfWriter.ARIAL_8_NORMAL));
        }

        private void writeHeader()
        {
            document.Add(new Paragraph("Saldos da ordem",BasicPdfWriter.ARIAL_8_BOLD));
            document.Add(new Paragraph(" ", BasicPdfWriter.ARIAL_8_NORMAL));

            currentFont = BasicPdfWriter.ARIAL_8_BOLD;

            // Widths are relative: out of a total of 1094, the product column gets 469, about 43%
            // of the page width set below.
            float[] columnSizes = { 469f, 100f, 100f, 100f, 150f, 175f };

            table = new PdfPTable(columnSizes);

            // The first row is repeated at the top of each page the table continues onto.
            table.HeaderRows = 1;
            table.WidthPercentage = 100;

            table.DefaultCell.BackgroundColor = TABLE_HEADER_BACKGROUND_COLOR;
            table.DefaultCell.BorderColor = TABLE_HEADER_BORDER_COLOR;
            table.DefaultCell.BorderWidth = TABLE_HEADER_BORDER_WIDTH;
            table.DefaultCell.VerticalAlignment = VERTICAL_ALIGN_CENTER;
            // A thicker bottom border separates the heading row from the items.
            table.DefaultCell.BorderWidthBottom = 1f;

            table.DefaultCell.HorizontalAlignment = HORIZONTAL_ALIGN_LEFT;
            AddCell("Produto");

            table.DefaultCell.HorizontalAlignment = HORIZONTAL_ALIGN_CENTER;
            AddCell("Unidade");
            AddCell("Preço unitário - R$");
            AddCell("Quantidade");
            AddCell("Quantidade Recebida");
            AddCell("Saldo a Receber");

            document.Add(table);
        }

        private void writeDetails()
        {
            // Switches table.DefaultCell from heading borders to body borders. Alignment and
            // background are set again before the cells of each item, so every row starts from the
            // same settings.
            table.DefaultCell.BorderColor = TABLE_BODY_BORDER_COLOR;
            table.DefaultCell.BorderWidth = TABLE_BODY_BORDER_WIDTH;
            table.DefaultCell.VerticalAlignment = VERTICAL_ALIGN_CENTER;
            currentFont = ARIAL_8_NORMAL;

            foreach (var item in ordem.Itens)
            {
                table.DefaultCell.BackgroundColor = TABLE_BODY_BACKGROUND_COLOR;
                table.DefaultCell.HorizontalAlignment = HORIZONTAL_ALIGN_LEFT;
                AddCell(item.NomeDoItem);
                table.DefaultCell.HorizontalAlignment = HORIZONTAL_ALIGN_CENTER;
                currentDataFormat = NUMERIC_NON_DIGIT_CELL_FORMAT;
                AddCell(item.AbreviaturaDaUnidade);
                table.DefaultCell.HorizontalAlignment = HORIZONTAL_ALIGN_RIGHT;
                currentDataFormat = NUMERIC_2_DIGITS_CELL_FORMAT;
                // PrecoUnitario is nullable and .Value throws when it is empty, so every item
                // needs a unit price; prices are shown with two decimals.
                AddCell(item.PrecoUnitario.Value.Formatted("###,###,##0.00"));
                table.DefaultCell.HorizontalAlignment = HORIZONTAL_ALIGN_RIGHT;
                currentDataFormat = NUMERIC_NON_DIGIT_CELL_FORMAT;
                // Quantities use a pattern that allows up to four decimals.
                AddCell(item.Quantidade.Formatted("###,###,##0.####"));
                table.DefaultCell.HorizontalAlignment = HORIZONTAL_ALIGN_RIGHT;
                currentDataFormat = NUMERIC_NON_DIGIT_CELL_FORMAT;
                AddCell(item.QuantidadeRecebida.Formatted("###,###,##0.####"));
                table.DefaultCell.HorizontalAlignment = HORIZONTAL_ALIGN_RIGHT;
                currentDataFormat = NUMERIC_NON_DIGIT_CELL_FORMAT;
                AddCell(item.SaldoAReceber.Formatted("###,###,##0.####"));
            }

            // The same table instance, now holding the item rows, is added to the document.
            document.Add(table);
            document.Add(new Paragraph(" "));
        }

        private static Image GetImageFromArray(byte[] byteArrayIn)
        {
            // The bytes are handed to iTextSharp as they are, so any format it reads (PNG, JPEG, GIF, BMP) is accepted.
            return Image.GetInstance(byteArrayIn);
        }
    }
}
