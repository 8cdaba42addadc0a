/*
 * Holds fixed-asset items in a private subclass that keeps the server's Ativo flag, and exposes
 * them only as ItemDeImobilizadoProxy. Itens and ItensAtivos each copy into a new list of the base
 * type, so callers can neither reach the flag nor change the cached list.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.Proxy;

namespace Facilities.Caches
{
    public class ItemDeImobilizadoCache : CacheBase
    {
        private List<Item> itens;

        public override void Carrega()
        {
            itens = Lista<Item>("ImobilizadoAPI/ItensDeImobilizado");
        }

        public List<ItemDeImobilizadoProxy> Itens => Carregada(ref itens).ToList<ItemDeImobilizadoProxy>();
        public List<ItemDeImobilizadoProxy> ItensAtivos => Carregada(ref itens).Where(i => i.Ativo).ToList<ItemDeImobilizadoProxy>();

        public ItemDeImobilizadoProxy Consulta(int? id)
        {
            // A null Id returns null before Carregada is called.
            return id == null ? null : Carregada(ref itens).FirstOrDefault(i => i.Id == id);
        }

        // The record as the server sends it: the proxy plus its active flag.
        private class Item : ItemDeImobilizadoProxy
        {
            public bool Ativo { get; set; }
        }
    }
}
