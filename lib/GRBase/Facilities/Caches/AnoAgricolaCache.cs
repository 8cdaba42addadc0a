/*
 * Holds the crop years from the server and finds one by date, by Id, or as the current year named
 * by a system parameter. Every read goes through Carregada(ref anos).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Facilities.Caches
{
    public class AnoAgricolaCache : CacheBase
    {
        private List<AnoAgricolaDTO> anos;

        public override void Carrega()
        {
            anos = Lista<AnoAgricolaDTO>("ControleAgricolaAPI/AnosAgricolas");
        }

        public List<AnoAgricolaDTO> AnosAgricolas => Carregada(ref anos);
        // AnoAgricolaDTO carries no active flag: the crop years in the store are the active ones.
        public List<AnoAgricolaDTO> AnosAgricolasAtivos => AnosAgricolas.ToList();
        /// <summary>
        /// A missing or non-numeric parameter reads as 0, which matches only a crop year whose Id
        /// is 0.
        /// </summary>
        public AnoAgricolaDTO AnoAgricolaAtual => Consulta(Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("ID_ANO_AGRICOLA_ATUAL"));

        public AnoAgricolaDTO Consulta(DateTime data)
        {
            // Compares dates only and includes both ends. When ranges overlap, the first year in
            // list order wins, and null means no year covers the date.
            return AnosAgricolas.FirstOrDefault(a => a.DataInicial.Date <= data.Date && data.Date <= a.DataFinal.Date);
        }

        public AnoAgricolaDTO Consulta(int id)
        {
            return AnosAgricolas.FirstOrDefault(a => a.Id == id);
        }
    }
}
