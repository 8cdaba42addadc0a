/*
 * Lists purchase-order items available for linking, each with order and item ids, order number,
 * optional stock item, unit and currency, average unit value, permitted variation and a list of
 * origins.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class ItensDeOrdensDeCompraAVincularDTO
    {
        public List<Item> Itens { get; set; }
        public class Item
        {
            public int IdItemDeOrdem { get; set; }
            public int IdOrdem { get; set; }
            public string NumeroDoPedido { get; set; }
            public int? IdItemDeEstoque { get; set; }
            public string NomeDoItem { get; set; }
            public int? IdUnidadeDeMedida { get; set; }
            public int? IdMoeda { get; set; }
            public string NomeDaMoeda { get; set; }
            public decimal ValorUnitarioMedio { get; set; }
            public decimal VariacaoPercentualPermitida { get; set; }
            /// <summary>
            /// One item may have several origins, each naming an optional debit account and cost
            /// centre with a quantity; nothing here requires those quantities to add up to
            /// anything.
            /// </summary>
            public List<ItensDeOrdensDeCompraAVincularDTO.OrigemDTO> Origens { get; set; }
        }
        public class OrigemDTO
        {
            public int? IdContaDebito { get; set; }
            public int? IdCentroDeCusto { get; set; }
            public decimal Quantidade { get; set; }
        }
    }
}
