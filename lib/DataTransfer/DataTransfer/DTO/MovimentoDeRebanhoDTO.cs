/*
 * Carries one herd movement: date, nature, description, quantity, value and price unit, plus a
 * list of Item entries. Item declares no members, so each entry in Itens carries no data.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class MovimentoDeRebanhoDTO
    {
        public int IdMovimento { get; set; }
        public DateTime Data { get; set; }
        public string Natureza { get; set; }
        public string Descricao { get; set; }
        public decimal Quantidade { get; set; }
        public decimal Valor { get; set; }
        public string UnidadeDoPreco { get; set; }
        public List<Item> Itens { get; set; }
        public class Item
        {
        }
    }
}
