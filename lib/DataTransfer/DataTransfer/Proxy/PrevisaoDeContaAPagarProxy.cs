/*
 * A payable-forecast row: id, settlement form as text, and principal value.
 */
namespace DataTransfer.Proxy
{
    public class PrevisaoDeContaAPagarProxy
    {
        public int Id { get; set; }
        public string FormaDeBaixa { get; set; }
        public decimal ValorPrincipal { get; set; }
    }
}
