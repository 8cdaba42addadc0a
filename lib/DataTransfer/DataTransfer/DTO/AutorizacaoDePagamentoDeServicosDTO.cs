/*
 * Service payment authorization with company, supplier, authorized amount, origin ids and
 * installments. NumeroDeParcelas and the Parcelas list are separate properties, and both lists
 * stay null unless assigned.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class AutorizacaoDePagamentoDeServicosDTO
    {
        public int Id { get; set; }
        public DateTime Data { get; set; }
        public int IdEmpresa { get; set; }
        public int IdFornecedor { get; set; }
        public string NomeDaEmpresa { get; set; }
        public string NomeDoFornecedor { get; set; }
        public string TipoDeServico { get; set; }
        public decimal ValorAutorizado { get; set; }
        public List<int> IdsOrigens { get; set; }
        public int NumeroDeParcelas { get; set; }
        public string FormaDeCobranca { get; set; }
        public List<Parcela> Parcelas { get; set; }
        /// <summary>
        /// One installment: its number, due date and amount. Nothing here checks that the amounts
        /// add up to ValorAutorizado.
        /// </summary>
        public class Parcela
        {
            public int NumeroParcela { get; set; }
            public DateTime DataVencimento { get; set; }
            public decimal Valor { get; set; }
        }
    }
}
