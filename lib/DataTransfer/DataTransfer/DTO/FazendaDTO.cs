/*
 * Holds a fazenda's Id and Nome.
 */
namespace DataTransfer.DTO
{
    public class FazendaDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
