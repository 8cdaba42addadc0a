/*
 * Builds a ResumoNFeDTO from the XML of four kinds of distributed document: resNFe, a full NFe
 * with or without its protocol, procEventoNFe and resEvento. Each public method parses the text
 * with LINQ to XML and reads elements through the small helpers at the bottom, which all look
 * names up in the NFe namespace. Every summary starts from novo, so the queried cnpj and the nsu
 * are always filled in before any document field. The two event paths share resumoDeEvento, and
 * only the resEvento path may return null.
 */
using Constants.VO;
using DataTransfer.DTO;
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Infra.NFe.Conector
{
    public class ResumoNFeBuilder
    {
        /// <summary>
        /// Every lookup goes through this namespace, so an element written in another namespace
        /// reads as missing.
        /// </summary>
        private static readonly XNamespace ns = NFeDeserializer.Ns;

        public ResumoNFeBuilder() { }

        /// <summary>
        /// Reads fields that sit directly under the document root. Neither IsEvento nor ArquivoXml
        /// is set on this path.
        /// </summary>
        public ResumoNFeDTO CriaResumoUsandoSchemaResNFe(string documento, string cnpj, string nsu)
        {
            var resNFe = XDocument.Parse(documento).Root;
            var resumo = novo(cnpj, nsu);
            resumo.ChaveDeAcesso = texto(resNFe, "chNFe");
            resumo.Cnpj = texto(resNFe, "CNPJ");
            resumo.Cpf = texto(resNFe, "CPF");
            resumo.RazaoSocial = texto(resNFe, "xNome");
            // tpNF, vNF, dhRecbto and cSitNFe must be present, because inteiro, numero and data
            // pass a null text into Parse, which throws ArgumentNullException.
            resumo.TipoDeOperacao = inteiro(resNFe, "tpNF");
            resumo.Valor = numero(resNFe, "vNF");
            resumo.DataDoRecebimento = data(texto(resNFe, "dhRecbto"));
            resumo.SituacaoNFe = inteiro(resNFe, "cSitNFe");
            return resumo;
        }

        /// <summary>
        /// Reads issuer, recipient, ide and totals from the first infNFe, and takes its status and
        /// receipt time from infProt when that element exists. The full XML text is kept in
        /// ArquivoXml.
        /// </summary>
        public ResumoNFeDTO CriaResumoUsandoSchemaProcNFe(string documento, string cnpj, string nsu)
        {
            var xml = XDocument.Parse(documento);
            // First throws InvalidOperationException when the document has no infNFe.
            var infNFe = xml.Descendants(ns + "infNFe").First();
            var ide = infNFe.Element(ns + "ide");
            var emit = infNFe.Element(ns + "emit");
            var dest = infNFe.Element(ns + "dest");
            // An NFe without its protocol (an uploaded file) counts as authorized, received when issued.
            var infProt = xml.Descendants(ns + "infProt").FirstOrDefault();
            int cStat = infProt == null ? 100 : inteiro(infProt, "cStat");
            var resumo = novo(cnpj, nsu);
            // Drops the first three characters of the Id attribute and keeps the rest as the
            // access key; a missing Id attribute throws.
            resumo.ChaveDeAcesso = infNFe.Attribute("Id").Value.Substring(3);
            resumo.Cnpj = texto(emit, "CNPJ");
            resumo.Cpf = texto(emit, "CPF");
            resumo.RazaoSocial = texto(emit, "xNome");
            // Replaces the queried cnpj that novo set with the recipient's CNPJ, or its CPF if
            // CNPJ is absent; the result is null when dest is missing or has neither.
            resumo.CnpjCpfDestinatario = texto(dest, "CNPJ") ?? texto(dest, "CPF");
            resumo.InscricaoEstadualDestinatario = texto(dest, "IE");
            resumo.TipoDeOperacao = inteiro(ide, "tpNF");
            resumo.NumeroNotaFiscal = inteiro(ide, "nNF");
            resumo.SerieNotaFiscal = texto(ide, "serie");
            resumo.NaturezaDaOperacao = texto(ide, "natOp");
            // The ?. chain returns null when total or ICMSTot is missing, and numero then throws
            // on that null.
            resumo.Valor = numero(infNFe.Element(ns + "total")?.Element(ns + "ICMSTot"), "vNF");
            // Receipt time falls back from infProt dhRecbto to ide dhEmi to ide dEmi; texto
            // returns null for a null infProt, so the chain still works without a protocol.
            resumo.DataDoRecebimento = data(texto(infProt, "dhRecbto") ?? texto(ide, "dhEmi") ?? texto(ide, "dEmi"));
            // Statuses 110, 301, 302 and 303 give Denegada. Every other value gives Autorizada,
            // including the default of 100 when there is no protocol.
            resumo.SituacaoNFe = cStat == 110 || cStat == 301 || cStat == 302 || cStat == 303 ? SituacaoNFeVO.Denegada.Codigo : SituacaoNFeVO.Autorizada.Codigo;
            resumo.ArquivoXml = documento;
            return resumo;
        }

        /// <summary>
        /// Takes the first infEvento in document order, so if the document holds more than one, the
        /// later ones are ignored. This path never returns null.
        /// </summary>
        public ResumoNFeDTO CriaResumoUsandoSchemaProcEventoNFe(string documento, string cnpj, string nsu)
        {
            var infEvento = XDocument.Parse(documento).Descendants(ns + "infEvento").First();
            return resumoDeEvento(infEvento, cnpj, nsu);
        }

        public ResumoNFeDTO CriaResumoUsandoSchemaResEvento(string documento, string cnpj, string nsu)
        {
            var resEvento = XDocument.Parse(documento).Root;
            var resumo = resumoDeEvento(resEvento, cnpj, nsu);
            // Returns null for event types that resumoDeEvento neither marks as Cancelada nor
            // gives a CodigoManifestacao, so both fields are still 0; callers must handle that
            // null.
            return resumo.SituacaoNFe == 0 && resumo.CodigoManifestacao == 0 ? null : resumo;
        }

        /// <summary>
        /// Shared by both event paths. tpEvento 110111 sets SituacaoNFe to Cancelada. Any tpEvento
        /// starting with 2102 is stored whole as CodigoManifestacao, so a text of 210299 becomes
        /// the number 210299.
        /// </summary>
        private static ResumoNFeDTO resumoDeEvento(XElement evento, string cnpj, string nsu)
        {
            string tpEvento = texto(evento, "tpEvento");
            var resumo = novo(cnpj, nsu);
            resumo.IsEvento = true;
            resumo.ChaveDeAcesso = texto(evento, "chNFe");
            resumo.DataDoRecebimento = data(texto(evento, "dhRecbto") ?? texto(evento, "dhEvento"));
            if (tpEvento == "110111") resumo.SituacaoNFe = SituacaoNFeVO.Cancelada.Codigo;
            if (tpEvento != null && tpEvento.StartsWith("2102")) resumo.CodigoManifestacao = int.Parse(tpEvento);
            return resumo;
        }

        /// <summary>
        /// CnpjCpfDestinatario starts as the queried cnpj, and only the full NFe path replaces it.
        /// </summary>
        private static ResumoNFeDTO novo(string cnpj, string nsu) => new ResumoNFeDTO { CnpjCpfDestinatario = cnpj, CnpjCpfDaConsulta = cnpj, Nsu = nsu };

        /// <summary>
        /// Returns null when the parent is null or the child element is absent, which lets callers
        /// chain ?? fallbacks.
        /// </summary>
        private static string texto(XElement pai, string nome) => pai?.Element(ns + nome)?.Value;

        private static int inteiro(XElement pai, string nome) => int.Parse(texto(pai, nome), CultureInfo.InvariantCulture);

        private static decimal numero(XElement pai, string nome) => decimal.Parse(texto(pai, nome), CultureInfo.InvariantCulture);

        /// <summary>
        /// Parses the offset, then returns its clock time without converting it. A value ending in
        /// T10:00:00-03:00 becomes 10:00, and its offset is discarded.
        /// </summary>
        private static DateTime data(string valor) => DateTimeOffset.Parse(valor, CultureInfo.InvariantCulture).DateTime;
    }
}
