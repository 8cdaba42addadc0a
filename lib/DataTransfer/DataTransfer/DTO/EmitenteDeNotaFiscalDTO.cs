/*
 * Holds an invoice issuer's identity, address and registrations, all as strings, including
 * CodigoDoMunicipio, Cep and Numero. Keeping codes and numbers as strings preserves leading zeros
 * and allows non-numeric content.
 */
namespace DataTransfer.DTO
{
    public class EmitenteDeNotaFiscalDTO
    {
        public string CodigoDoMunicipio { get; set; }
        public string NomeDoMunicipio { get; set; }
        public string CnpjCpf { get; set; }
        public string Nome { get; set; }
        public string NomeFantasia { get; set; }
        public string Logradouro { get; set; }
        public string Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Telefone { get; set; }
        public string InscricaoEstadual { get; set; }
        public string InscricaoMunicipal { get; set; }
    }
}
