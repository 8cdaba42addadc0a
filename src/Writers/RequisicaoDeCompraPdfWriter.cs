/*
 * Produces a portrait A4 PDF of one purchase requisition in memory. Write looks up the
 * requisition's company in a cache, then sets a page header (the company logo plus a version line)
 * and a numbered footer, all before opening the document. It then writes labelled paragraphs for
 * date, requester, title, status, cost center and machines, and finally the items table. The
 * optional paragraphs return early when their value is null or blank, so only the date, status and
 * items always appear. The requisition and company fields are set once here and read by the
 * section methods.
 */
using System;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Infra.TypeExtension;
using Presentation.Infra.Context;
using DataTransfer.DTO;
using Facilities.Caches;
using PdfUtility;

namespace ValnoVia.Writers
{
    public class RequisicaoDeCompraPdfWriter : BasicPdfWriter
    {
        private RequisicaoDeCompraDTO requisicao;
        private EmpresaDTO empresa;

        public static MemoryStream Write(RequisicaoDeCompraDTO requisicao, int numeroDaUltimaVersao)
        {
            RequisicaoDeCompraPdfWriter pdfWriter = new RequisicaoDeCompraPdfWriter();
            pdfWriter.requisicao = requisicao;
            // The company is fetched from the cache by the requisition's company id and supplies
            // the logo. The report title comes from the requisition itself.
            pdfWriter.empresa = Cache.EmpresaCache.Consulta(requisicao.IdEmpresa);
            pdfWriter.reportTitle = requisicao.NomeDaEmpresa;
            pdfWriter.initDocument(iTextSharp.text.PageSize.A4, 20f, 20f, 20f, 20f);
            // The version line reads as current over latest: version 2 of 3 gives Versão 2/3.
            pdfWriter.initPageHeader(getImageFromArray(pdfWriter.empresa.Logotipo), new Paragraph($"Requisição de compra {requisicao.Id} - Versão {requisicao.NumeroDaVersao}/{numeroDaUltimaVersao}", HELVETICA_8_BOLD), true);
            pdfWriter.iniciaFooter();
            pdfWriter.document.Open();
            pdfWriter.document.AddAuthor(Context.NomeDoAplicativo);
            pdfWriter.escreveData();
            pdfWriter.escreveNomeDoSolicitante();
            pdfWriter.escreveTitulo();
            pdfWriter.escreveSituacaoDaRequisicao();
            pdfWriter.escreveCentroDeCusto();
            pdfWriter.escreveDescricaoDosItensDoImobilizado();
            pdfWriter.escreveItens();
            pdfWriter.document.Close();

            return pdfWriter.GetMemoryStream();
        }

        private void escreveData()
        {
            Paragraph paragrafo = new Paragraph();
            Phrase frase = new Phrase("Data: ", ARIAL_8_BOLD);
            paragrafo.Add(frase);
            // Date shown as day/month/year; this paragraph is written in every case.
            frase = new Phrase(requisicao.Data.ToString("dd/MM/yyyy"), ARIAL_8_NORMAL);
            paragrafo.Add(frase);

            document.Add(paragrafo);
        }

        private void escreveNomeDoSolicitante()
        {
            // The whole paragraph, label included, is skipped when the requester's name is null,
            // empty or whitespace.
            if (string.IsNullOrWhiteSpace(requisicao.NomeDoSolicitante))
            {
                return;
            }

            Paragraph paragrafo = new Paragraph();
            Phrase frase = new Phrase("Solicitante: ", ARIAL_8_BOLD);
            paragrafo.Add(frase);
            frase = new Phrase(requisicao.NomeDoSolicitante, ARIAL_8_NORMAL);
            paragrafo.Add(frase);

            document.Add(paragrafo);
        }

        private void escreveTitulo()
        {
            if (string.IsNullOrWhiteSpace(requisicao.Titulo))
            {
                return;
            }

            Paragraph paragrafo = new Paragraph();
            Phrase frase = new Phrase("Título: ", ARIAL_8_BOLD);
            paragrafo.Add(frase);
            frase = new Phrase(requisicao.Titulo, ARIAL_8_NORMAL);
            paragrafo.Add(frase);

            document.Add(paragrafo);
        }

