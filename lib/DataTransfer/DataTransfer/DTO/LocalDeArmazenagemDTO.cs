/*
 * Carries a storage location's id and name.
 */
namespace DataTransfer.DTO
{
    public class LocalDeArmazenagemDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
