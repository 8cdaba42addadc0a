/*
 * Carries a currency's id, name and symbol.
 */
namespace DataTransfer.DTO
{
    public class MoedaDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Simbolo { get; set; }
    }
}
