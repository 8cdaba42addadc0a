using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class MovimentoDeRebanhoDTO
    {
        public string UnidadeDoPreco { get; set; }
        public List<Item> Itens { get; set; }
        public class Item
        {
        }
    }
}
