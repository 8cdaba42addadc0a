/*
 * A supplier-invoice row: id, number, series, issue date, entry date and net value.
 */
using System;

namespace DataTransfer.Proxy
{
    public class NotaFiscalDeFornecedorProxy
    {
        public int Id { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public DateTime DataDeEmissao { get; set; }
        public DateTime DataDeEntrada { get; set; }
        public decimal ValorLiquido { get; set; }
    }
}
