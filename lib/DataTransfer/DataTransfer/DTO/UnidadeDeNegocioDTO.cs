/*
 * A plain id and name pair for a business unit.
 */
namespace DataTransfer.DTO
{
    public class UnidadeDeNegocioDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
