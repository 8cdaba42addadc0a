/*
 * Carries one accounting entry as an id, an agricultural-year id and name, and an optional value.
 */
namespace DataTransfer.DTO
{
    public class LancamentoContabilDTO
    {
        public int Id { get; set; }
        public int IdAnoAgricola { get; set; }
        public string NomeDoAnoAgricola { get; set; }
        public decimal? Valor { get; set; }
    }
}
