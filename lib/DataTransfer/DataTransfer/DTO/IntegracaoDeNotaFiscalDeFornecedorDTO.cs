/*
 * Tracks one integration of a supplier invoice: type, optional dates, the target object's id and
 * value, and the amount paid, with a derived outstanding balance.
 */
using System;

namespace DataTransfer.DTO
{
    public class IntegracaoDeNotaFiscalDeFornecedorDTO
    {
        public int Id { get; set; }
        public string TipoDeIntegracao { get; set; }
        public DateTime? Data { get; set; }
        public DateTime? DataVencimento { get; set; }
        public int IdObjeto { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorDoObjeto { get; set; }
        public decimal ValorPago { get; set; }
        /// <summary>
        /// Computed on each read and never stored: ValorDoObjeto 1000 and ValorPago 250 give 750;
        /// it turns negative when ValorPago exceeds ValorDoObjeto.
        /// </summary>
        public decimal SaldoAPagar => ValorDoObjeto - ValorPago;
    }
}
