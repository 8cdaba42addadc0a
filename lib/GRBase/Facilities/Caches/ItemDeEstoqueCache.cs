/*
 * Holds stock items from the server, lists the active ones in a new list on each read, and finds
 * one by Id.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Facilities.Caches
{
    public class ItemDeEstoqueCache : CacheBase
    {
        private List<ItemDeEstoqueDTO> itens;

        public override void Carrega()
        {
            itens = Lista<ItemDeEstoqueDTO>("EstoquesAPI/ItensDeEstoque");
        }

        private List<ItemDeEstoqueDTO> Itens => Carregada(ref itens);
        public List<ItemDeEstoqueDTO> ItensAtivos => Itens.Where(i => i.Ativo).ToList();

        public ItemDeEstoqueDTO Consulta(int? id)
        {
            return id == null ? null : Itens.FirstOrDefault(i => i.Id == id);
        }

        public void Adiciona(ItemDeEstoqueDTO item)
        {
            lock (this)
            {
                // Under a lock on this cache, any record with the same Id is replaced, so Itens
                // keeps one entry per Id.
                Itens.RemoveAll(i => i.Id == item.Id);
                Itens.Add(item);
            }
        }
    }
}
