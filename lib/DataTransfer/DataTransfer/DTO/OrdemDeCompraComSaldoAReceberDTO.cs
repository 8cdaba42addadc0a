/*
 * Declares only the nested Item, which carries one purchase-order line still to be received. The
 * outer class has no members of its own. Each Item holds its order and line ids, its stock and
 * asset references, its quantities and its prices.
 */
namespace DataTransfer.DTO
{
    public class OrdemDeCompraComSaldoAReceberDTO
    {
        public class Item
        {
            public int Id { get; set; }
            public int IdOrdem { get; set; }
            public string NumeroDoPedido { get; set; }
            public int? IdItemDeEstoque { get; set; }
            public string NomeDoItem { get; set; }
            public int IdUnidadeDeMedida { get; set; }
            public int IdMoeda { get; set; }
            public string Destino { get; set; }
            public decimal Quantidade { get; set; }
            public decimal SaldoAReceber { get; set; }
            /// <summary>
            /// Nullable, unlike ValorUnitarioMedio, so a line can have no unit price set.
            /// </summary>
            public decimal? PrecoUnitario { get; set; }
            public decimal ValorUnitarioMedio { get; set; }
            public decimal ValorDoDesconto { get; set; }
            /// <summary>
            /// The fleet code, description and work unit fields that follow describe this asset.
            /// They are carried as plain text with the line, so they can be shown without another
            /// lookup.
            /// </summary>
            public int? IdItemDeImobilizado { get; set; }
            public string CodigoDeFrota { get; set; }
            public string DescricaoDeItemDeImobilizado { get; set; }
            public string UnidadeDeTrabalho { get; set; }
        }
    }
}
