/*
 * Lists purchase-order item rows for display, each carrying order data, names of company,
 * supplier, ano agricola, cultura, business unit, group and item, and quantity and value figures.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class ItensDeOrdensDeCompraDTO
    {
        public List<Item> Itens { get; set; }
        public class Item
        {
            /// <summary>
            /// A row flagged IsTotal shares the shape of an item row, so consumers must check the
            /// flag before treating its ids or names as one item's data.
            /// </summary>
            public bool IsTotal { get; set; }
            public int IdOrdem { get; set; }
            /// <summary>
            /// Nullable while IdOrdem is not, so a row can carry an order without a specific item.
            /// </summary>
            public int? IdItemDeOrdem { get; set; }
            public DateTime? DataDeElaboracao { get; set; }
            public string NomeDaEmpresa { get; set; }
            public string Titulo { get; set; }
            public string NomeDoFornecedor { get; set; }
            public string EnderecoDeEntrega { get; set; }
            public string PrazoDeEntrega { get; set; }
            public string NumeroDoPedido { get; set; }
            public string NomeDoAnoAgricola { get; set; }
            public string NomeDaCultura { get; set; }
            public string NomeDaUnidadeDeNegocio { get; set; }
            public string NomeDoGrupo { get; set; }
            public string NomeDoItem { get; set; }
            public string Prioridade { get; set; }
            public string Aplicacao { get; set; }
            public string Destino { get; set; }
            public string CodigoDeFrota { get; set; }
            public string AbreviaturaDaUnidadeDeMedida { get; set; }
            public decimal QuantidadePedida { get; set; }
            /// <summary>
            /// PrecoUnitario may be null while ValorBruto, ValorDoDesconto and ValorLiquido always
            /// hold a number, defaulting to 0.
            /// </summary>
            public decimal? PrecoUnitario { get; set; }
            public decimal ValorBruto { get; set; }
            public decimal ValorDoDesconto { get; set; }
            public decimal ValorLiquido { get; set; }
            public decimal QuantidadeRecebida { get; set; }
            /// <summary>
            /// SaldoAReceber is stored as given; nothing here derives it from QuantidadePedida and
            /// QuantidadeRecebida.
            /// </summary>
            public decimal SaldoAReceber { get; set; }
            public decimal ValorDaMercadoriaRecebida { get; set; }
        }
    }
}
