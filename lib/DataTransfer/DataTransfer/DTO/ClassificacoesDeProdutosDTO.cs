/*
 * Wraps a list of items that each carry only an Id.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class ClassificacoesDeProdutosDTO
    {
        public List<Item> Itens { get; set; }
        /// <summary>
        /// Normalizes Itens in place so callers can iterate without null checks: a null list
        /// becomes empty and null entries are dropped, e.g. [a, null, b] becomes [a, b].
        /// </summary>
        public void Denormaliza()
        {
            if (Itens == null) Itens = new List<Item>();
            Itens.RemoveAll(i => i == null);
        }
        public class Item
        {
            public int Id { get; set; }
        }
    }
}
