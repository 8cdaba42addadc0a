/*
 * Carries a driver's name and two vehicle plates.
 */
namespace DataTransfer.DTO
{
    public class MotoristaDTO
    {
        public string Nome { get; set; }
        public string Placa1 { get; set; }
        public string Placa2 { get; set; }
    }
}