        private void escreveSituacaoDaRequisicao()
        {
            Paragraph paragrafo = new Paragraph();
            string situacaoDaRequisicao = string.Empty;
            // Only the listed statuses produce text; any other value leaves it empty, and the
            // label still prints with nothing after it. The statuses awaiting action and the
            // rejected one append the evaluator's comments after a space. The approved one names
            // the approver and the approval time as day/month/year hour:minute.
            switch (requisicao.SituacaoDaRequisicao)
            {
                case "Aguardando solicitação de pré-aprovação":
                    situacaoDaRequisicao = requisicao.SituacaoDaRequisicao;
                    break;
                case "Aguardando pré-aprovação":
                    situacaoDaRequisicao = requisicao.SituacaoDaRequisicao;
                    break;
                case "Aguardando aprovação":
                    situacaoDaRequisicao = requisicao.SituacaoDaRequisicao;
                    break;
                case "Aguardando providências para pré-aprovação":
                    situacaoDaRequisicao = requisicao.SituacaoDaRequisicao + " " + requisicao.ComentariosDoAvaliador;
                    break;
                case "Aguardando providências para aprovação":
                    situacaoDaRequisicao = requisicao.SituacaoDaRequisicao + " " + requisicao.ComentariosDoAvaliador;
                    break;
                case "Reprovada":
                    situacaoDaRequisicao = requisicao.SituacaoDaRequisicao + " " + requisicao.ComentariosDoAvaliador;
                    break;
                case "Aprovada":
                    situacaoDaRequisicao = $"{requisicao.SituacaoDaRequisicao} por {requisicao.NomeDoUsuarioAprovador} em {requisicao.DataAprovacao:dd/MM/yyyy HH:mm}";
                    break;
                case "Cancelada":
                    situacaoDaRequisicao = requisicao.SituacaoDaRequisicao;
                    break;
            }

            Phrase frase = new Phrase("Situação: ", ARIAL_8_BOLD);
            paragrafo.Add(frase);
            frase = new Phrase(situacaoDaRequisicao, ARIAL_8_NORMAL);
            paragrafo.Add(frase);

            document.Add(paragrafo);
        }

        private void escreveCentroDeCusto()
        {
            // The null-conditional makes a missing cost center behave like a blank name, so the
            // section is skipped.
            if (string.IsNullOrWhiteSpace(requisicao.CentroDeCusto?.Nome))
            {
                return;
            }

            Paragraph paragrafo = new Paragraph();
            Phrase frase = new Phrase("Centro de custo: ", ARIAL_8_BOLD);
            paragrafo.Add(frase);
            frase = new Phrase(requisicao.CentroDeCusto?.Nome, ARIAL_8_NORMAL);
            paragrafo.Add(frase);

            document.Add(paragrafo);
        }

        private void escreveDescricaoDosItensDoImobilizado()
        {
            if (string.IsNullOrWhiteSpace(requisicao.DescricaoDosItensDoImobilizado))
            {
                return;
            }

            Paragraph paragrafo = new Paragraph();
            Phrase frase = new Phrase("Máquina(s): ", ARIAL_8_BOLD);
            paragrafo.Add(frase);
            frase = new Phrase(requisicao.DescricaoDosItensDoImobilizado, ARIAL_8_NORMAL);
            paragrafo.Add(frase);

            document.Add(paragrafo);

            // The blank line after the machines is added only when that paragraph is written.
            document.Add(new Paragraph(" ", ARIAL_8_NORMAL));
        }

