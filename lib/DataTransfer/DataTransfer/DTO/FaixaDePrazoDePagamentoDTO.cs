namespace DataTransfer.DTO
{
    public class FaixaDePrazoDePagamentoDTO
    {
        public decimal ValorLimite { get; set; }
    }
}
