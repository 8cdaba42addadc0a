/*
 * Static store for one supplier's forecasts, where IdFornecedor tells whose forecasts Previsoes
 * holds.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.Proxy;

namespace Facilities
{
    // A supplier's open payable forecasts, kept between payable entries; local changes mirror the server's.
    public static class PrevisoesDeFornecedorSingleton
    {
        public static int IdFornecedor { get; set; }
        public static List<PrevisaoDeContaAPagarProxy> Previsoes { get; set; } = new List<PrevisaoDeContaAPagarProxy>();

        public static void SubtraiValorDePrevisao(int idPrevisao, decimal valor)
        {
            var previsao = Previsoes.FirstOrDefault(p => p.Id == idPrevisao);
            // An unknown Id is ignored. The amount is subtracted as given, so the principal can
            // drop below zero.
            if (previsao != null) previsao.ValorPrincipal -= valor;
        }

        public static void ExcluiPrevisao(int idPrevisao)
        {
            // Removes every forecast with that Id and does nothing when none matches.
            Previsoes.RemoveAll(p => p.Id == idPrevisao);
        }
    }
}
