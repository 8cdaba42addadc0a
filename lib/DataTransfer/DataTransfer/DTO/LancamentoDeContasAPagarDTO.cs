/*
 * Carries one accounts-payable entry: supplier, company, currency, totals and document data,
 * followed by the list of its installments. The interest-provision debit and credit accounts are
 * each held as an id, code and name triplet, which lets a caller show the accounts without looking
 * them up again. Each ParcelaDTO works out its own Valor from its principal and its provisioned
 * interest. A parcela may point to a PrevisaoDTO, which holds its own due date, principal and
 * settlement form alongside the installment.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class LancamentoDeContasAPagarDTO
    {
        public int IdFornecedor { get; set; }
        public string NomeDoFornecedor { get; set; }
        public string NomeDaEmpresa { get; set; }
        public string FormaDeCobranca { get; set; }
        public int IdMoeda { get; set; }
        public decimal ValorTotal { get; set; }
        /// <summary>
        /// Nullable, unlike ValorTotal, so an entry can leave this amount unset.
        /// </summary>
        public decimal? ValorEmMoedaEstrangeira { get; set; }
        public DateTime DataEmissao { get; set; }
        public string NumeroDocumento { get; set; }
        public int NumeroDeParcelas { get; set; }
        public string Observacoes { get; set; }
        public int IdContaDeDebitoDaProvisaoDeJuros { get; set; }
        public int CodigoDaContaDeDebitoDaProvisaoDeJuros { get; set; }
        public string NomeDaContaDeDebitoDaProvisaoDeJuros { get; set; }
        public int IdContaDeCreditoDaProvisaoDeJuros { get; set; }
        public int CodigoDaContaDeCreditoDaProvisaoDeJuros { get; set; }
        public string NomeDaContaDeCreditoDaProvisaoDeJuros { get; set; }
        public int? IdUnidadeDeNegocio { get; set; }
        public string NomeDaUnidadeDeNegocio { get; set; }
        public string Tag1 { get; set; }
        public string Tag2 { get; set; }
        public List<ParcelaDTO> Parcelas { get; set; }
        public class ParcelaDTO
        {
            public int Numero { get; set; }
            public DateTime DataVencimento { get; set; }
            public decimal ValorPrincipal { get; set; }
            public decimal ValorDosJurosProvisionados { get; set; }
            /// <summary>
            /// Read-only sum, so it is never stored separately and always matches its two parts;
            /// for example, 1000 principal plus 25 provisioned interest gives 1025.
            /// </summary>
            public decimal Valor { get { return ValorPrincipal + ValorDosJurosProvisionados; } }
            public LancamentoDeContasAPagarDTO.PrevisaoDTO Previsao { get; set; }
            public string CodigoDeBarras { get; set; }
        }
        public class PrevisaoDTO
        {
            public int Id { get; set; }
            public DateTime DataVencimento { get; set; }
            public decimal ValorPrincipal { get; set; }
            public string FormaDeBaixa { get; set; }
        }
    }
}
