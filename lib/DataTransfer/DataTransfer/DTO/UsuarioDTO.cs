/*
 * A plain id and name pair for a user.
 */
namespace DataTransfer.DTO
{
    public class UsuarioDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
