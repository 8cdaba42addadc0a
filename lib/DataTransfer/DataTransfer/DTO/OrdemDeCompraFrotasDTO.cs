/*
 * Carries one purchase-order item with its order, supplier and stock item ids, an optional client
 * id, a NumeroDaOS number, and gross, discount, non-refundable and discount-percentage amounts.
 */
namespace DataTransfer.DTO
{
    public class OrdemDeCompraFrotasDTO
    {
        public int IdOrdem { get; set; }
        public int IdItemDeOrdem { get; set; }
        public int IdFornecedor { get; set; }
        public int IdItemDeEstoque { get; set; }
        public int? IdCliente { get; set; }
        public int NumeroDaOS { get; set; }
        public decimal ValorBruto { get; set; }
        public decimal ValorDosDescontos { get; set; }
        public decimal ValorNaoReembolsavel { get; set; }
        public decimal PercentagemDeDesconto { get; set; }
    }
}
