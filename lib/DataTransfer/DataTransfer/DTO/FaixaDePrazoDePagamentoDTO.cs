/*
 * One band of payment terms: ValorLimite with NumeroDeParcelas, PrazoEmDias and IntervaloEmDias,
 * the day counts as whole days.
 */
namespace DataTransfer.DTO
{
    public class FaixaDePrazoDePagamentoDTO
    {
        public decimal ValorLimite { get; set; }
        public int NumeroDeParcelas { get; set; }
        public int PrazoEmDias { get; set; }
        public int IntervaloEmDias { get; set; }
    }
}
