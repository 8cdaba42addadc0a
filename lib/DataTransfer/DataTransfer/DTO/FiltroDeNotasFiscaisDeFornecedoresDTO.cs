/*
 * Filters supplier invoices by whether they were posted to payables, not posted, or both, and by
 * an optional entry-date range. Clona creates an empty instance and fills it through the static
 * Copia.
 */
using System;

namespace DataTransfer.DTO
{
    public class FiltroDeNotasFiscaisDeFornecedoresDTO
    {
        public bool LancadasEmContasAPagar { get; set; }
        public bool NaoLancadasEmContasAPagar { get; set; }
        public DateTime? DataDeEntradaInicial { get; set; }
        public DateTime? DataDeEntradaFinal { get; set; }
        public FiltroDeNotasFiscaisDeFornecedoresDTO Clona()
        {
            var copia = new FiltroDeNotasFiscaisDeFornecedoresDTO();
            Copia(this, copia);
            return copia;
        }
        /// <summary>
        /// Every property is a bool or nullable DateTime, so plain assignment already yields a
        /// fully independent copy; both arguments must be non-null.
        /// </summary>
        public static void Copia(FiltroDeNotasFiscaisDeFornecedoresDTO origem, FiltroDeNotasFiscaisDeFornecedoresDTO destino)
        {
            destino.LancadasEmContasAPagar = origem.LancadasEmContasAPagar;
            destino.NaoLancadasEmContasAPagar = origem.NaoLancadasEmContasAPagar;
            destino.DataDeEntradaInicial = origem.DataDeEntradaInicial;
            destino.DataDeEntradaFinal = origem.DataDeEntradaFinal;
        }
    }
}
