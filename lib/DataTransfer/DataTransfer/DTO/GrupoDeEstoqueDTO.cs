/*
 * Holds a stock group's Id, Nome and optional account and cost ids.
 */
namespace DataTransfer.DTO
{
    public class GrupoDeEstoqueDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int? IdContaContabil { get; set; }
        public int? IdCustoDespesa { get; set; }
    }
}
