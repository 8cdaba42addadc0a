/*
 * Carries a purchase order for printing or display: company, approval, supplier, three addresses,
 * item lines, totals and terms. The nested types are plain data, apart from a few read-only
 * properties on Item that are derived from its fields when read. EnderecoDTO is reused for the
 * billing, delivery and collection addresses, so the three share one shape. OrigemDeItem.Clona
 * copies an origin line, and its only field is Quantidade.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataTransfer.DTO
{
    public class OrdemDeCompraDTO
    {
        public int IdOrdem { get; set; }
        public string TipoDeOrdem { get; set; }
        public OrdemDeCompraDTO.EmpresaDTO Empresa { get; set; }
        public OrdemDeCompraDTO.AprovacaoDTO Aprovacao { get; set; }
        public OrdemDeCompraDTO.FornecedorDTO Fornecedor { get; set; }
        /// <summary>
        /// Kept as plain text on the order itself, not inside EmpresaDTO or FornecedorDTO.
        /// </summary>
        public string InscricaoEstadual { get; set; }
        public OrdemDeCompraDTO.EnderecoDTO EnderecoDeFaturamento { get; set; }
        public OrdemDeCompraDTO.EnderecoDTO EnderecoDeEntrega { get; set; }
        public OrdemDeCompraDTO.EnderecoDTO EnderecoDeCobranca { get; set; }
        public List<OrdemDeCompraDTO.Item> Itens { get; set; }
        public decimal Desconto { get; set; }
        public decimal Total { get; set; }
        public string PrazoDeEntrega { get; set; }
        public string Roteiro { get; set; }
        public string CondicaoDePagamento { get; set; }
        public string DadosBancarios { get; set; }
        public string Observacoes { get; set; }
        public class AprovacaoDTO
        {
            public string NomeDoAprovador { get; set; }
            public DateTime Data { get; set; }
        }
        public class EmpresaDTO
        {
            public int Id { get; set; }
            public string RazaoSocial { get; set; }
            public string CnpjCpf { get; set; }
            public bool IsPessoaJuridica { get; set; }
        }
        public class EnderecoDTO
        {
            public string Logradouro { get; set; }
            public string Numero { get; set; }
            public string Complemento { get; set; }
            public string Bairro { get; set; }
            public string Cep { get; set; }
            public string Cidade { get; set; }
            public string Estado { get; set; }
        }
        /// <summary>
        /// Holds the supplier's address fields directly, not through EnderecoDTO, together with
        /// separate Cnpj and Cpf values.
        /// </summary>
        public class FornecedorDTO
        {
            public string Nome { get; set; }
            public string Cnpj { get; set; }
            public string Cpf { get; set; }
            public string Logradouro { get; set; }
            public string Bairro { get; set; }
            public string Cep { get; set; }
            public string NomeDoMunicipio { get; set; }
            public string SiglaDoEstado { get; set; }
            public string Telefone { get; set; }
        }
        public class Item
        {
            public int? IdItemDeEstoque { get; set; }
            public string NomeDoItem { get; set; }
            public string Destino { get; set; }
            /// <summary>
            /// Exact, case-sensitive comparison, so only the literal "Estoque" counts and "estoque"
            /// does not.
            /// </summary>
            public bool IsDestinoEstoque => Destino == "Estoque";
            public string Prioridade { get; set; }
            public List<OrdemDeCompraDTO.OrigemDeItem> Origens { get; set; }
            public int? IdItemDeImobilizado { get; set; }
            public string CodigoDeFrota { get; set; }
            public string DescricaoDeItemDeImobilizado { get; set; }
            /// <summary>
            /// Null when no asset id is set. Otherwise the fleet code and description are joined by
            /// " - ", with empty parts dropped: "T01" and "Trator" give "T01 - Trator", and "T01"
            /// alone gives "T01". When both parts are empty, the result is an empty string, not
            /// null.
            /// </summary>
            public string CodigoEDescricaoDeItemDeImobilizado
            {
                get
                {
                    if (IdItemDeImobilizado == null) return null;
                    return string.Join(" - ", new[] {CodigoDeFrota, DescricaoDeItemDeImobilizado}.Where(s => !string.IsNullOrEmpty(s)));
                }
            }
            public int? IdOperacaoAgricola { get; set; }
            public string NomeDaOperacaoAgricola { get; set; }
            public int? IdCultura { get; set; }
            public string NomeDaCultura { get; set; }
            public decimal Quantidade { get; set; }
            public int IdUnidadeDeMedida { get; set; }
            public string AbreviaturaDaUnidade { get; set; }
            public decimal? PrecoUnitario { get; set; }
            public decimal ValorBruto { get; set; }
            public decimal Desconto { get; set; }
            public decimal ValorRateioDesconto { get; set; }
            public decimal ValorDaCompra { get; set; }
            public decimal ValorUnitarioMedio { get; set; }
            public decimal ValorNaoReembolsavel { get; set; }
            public string Referencia { get; set; }
            public string ReferenciaAlternativa { get; set; }
            public string Aplicacao { get; set; }
            public string Especificacao { get; set; }
            public decimal QuantidadeRecebida { get; set; }
            public decimal SaldoAReceber { get; set; }
        }
        public class OrigemDeItem
        {
            public decimal Quantidade { get; set; }
            /// <summary>
            /// Returns a new OrigemDeItem with the same Quantidade, its only field.
            /// </summary>
            public OrigemDeItem Clona()
            {
                return new OrigemDeItem {Quantidade = Quantidade};
            }
        }
    }
}
