/*
 * Lists linked documents, each carrying an Id and an Extensao string.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class DocumentosVinculadosDTO
    {
        public List<Item> Itens { get; set; }
        public class Item
        {
            public int Id { get; set; }
            public string Extensao { get; set; }
        }
    }
}
