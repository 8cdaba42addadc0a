/*
 * Describes a party that can be flagged as client, supplier or both, with document numbers,
 * address, municipality, country, a supplier accounting account, category ids, current accounts,
 * Pix data and a TimeStamp byte array. Only CpfCnpjFormatado is derived; every other member is a
 * plain settable value.
 */
using System.Collections.Generic;
using Constants.Enumeracoes;
using Infra.TypeExtension;

namespace DataTransfer.DTO
{
    public class ClienteFornecedorDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string NomeFantasia { get; set; }
        public string CpfCnpj { get; set; }
        /// <summary>
        /// Read-only with no backing field: each read passes CpfCnpj through DesformataCnpjCpf and
        /// that result through FormataCnpjCpf, so setting CpfCnpj is the only way to change it.
        /// </summary>
        public string CpfCnpjFormatado => CpfCnpj.DesformataCnpjCpf().FormataCnpjCpf();
        public string Cnpj { get; set; }
        public string Cpf { get; set; }
        public string InscricaoEstadual { get; set; }
        public string InscricaoMunicipal { get; set; }
        public string Logradouro { get; set; }
        public string Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Telefone { get; set; }
        public int IdMunicipio { get; set; }
        public MunicipioDTO Municipio { get; set; }
        public PaisDTO Pais { get; set; }
        public bool Ativo { get; set; }
        public bool IsCliente { get; set; }
        public bool IsFornecedor { get; set; }
        public bool Juridica { get; set; }
        public string FormaDeCobranca { get; set; }
        /// <summary>
        /// An enum here, while CompraFrotasDTO keeps a property of the same name as a string; when
        /// unset it holds the enum's default value.
        /// </summary>
        public FormasDeLancamentoDeRebates FormaDeLancamentoDosRebates { get; set; }
        public ContaContabilDTO ContaContabilFornecedor { get; set; }
        /// <summary>
        /// Independent of ContaContabilFornecedor; nothing in this class keeps the id and the
        /// object in step.
        /// </summary>
        public int? IdContaFornecedor { get; set; }
        /// <summary>
        /// Left null unless a caller assigns a list; no constructor initializes it.
        /// </summary>
        public List<int> IdsCategorias { get; set; }
        public List<ContaCorrenteDTO> ContasCorrentes { get; set; }
        public DadosPixDTO DadosPix { get; set; }
        public byte[] TimeStamp { get; set; }
        /// <summary>
        /// Declared with no members, so ContasCorrentes entries carry no data of their own.
        /// </summary>
        public class ContaCorrenteDTO
        {
        }
        /// <summary>
        /// Declared with no members, so DadosPix carries no data of its own.
        /// </summary>
        public class DadosPixDTO
        {
        }
        public class PaisDTO
        {
            public string CodigoIso { get; set; }
            public string CodigoRfb { get; set; }
            public string Nome { get; set; }
        }
    }
}
