using System;

namespace DataTransfer.DTO
{
    public class ResumoNFeDTO
    {
        public int Id { get; set; }
        public string Nsu { get; set; }
        public int TipoDeOperacao { get; set; }
        public int SituacaoNFe { get; set; }
        public int CodigoManifestacao { get; set; }
        public string ChaveDeAcesso { get; set; }
        public string Cnpj { get; set; }
        public string Cpf { get; set; }
        public string RazaoSocial { get; set; }
        public string CnpjCpfDestinatario { get; set; }
        public string InscricaoEstadualDestinatario { get; set; }
        public DateTime DataDoRecebimento { get; set; }
        public DateTime? DataDeEntrada { get; set; }
        public decimal Valor { get; set; }
        public string NaturezaDaOperacao { get; set; }
        public int? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string ArquivoXml { get; set; }
        // Filled by ResumoNFeBuilder: the CNPJ/CPF that queried the distribution (the summary's company), and whether
        // the summary comes from an event (it then updates the summary of its access key).
        public string CnpjCpfDaConsulta { get; set; }
        public bool IsEvento { get; set; }
    }
}
