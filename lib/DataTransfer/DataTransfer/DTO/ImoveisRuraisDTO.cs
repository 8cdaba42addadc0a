/*
 * Lists rural properties, each with Id and Nome.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class ImoveisRuraisDTO
    {
        public List<Item> Itens { get; set; }
        public class Item
        {
            public int Id { get; set; }
            public string Nome { get; set; }
        }
    }
}