        private void escreveItens()
        {
            // Spacer paragraphs with 16-point and 4-point leading frame the section heading.
            document.Add(new Paragraph(16f, " "));
            document.Add(new Paragraph("Itens a adquirir", ARIAL_8_BOLD));
            document.Add(new Paragraph(4f, " "));
            currentFont = ARIAL_8_BOLD;
            int columns = 4;
            int descricaoPercentual = 30;
            // Relative widths are 74, 8, 10 and 8 for product, unit, quantity and priority.
            // HeaderRows = 1 makes iTextSharp repeat the first row on each page the table reaches.
            var widths = new[] { 44 + descricaoPercentual, 8, 10, 8 }.ToList();
            table = new PdfPTable(columns) { WidthPercentage = 100, HeaderRows = 1 };
            table.SetWidths(widths.ToArray());
            table.DefaultCell.BackgroundColor = TABLE_HEADER_BACKGROUND_COLOR;
            table.DefaultCell.BorderColor = iTextSharp.text.Color.BLACK;
            table.DefaultCell.BorderWidth = .05f;
            table.DefaultCell.HorizontalAlignment = HORIZONTAL_ALIGN_LEFT;
            table.DefaultCell.VerticalAlignment = VERTICAL_ALIGN_CENTER;
            AddCell("Produto", HORIZONTAL_ALIGN_LEFT);
            AddCell("Unidade", HORIZONTAL_ALIGN_CENTER);
            AddCell("Quantidade", HORIZONTAL_ALIGN_CENTER);
            AddCell("Prioridade", HORIZONTAL_ALIGN_CENTER);
            document.Add(table);

            // Body settings replace the header ones on DefaultCell, so from here AddCell draws
            // thicker borders on the body background.
            table.DefaultCell.BorderColor = iTextSharp.text.Color.BLACK;
            table.DefaultCell.BorderWidth = .5f;
            table.DefaultCell.VerticalAlignment = VERTICAL_ALIGN_CENTER;
            table.DefaultCell.BackgroundColor = TABLE_BODY_BACKGROUND_COLOR;
            currentFont = ARIAL_8_NORMAL;
            foreach (RequisicaoDeCompraDTO.Item item in requisicao.Itens)
            {
                // The product text is built as one phrase so the references can follow on their
                // own lines with bold labels. Each reference appears only when the requisition's
                // flag is set and the item's value isn't blank.
                Phrase frase = new Phrase(!item.IdItemDeEstoque.HasValue ? item.NomeDoItem : $"{item.IdItemDeEstoque} - {item.NomeDoItem}", ARIAL_8_NORMAL);
                if (requisicao.IsContemReferencias && !string.IsNullOrWhiteSpace(item.Referencia))
                {
                    frase.Add(Chunk.NEWLINE);
                    frase.Add(new Chunk("REFERÊNCIA: ", ARIAL_8_BOLD));
                    frase.Add(new Chunk(item.Referencia, ARIAL_8_NORMAL));
                }

                if (requisicao.IsContemReferenciasAlternativas && !string.IsNullOrWhiteSpace(item.ReferenciaAlternativa))
                {
                    frase.Add(Chunk.NEWLINE);
                    frase.Add(new Chunk("REFERÊNCIA ALTERNATIVA: ", ARIAL_8_BOLD));
                    frase.Add(new Chunk(item.ReferenciaAlternativa, ARIAL_8_NORMAL));
                }

                // Added as a ready PdfPCell, which ignores DefaultCell, so alignment, background
                // and border are set on it directly to match the other body cells.
                var cell = new PdfPCell(frase)
                {
                    HorizontalAlignment = HORIZONTAL_ALIGN_LEFT,
                    VerticalAlignment = VERTICAL_ALIGN_CENTER,
                    BackgroundColor = TABLE_BODY_BACKGROUND_COLOR,
                    BorderColor = iTextSharp.text.Color.BLACK,
                    BorderWidth = .5f
                };

                table.AddCell(cell);
                AddCell(item.AbreviaturaDaUnidade, HORIZONTAL_ALIGN_CENTER);
                // Shows up to two decimals with trailing zeros dropped: 10 shows as 10, and 1234.5
                // as 1,234.5 under a culture with comma grouping.
                AddCell(item.Quantidade.ToString("#,##0.##"), HORIZONTAL_ALIGN_CENTER);
                AddCell(item.Prioridade, HORIZONTAL_ALIGN_CENTER);
            }
            document.Add(table);

            document.Add(new Paragraph(" "));
        }

        private void iniciaFooter()
        {
            Phrase frase = new Phrase("".Complete(124, "_"), ARIAL_8_NORMAL);
            // Passing true to HeaderFooter makes iTextSharp append the page number after this
            // text, so each footer ends with its page. The time includes seconds and is taken
            // once, when the footer is built.
            frase.Add(Context.NomeDoAplicativo + "".Complete(170, " ") + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " - Página: ");
            pageFooter = new HeaderFooter(frase, true) { BorderWidth = 0 };
            document.Footer = pageFooter;
        }

        /// <summary>
        /// Returns null for a missing logo. The bytes are first decoded through System.Drawing, so
        /// data it can't read is refused, and then handed to iTextSharp as they are.
        /// </summary>
        private static Image getImageFromArray(byte[] byteArrayIn)
        {
            if (byteArrayIn == null)
            {
                return null;
            }

            using (var ms = new MemoryStream(byteArrayIn))
            using (var logoTipoImagem = System.Drawing.Image.FromStream(ms))
                return Image.GetInstance(byteArrayIn);
        }
    }
}
