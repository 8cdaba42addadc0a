/*
 * Lists weighing summaries, each a ticket row with the same fields as PesagemDTO plus an Id and a
 * decimal Saldo.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class SumariosDePesagensDTO
    {
        public List<Item> Itens { get; set; }
        public class Item
        {
            public int Id { get; set; }
            public string PrefixoDaBalanca { get; set; }
            public int NumeroDoTicket { get; set; }
            public DateTime DataEHoraDaEmissaoDoTicket { get; set; }
            public string PrimeiraPlaca { get; set; }
            public decimal PesoLiquido { get; set; }
            public decimal Saldo { get; set; }
        }
    }
}
