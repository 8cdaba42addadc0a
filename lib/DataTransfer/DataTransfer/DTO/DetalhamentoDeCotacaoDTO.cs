/*
 * One quote detail row: product and supplier names plus unit value, freight, insurance, other
 * expenses, ICMS, IPI, discount and Preco, all decimals. Preco is stored as given, never computed
 * here from the other amounts.
 */
namespace DataTransfer.DTO
{
    public class DetalhamentoDeCotacaoDTO
    {
        public string NomeDoProduto { get; set; }
        public string NomeDoFornecedor { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal Frete { get; set; }
        public decimal Seguro { get; set; }
        public decimal OutrasDespesas { get; set; }
        public decimal Icms { get; set; }
        public decimal Ipi { get; set; }
        public decimal Desconto { get; set; }
        public decimal Preco { get; set; }
    }
}
