/*
 * Lists the fiscal document models used for ICMS as static instances. Each carries a code and a
 * display name made of the code, a dash and the description. Documentos gathers them into a fresh
 * list for callers to show or scan.
 */
using System.Collections.Generic;

namespace Constants.VO
{
    /// <summary>
    /// The constructor is private and Equals is not overridden, so these sixteen fields are the
    /// only instances, and two values match only when they are the same reference.
    /// </summary>
    public class DocumentoFiscalIcmsVO
    {
        /// <summary>
        /// Codes are strings rather than numbers because some, like "1B" and "8B", contain letters,
        /// and because leading zeros such as "01" must be kept.
        /// </summary>
        public static readonly DocumentoFiscalIcmsVO NotaFiscal01 = new DocumentoFiscalIcmsVO("01", "Nota fiscal");
        public static readonly DocumentoFiscalIcmsVO NotaFiscalAvulsa1B = new DocumentoFiscalIcmsVO("1B", "Nota fiscal avulsa");
        public static readonly DocumentoFiscalIcmsVO NotaFiscalDeProdutor04 = new DocumentoFiscalIcmsVO("04", "Nota fiscal de produtor");
        public static readonly DocumentoFiscalIcmsVO NotaFiscalEletronicaNFe55 = new DocumentoFiscalIcmsVO("55", "Nota fiscal eletrônica (NF-e)");
        public static readonly DocumentoFiscalIcmsVO NotaFiscalEletronicaParaConsumidorFinalNFCe65 = new DocumentoFiscalIcmsVO("65", "Nota fiscal eletrônica para consumidor final (NFC-e)");
        public static readonly DocumentoFiscalIcmsVO NotaFiscalDeServicoDeTransporte07 = new DocumentoFiscalIcmsVO("07", "Nota fiscal de serviço de transporte");
        public static readonly DocumentoFiscalIcmsVO ConhecimentoDeTransporteRodoviarioDeCargas08 = new DocumentoFiscalIcmsVO("08", "Conhecimento de transporte rodoviário de cargas");
        public static readonly DocumentoFiscalIcmsVO ConhecimentoDeTransporteDeCargasAvulso8B = new DocumentoFiscalIcmsVO("8B", "Conhecimento de transporte de cargas avulso");
        public static readonly DocumentoFiscalIcmsVO ConhecimentoDeTransporteAquaviarioDeCargas09 = new DocumentoFiscalIcmsVO("09", "Conhecimento de transporte aquaviário de cargas");
        public static readonly DocumentoFiscalIcmsVO ConhecimentoAereo10 = new DocumentoFiscalIcmsVO("10", "Conhecimento aéreo");
        public static readonly DocumentoFiscalIcmsVO ConhecimentoDeTransporteFerroviarioDeCargas11 = new DocumentoFiscalIcmsVO("11", "Conhecimento de transporte ferroviário de cargas");
        public static readonly DocumentoFiscalIcmsVO ConhecimentoDeTransporteMultimodalDeCargas26 = new DocumentoFiscalIcmsVO("26", "Conhecimento de transporte multimodal de cargas");
        public static readonly DocumentoFiscalIcmsVO NotaFiscalDeTransporteFerroviarioDeCargas27 = new DocumentoFiscalIcmsVO("27", "Nota fiscal de transporte ferroviário de cargas");
        public static readonly DocumentoFiscalIcmsVO ConhecimentoDeTransporteEletronicoCTe57 = new DocumentoFiscalIcmsVO("57", "Conhecimento de transporte eletrônico (CT-e)");
        public static readonly DocumentoFiscalIcmsVO ConhecimentoDeTransporteEletronicoCTeOs67 = new DocumentoFiscalIcmsVO("67", "Conhecimento de transporte eletrônico para outros serviços (CT-e OS)");
        public static readonly DocumentoFiscalIcmsVO BilheteDePassagemEletronicoBPe63 = new DocumentoFiscalIcmsVO("63", "Bilhete de passagem eletrônico (BP-e)");

        /// <summary>
        /// Nome is built once. For the NF-e entry it reads "55 - Nota fiscal eletrônica (NF-e)",
        /// while Codigo stays "55".
        /// </summary>
        private DocumentoFiscalIcmsVO(string codigo, string descricao)
        {
            Codigo = codigo;
            Nome = codigo + " - " + descricao;
        }

        public string Codigo { get; }
        public string Nome { get; }

        /// <summary>
        /// The order here is not numeric: "1B" comes right after "01", and "67" comes before "63",
        /// so any caller that relies on position sees this sequence. A new static field is listed
        /// only if it is also added here. Each call returns a new list.
        /// </summary>
        public static List<DocumentoFiscalIcmsVO> Documentos() => new List<DocumentoFiscalIcmsVO>
        {
            NotaFiscal01, NotaFiscalAvulsa1B, NotaFiscalDeProdutor04, NotaFiscalEletronicaNFe55, NotaFiscalEletronicaParaConsumidorFinalNFCe65,
            NotaFiscalDeServicoDeTransporte07, ConhecimentoDeTransporteRodoviarioDeCargas08, ConhecimentoDeTransporteDeCargasAvulso8B,
            ConhecimentoDeTransporteAquaviarioDeCargas09, ConhecimentoAereo10, ConhecimentoDeTransporteFerroviarioDeCargas11,
            ConhecimentoDeTransporteMultimodalDeCargas26, NotaFiscalDeTransporteFerroviarioDeCargas27, ConhecimentoDeTransporteEletronicoCTe57,
            ConhecimentoDeTransporteEletronicoCTeOs67, BilheteDePassagemEletronicoBPe63
        };
    }
}
