// Stand-in for the connector's DANFE: a plain PDF (iTextSharp) with the invoice's key fields, one page per NF-e XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GRNFe.Conector
{
    /// <summary>
    /// Builds one PDF from the given XML strings and returns the path of the new, randomly named
    /// file in the temporary folder. For each XML, desenha adds three parts: a key-field table, an
    /// item table whose header row repeats on each page, and a totals table. texto gives null when
    /// the element or its parent is missing, and linha shows that null as an empty cell. numero
    /// reads the XML's dot-decimal amounts in invariant culture and writes them in pt-BR, so 1234.5
    /// becomes "1.234,50".
    /// </summary>
    internal static class Danfe
    {
        private static readonly XNamespace ns = "http://www.portalfiscal.inf.br/nfe";
        private static readonly CultureInfo ptBR = new CultureInfo("pt-BR");
        private static readonly Font titulo = FontFactory.GetFont(FontFactory.HELVETICA, 12, Font.BOLD);
        private static readonly Font negrito = FontFactory.GetFont(FontFactory.HELVETICA, 8, Font.BOLD);
        private static readonly Font normal = FontFactory.GetFont(FontFactory.HELVETICA, 8, Font.NORMAL);

        public static string Gera(List<string> xmls)
        {
            var caminho = Path.Combine(Path.GetTempPath(), "DANFE_" + Guid.NewGuid().ToString("N") + ".pdf");
            using (var arquivo = File.Create(caminho))
            {
                var documento = new Document(PageSize.A4, 30, 30, 30, 30);
                PdfWriter.GetInstance(documento, arquivo);
                documento.Open();
                foreach (var xml in xmls)
                {
                    if (xml != xmls.First()) documento.NewPage();
                    desenha(documento, XDocument.Parse(xml));
                }
                documento.Close();
            }
            return caminho;
        }

        private static void desenha(Document documento, XDocument xml)
        {
            var infNFe = xml.Descendants(ns + "infNFe").First();
            var ide = infNFe.Element(ns + "ide");
            var emit = infNFe.Element(ns + "emit");
            var dest = infNFe.Element(ns + "dest");
            var total = infNFe.Element(ns + "total")?.Element(ns + "ICMSTot");
            var infProt = xml.Descendants(ns + "infProt").FirstOrDefault();
            documento.Add(new Paragraph("DANFE - Documento Auxiliar da Nota Fiscal Eletrônica", titulo));
            var cabecalho = tabela();
            linha(cabecalho, "Chave de acesso", infNFe.Attribute("Id").Value.Substring(3));
            linha(cabecalho, "Número / Série", texto(ide, "nNF") + " / " + texto(ide, "serie"));
            linha(cabecalho, "Emissão", texto(ide, "dhEmi") ?? texto(ide, "dEmi"));
            linha(cabecalho, "Tipo", texto(ide, "tpNF") == "0" ? "0 - Entrada" : "1 - Saída");
            linha(cabecalho, "Natureza da operação", texto(ide, "natOp"));
            linha(cabecalho, "Protocolo de autorização", infProt == null ? null : texto(infProt, "nProt") + " " + texto(infProt, "dhRecbto"));
            linha(cabecalho, "Emitente", (texto(emit, "CNPJ") ?? texto(emit, "CPF")) + " - " + texto(emit, "xNome") + " - IE " + texto(emit, "IE"));
            linha(cabecalho, "Destinatário", (texto(dest, "CNPJ") ?? texto(dest, "CPF")) + " - " + texto(dest, "xNome") + " - IE " + texto(dest, "IE"));
            documento.Add(cabecalho);
            var itens = new PdfPTable(new[] { 12f, 40f, 8f, 12f, 14f, 14f }) { WidthPercentage = 100, SpacingBefore = 8, HeaderRows = 1 };
            foreach (var cabecalhoDoItem in new[] { "Código", "Descrição", "Un", "Quantidade", "Valor unitário", "Valor" })
                itens.AddCell(new Phrase(cabecalhoDoItem, negrito));
            foreach (var prod in infNFe.Elements(ns + "det").Select(d => d.Element(ns + "prod")))
            {
                itens.AddCell(new Phrase(texto(prod, "cProd"), normal));
                itens.AddCell(new Phrase(texto(prod, "xProd"), normal));
                itens.AddCell(new Phrase(texto(prod, "uCom"), normal));
                itens.AddCell(new Phrase(numero(texto(prod, "qCom"), "#,##0.####"), normal));
                itens.AddCell(new Phrase(numero(texto(prod, "vUnCom"), "#,##0.00##"), normal));
                itens.AddCell(new Phrase(numero(texto(prod, "vProd"), "#,##0.00"), normal));
            }
            documento.Add(itens);
            var totais = tabela();
            linha(totais, "Valor dos produtos", numero(texto(total, "vProd"), "#,##0.00"));
            linha(totais, "Desconto", numero(texto(total, "vDesc"), "#,##0.00"));
            linha(totais, "ICMS", numero(texto(total, "vICMS"), "#,##0.00"));
            linha(totais, "IPI", numero(texto(total, "vIPI"), "#,##0.00"));
            linha(totais, "Valor total da nota", numero(texto(total, "vNF"), "#,##0.00"));
            documento.Add(totais);
        }

        private static PdfPTable tabela() => new PdfPTable(new[] { 30f, 70f }) { WidthPercentage = 100, SpacingBefore = 8 };

        private static void linha(PdfPTable tabela, string rotulo, string valor)
        {
            tabela.AddCell(new Phrase(rotulo, negrito));
            tabela.AddCell(new Phrase(valor ?? string.Empty, normal));
        }

        private static string texto(XElement pai, string nome) => pai?.Element(ns + nome)?.Value;

        private static string numero(string valor, string formato) =>
            valor == null ? string.Empty : decimal.Parse(valor, CultureInfo.InvariantCulture).ToString(formato, ptBR);
    }
}
