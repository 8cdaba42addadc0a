/*
 * Carries only an integer Id, with no other data.
 */
namespace DataTransfer.DTO
{
    public class BalancaDTO
    {
        public int Id { get; set; }
    }
}
