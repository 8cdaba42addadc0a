/*
 * Keeps the units of measure, loaded once on first read through CacheBase. It answers lookups,
 * lists the units compatible with an item, and lets a unit replace its cached copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Facilities.Caches
{
    public class UnidadeDeMedidaCache : CacheBase
    {
        private List<UnidadeDeMedidaDTO> unidades;

        public override void Carrega()
        {
            unidades = Lista<UnidadeDeMedidaDTO>("EstoquesAPI/UnidadesDeMedida");
        }

        public List<UnidadeDeMedidaDTO> Unidades => Carregada(ref unidades);
        // UnidadeDeMedidaDTO carries no active flag: the units in the store are the active ones.
        public List<UnidadeDeMedidaDTO> UnidadesAtivas => Unidades.ToList();

        public UnidadeDeMedidaDTO Consulta(int? id)
        {
            return id == null ? null : Unidades.FirstOrDefault(u => u.Id == id);
        }

        public UnidadeDeMedidaDTO Consulta(string abreviatura)
        {
            // Abbreviations match ignoring case and surrounding spaces, so " kg" finds "KG". A
            // null abbreviation matches a unit whose abbreviation is also null.
            return Unidades.FirstOrDefault(u => string.Equals(u.Abreviatura?.Trim(), abreviatura?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        // The units of the same basic unit as the item's (KG, SC and TON; L; UN...).
        public List<UnidadeDeMedidaDTO> UnidadesAtivasCompativeis(ItemDeEstoqueDTO itemOuNull)
        {
            if (itemOuNull == null) return UnidadesAtivas;
            // A unit with no IdUnidadeBasica is its own basic unit. For an item in unit 5 whose
            // basic unit is 2, the result keeps unit 2 and every unit pointing at 2.
            var basica = Consulta(itemOuNull.IdUnidade)?.IdUnidadeBasica ?? itemOuNull.IdUnidade;
            return UnidadesAtivas.Where(u => (u.IdUnidadeBasica ?? u.Id) == basica).ToList();
        }

        public void Adiciona(UnidadeDeMedidaDTO unidade)
        {
            lock (this)
            {
                // Removing by id first keeps one entry per id. It takes the same monitor CacheBase
                // holds while loading.
                Unidades.RemoveAll(u => u.Id == unidade.Id);
                Unidades.Add(unidade);
            }
        }
    }
}
