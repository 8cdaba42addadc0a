/*
 * Describes a unit of measure: its abbreviation, an optional base unit id, a multiple, and an
 * optional factor to kilograms.
 */
namespace DataTransfer.DTO
{
    public class UnidadeDeMedidaDTO
    {
        public int Id { get; set; }
        public string Abreviatura { get; set; }
        public int? IdUnidadeBasica { get; set; }
        public decimal Multiplo { get; set; }
        public decimal? FatorDeConversaoParaKg { get; set; }
    }
}
