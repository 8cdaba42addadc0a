/*
 * Builds a purchase order PDF in memory with iTextSharp through the static Write method, which
 * creates an instance, fills its fields from the arguments and a system parameter cache, then sets
 * up the page, header and footer. After opening the inherited document, Write calls the section
 * methods in a fixed order, and that order is the order of the sections on the page. Every section
 * method appends paragraphs or a table to the same document and reads the shared ordem, moeda and
 * empresa fields, so each must run between document.Open and document.Close. The PDF bytes come
 * back as a MemoryStream from the base writer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using DataTransfer.DTO;
using Infra.TypeExtension;

namespace ValnoVia.Writers
{
	public class OrdemDeCompraPdfWriter : PdfUtility.BasicPdfWriter 
	{
		/// <summary>
		/// Set once in Write and only read afterwards; ordem feeds almost every section, moeda only
		/// labels the item table, and empresa supplies the logo and billing e-mail.
		/// </summary>
		private OrdemDeCompraDTO ordem;	
		private MoedaDTO moeda;
		private EmpresaDTO empresa;
		/// <summary>
		/// Read from the ASSINA_ORDENS_DE_COMPRA system parameter; when true, a signature block is
		/// appended after the observations.
		/// </summary>
		private bool incluirEspacoParaAssinatura;
        private iTextSharp.text.Image logo;
        
		/// <summary>
		/// Entry point. The header title and billing name come from ordem.Empresa, while the logo
		/// and e-mail come from the separate empresa argument, so callers must pass both
		/// consistently.
		/// </summary>
		public static MemoryStream Write(OrdemDeCompraDTO ordem, MoedaDTO moeda, EmpresaDTO empresa)
		{
			var pdf = new OrdemDeCompraPdfWriter()
			{
				ordem = ordem,
				moeda = moeda,
				empresa = empresa,
				incluirEspacoParaAssinatura = Facilities.Caches.Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("ASSINA_ORDENS_DE_COMPRA"),
                logo = PdfUtility.TextSharpImageHelper.FromByteArray(empresa.Logotipo)
			};

			// A4 page with a 20-point margin on each side.
			pdf.initDocument(iTextSharp.text.PageSize.A4, 20, 20, 20, 20);
			pdf.reportTitle = ordem.Empresa.RazaoSocial;
			pdf.initPageHeader(pdf.logo, new iTextSharp.text.Paragraph(string.Format("Ordem de Compra {0}", ordem.IdOrdem), PdfUtility.BasicPdfWriter.ARIAL_10_BOLD_RED), true);
			pdf.inicializaFooter();
			// Header and footer are configured before Open; every escreve method below adds
			// content and needs the document already open.
			pdf.document.Open();
			pdf.document.AddAuthor(Presentation.Infra.Context.Context.NomeDoAplicativo);

			// Payment conditions and bank details are written before the delivery deadline and
			// addresses, and moving a call moves its section on the page.
			pdf.escreveCabecalhoDaOrdem();
			pdf.escreveFornecedor();
			pdf.escreveDadosParaFaturamento();
			pdf.escreveItens();			
			pdf.escreveCondicoesDePagamento();
			pdf.escreveDadosBancarios();
			pdf.escrevePrazoDeEntrega();
			pdf.escreveEnderecoDeEntrega();
			pdf.escreveEnderecoCobranca();
			pdf.escreveObservacoes();

			if (pdf.incluirEspacoParaAssinatura)
			{
				pdf.escreveEspacoParaAssinatura();
			}

			// Close completes the PDF so the stream returned by GetMemoryStream holds a full
			// document.
			pdf.document.Close();
			return pdf.GetMemoryStream();
		}

		/// <summary>
		/// Shows a pending-approval marker when Aprovacao is null, otherwise the approver's name
		/// and the approval date as dd/MM/yyyy.
		/// </summary>
		private void escreveCabecalhoDaOrdem()
		{
			// A paragraph holding a single space acts as the vertical spacer between sections
			// throughout this class.
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(ordem.Aprovacao == null
				? new iTextSharp.text.Paragraph("*** ORDEM PENDENTE DE APROVAÇÃO ***", PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL)
				: new iTextSharp.text.Paragraph(string.Format("Aprovada por {0} em {1:dd/MM/yyyy}", ordem.Aprovacao.NomeDoAprovador, ordem.Aprovacao.Data), PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
		}

		private void escreveFornecedor()
		{
			// A supplier with a non-blank Cnpj is labelled CNPJ; any other supplier is labelled
			// CPF and shows Cpf, whatever that holds.
			var temCnpj = !string.IsNullOrWhiteSpace(ordem.Fornecedor.Cnpj);
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(new iTextSharp.text.Paragraph("Fornecedor:", PdfUtility.BasicPdfWriter.ARIAL_8_BOLD));
			document.Add(new iTextSharp.text.Paragraph(ordem.Fornecedor.Nome, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			document.Add(new iTextSharp.text.Paragraph((temCnpj ? "CNPJ " : "CPF ") + (temCnpj ? ordem.Fornecedor.Cnpj.FormataCnpjCpf() : ordem.Fornecedor.Cpf.FormataCnpjCpf()), PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			document.Add(new iTextSharp.text.Paragraph(ordem.Fornecedor.Logradouro + " - " + ordem.Fornecedor.Bairro, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			// The "00000-000" format pads the number to eight digits, so a Cep that becomes
			// 1310100 prints as 01310-100, restoring the leading zero.
			document.Add(new iTextSharp.text.Paragraph(string.Format("{0:00000-000} - {1} - {2}", ordem.Fornecedor.Cep.ToInt(), ordem.Fornecedor.NomeDoMunicipio, ordem.Fornecedor.SiglaDoEstado), PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			if(!string.IsNullOrEmpty(ordem.Fornecedor.Telefone))
            {
				document.Add(new iTextSharp.text.Paragraph(ordem.Fornecedor.Telefone, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			}				
		}

		private void escreveDadosParaFaturamento()
		{
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(new iTextSharp.text.Paragraph("Dados para faturamento: ", PdfUtility.BasicPdfWriter.ARIAL_8_BOLD));
			document.Add(new iTextSharp.text.Paragraph(ordem.Empresa.RazaoSocial, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			document.Add(new iTextSharp.text.Paragraph("Inscrição estadual " + ordem.InscricaoEstadual, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			document.Add(new iTextSharp.text.Paragraph((ordem.Empresa.IsPessoaJuridica ? "CNPJ " : "CPF ") + " " + ordem.Empresa.CnpjCpf, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			document.Add(new iTextSharp.text.Paragraph(ordem.EnderecoDeFaturamento.Logradouro + " " + ordem.EnderecoDeFaturamento.Numero + " " + ordem.EnderecoDeFaturamento.Complemento, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			document.Add(new iTextSharp.text.Paragraph(ordem.EnderecoDeFaturamento.Bairro, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			document.Add(new iTextSharp.text.Paragraph(string.Format("{0:00000-000} - {1} - {2}", ordem.EnderecoDeFaturamento.Cep.ToInt(), ordem.EnderecoDeFaturamento.Cidade, ordem.EnderecoDeFaturamento.Estado), PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			// Only a null Email is skipped; an empty Email still prints the "E-mail: " label.
			if (empresa.Email != null)
			{
				document.Add(new iTextSharp.text.Paragraph("E-mail: " + empresa.Email, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			}
		}

		private void escreveItens()
		{
			// Decides whether the Desconto column exists at all; with it every row has 8 cells,
			// without it 7, and all rows below must add exactly that many cells.
			var temDesconto = ordem.Itens.Any(i => i.Desconto != decimal.Zero);
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(new iTextSharp.text.Paragraph("Itens a fornecer (valores em " + moeda.Simbolo + ")", PdfUtility.BasicPdfWriter.ARIAL_8_BOLD));
			document.Add(new iTextSharp.text.Paragraph(4, " "));

			// Relative widths that PdfPTable scales to the full page width; with the discount
			// column they sum to 110, so the description gets 44/110, or 40% of the table.
			var cols = new List<float>();
			cols.Add(44);
			cols.Add(10);
			cols.Add(8);
			cols.Add(10);
			cols.Add(10);
			cols.Add(10);
			if(temDesconto) cols.Add(8);
			cols.Add(10);
				
			table = new iTextSharp.text.pdf.PdfPTable(cols.ToArray());
			// The first row (the column titles) is the header row and iText repeats it when the
			// table continues on a new page.
			table.HeaderRows = 1;
			table.WidthPercentage = 100F;
			table.DefaultCell.BorderColor = iTextSharp.text.Color.LIGHT_GRAY;
			table.DefaultCell.BorderWidth = .2F;
			table.DefaultCell.VerticalAlignment = PdfUtility.BasicPdfWriter.VERTICAL_ALIGN_CENTER;
			table.DefaultCell.HorizontalAlignment = PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_CENTER;

			currentFont = PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL;
			AddCell("Descrição");			
			AddCell("Código");
			AddCell("Unidade");
			AddCell("Quantidade");
			AddCell("Preço unitário");
			AddCell("Valor Bruto");
			if(temDesconto) AddCell("Desconto");
			AddCell("Valor Líquido");

			// One table row per item; the description cell stacks the name and each non-empty
			// optional text on its own line via AppendLine.
			foreach (OrdemDeCompraDTO.Item item in ordem.Itens)
			{
				var descricao = new StringBuilder();
				descricao.AppendLine(item.NomeDoItem);
                if (!string.IsNullOrEmpty(item.Especificacao))
                {
					descricao.AppendLine(item.Especificacao);
                }
                if (!string.IsNullOrEmpty(item.Aplicacao))
                {
					descricao.AppendLine(item.Aplicacao);
                }
				if (!string.IsNullOrEmpty(item.CodigoEDescricaoDeItemDeImobilizado))
				{
					descricao.AppendLine(item.CodigoEDescricaoDeItemDeImobilizado);
				}
				if (!string.IsNullOrEmpty(item.Referencia))
				{
					descricao.AppendLine("Referência: " + item.Referencia);
				}
				if (!string.IsNullOrEmpty(item.ReferenciaAlternativa))
				{
					descricao.AppendLine("Referência alternativa: " + item.ReferenciaAlternativa);
				}
				AddCell(descricao.ToString(), PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_LEFT);
				AddCell(item.IdItemDeEstoque.ToString(), PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_CENTER);												
				AddCell(item.AbreviaturaDaUnidade, PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_CENTER);					
				// With no 0 placeholder a zero quantity prints as an empty cell, and 1234.5 prints
				// as 1,234.5 under a culture that groups with commas.
				AddCell(item.Quantidade.ToString("#,###.##"), PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_RIGHT);
				// PrecoUnitario is nullable and .Value throws InvalidOperationException for an
				// item with no price; the format keeps two to four decimals, so 2.5 gives 2.50 and
				// 1.23456 gives 1.2346.
				AddCell(item.PrecoUnitario.Value.ToString("#,##0.00##"), PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_RIGHT);
				AddCell(item.ValorBruto.ToString("#,##0.00"), PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_RIGHT);
				if (temDesconto) AddCell(item.Desconto.ToString("#,##0.00"), PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_RIGHT);
				AddCell(item.ValorDaCompra.ToString("#,##0.00"), PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_RIGHT);
			}

			// The overall discount row appears only when ordem.Desconto is non-zero; one label,
			// five or six empty cells and the value keep it aligned with the 7 or 8 columns.
			if (ordem.Desconto != decimal.Zero)
			{
				AddCell("DESCONTO GERAL", PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_LEFT);
				AddCell("");
				AddCell("");
				AddCell("");
				AddCell("");
				AddCell("");
				if (temDesconto) AddCell("");
				AddCell(ordem.Desconto.ToString("#,##0.00"), PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_RIGHT);
			}

			// The total row is always written, padded the same way so the amount lands in the last
			// column.
			AddCell("VALOR TOTAL LÍQUIDO", PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_LEFT);
			AddCell("");
			AddCell("");
			AddCell("");
			AddCell("");
			AddCell("");
			if (temDesconto) AddCell("");
			AddCell(ordem.Total.ToString("#,##0.00"), PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_RIGHT);						
			// The table is added to the document only after all rows are built.
			document.Add(table);
		}

		/// <summary>
		/// The whole section is omitted when PrazoDeEntrega is null or empty.
		/// </summary>
		private void escrevePrazoDeEntrega()
		{
			if (string.IsNullOrEmpty(ordem.PrazoDeEntrega))
				return;
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(new iTextSharp.text.Paragraph("Prazo de entrega: ", PdfUtility.BasicPdfWriter.ARIAL_8_BOLD));
			document.Add(new iTextSharp.text.Paragraph(ordem.PrazoDeEntrega, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
		}

		private void escreveEnderecoDeEntrega()
		{
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(new iTextSharp.text.Paragraph("Endereço de entrega: ", PdfUtility.BasicPdfWriter.ARIAL_8_BOLD));
			document.Add(new iTextSharp.text.Paragraph(ordem.EnderecoDeEntrega.Logradouro + " " +ordem.EnderecoDeEntrega.Complemento, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			document.Add(new iTextSharp.text.Paragraph(ordem.EnderecoDeEntrega.Bairro, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			// Each piece is kept only when non-blank and later ones get a " - " prefix, so Cep "",
			// Cidade "Recife" and Estado "PE" yield " - Recife - PE", with the leading separator.
			document.Add(new iTextSharp.text.Paragraph((string.IsNullOrEmpty(ordem.EnderecoDeEntrega.Cep) || ordem.EnderecoDeEntrega.Cep.Trim().Length == 0 ? string.Empty : ordem.EnderecoDeEntrega.Cep.OnlyNumbers().Format("#####-###")) +
									   (string.IsNullOrEmpty(ordem.EnderecoDeEntrega.Cidade) || ordem.EnderecoDeEntrega.Cidade.Trim().Length == 0 ? string.Empty : " - " + ordem.EnderecoDeEntrega.Cidade) +
									   (string.IsNullOrEmpty(ordem.EnderecoDeEntrega.Estado) || ordem.EnderecoDeEntrega.Estado.Trim().Length == 0 ? string.Empty : " - " + ordem.EnderecoDeEntrega.Estado), PdfUtility.BasicPdfWriter.HELVETICA_8_NORMAL));

			// The "Roteiro:" label is written even when Roteiro is empty, leaving the label alone.
			document.Add(new iTextSharp.text.Paragraph("Roteiro: ", PdfUtility.BasicPdfWriter.ARIAL_8_BOLD));
			if (!string.IsNullOrEmpty(ordem.Roteiro))
			{
				document.Add(new iTextSharp.text.Paragraph(ordem.Roteiro, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			}
		}

		private void escreveEnderecoCobranca()
		{
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(new iTextSharp.text.Paragraph("Endereço de cobrança: ", PdfUtility.BasicPdfWriter.ARIAL_8_BOLD));
			document.Add(new iTextSharp.text.Paragraph(ordem.EnderecoDeCobranca.Logradouro + " " + ordem.EnderecoDeCobranca.Complemento, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			document.Add(new iTextSharp.text.Paragraph(ordem.EnderecoDeCobranca.Bairro, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
			// Same CEP, city and state assembly as the delivery address, so a blank Cep makes the
			// line start with " - ".
			document.Add(new iTextSharp.text.Paragraph((string.IsNullOrEmpty(ordem.EnderecoDeCobranca.Cep) || ordem.EnderecoDeCobranca.Cep.Trim().Length == 0 ? string.Empty : ordem.EnderecoDeCobranca.Cep.OnlyNumbers().Format("#####-###")) +
									   (string.IsNullOrEmpty(ordem.EnderecoDeCobranca.Cidade) || ordem.EnderecoDeCobranca.Cidade.Trim().Length == 0 ? string.Empty : " - " + ordem.EnderecoDeCobranca.Cidade) +
									   (string.IsNullOrEmpty(ordem.EnderecoDeCobranca.Estado) || ordem.EnderecoDeCobranca.Estado.Trim().Length == 0 ? string.Empty : " - " + ordem.EnderecoDeCobranca.Estado), PdfUtility.BasicPdfWriter.HELVETICA_8_NORMAL));
		}

		/// <summary>
		/// Written unconditionally, so a null or empty CondicaoDePagamento still prints its label.
		/// </summary>
		private void escreveCondicoesDePagamento()
		{
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(new iTextSharp.text.Paragraph("Condições de pagamento: ", PdfUtility.BasicPdfWriter.ARIAL_8_BOLD));
			document.Add(new iTextSharp.text.Paragraph(ordem.CondicaoDePagamento, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
		}

		private void escreveDadosBancarios()
		{
			// Skipped entirely when there are no bank details.
			if (string.IsNullOrEmpty(ordem.DadosBancarios))
				return;
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(new iTextSharp.text.Paragraph("Dados bancários: ", PdfUtility.BasicPdfWriter.ARIAL_8_BOLD));
			document.Add(new iTextSharp.text.Paragraph(ordem.DadosBancarios, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
		}

		private void escreveObservacoes()
		{
			// Skipped entirely when there are no observations.
			if (string.IsNullOrEmpty(ordem.Observacoes))
				return;
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(new iTextSharp.text.Paragraph("Observações: ", PdfUtility.BasicPdfWriter.ARIAL_8_BOLD));
			document.Add(new iTextSharp.text.Paragraph(ordem.Observacoes, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL));
		}

		private void escreveEspacoParaAssinatura()
		{
			// Three spacer paragraphs leave room above the centred signature line and its caption.
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(new iTextSharp.text.Paragraph(" "));
			document.Add(new iTextSharp.text.Paragraph(" "));
			var paragrafo = new iTextSharp.text.Paragraph("___________________________________________", PdfUtility.BasicPdfWriter.ARIAL_8_BOLD);
			paragrafo.Alignment = PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_CENTER; 
			document.Add(paragrafo);
			paragrafo = new iTextSharp.text.Paragraph("Assinatura do emitente", PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL);
            paragrafo.Alignment = PdfUtility.BasicPdfWriter.HORIZONTAL_ALIGN_CENTER; 
			document.Add(paragrafo);
		}

		private void inicializaFooter()
		{			
			var linhaDoRodape = new iTextSharp.text.Phrase("".Complete(124, "_"), PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL);
			// The false argument turns off page numbering, and the same phrase is reused below at
			// the start of the After paragraph.
			pageFooter = new iTextSharp.text.HeaderFooter(linhaDoRodape, false);

			// DateTime.Now is read once while building the footer, so every page shows the same
			// generation timestamp.
			var textoPerfil = Presentation.Infra.Context.Context.NomeDoAplicativo + "".Complete(192, " ") + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
			var frasePerfil = new iTextSharp.text.Phrase(textoPerfil, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL);

			var textoRodape = Facilities.Caches.Cache.ParametroDeSistemaCache.ValorDeParametro("TEXTO_RODAPE_ORDENS_DE_COMPRA");
			// The optional TEXTO_RODAPE_ORDENS_DE_COMPRA text becomes the footer's Before part
			// only when it is not blank.
			if (!string.IsNullOrEmpty(textoRodape) && textoRodape.Trim().Length > 0)
			{
				pageFooter.Before = new iTextSharp.text.Paragraph(textoRodape, PdfUtility.BasicPdfWriter.ARIAL_8_NORMAL);			
			}

			var paragrafo = new iTextSharp.text.Paragraph(linhaDoRodape);
			paragrafo.Add(frasePerfil);
			pageFooter.After = paragrafo;
			// Zero border width keeps iText from drawing a frame around the footer.
			pageFooter.BorderWidth = 0;
			document.Footer = pageFooter;
		}
	}
}
