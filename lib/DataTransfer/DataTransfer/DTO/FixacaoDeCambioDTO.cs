/*
 * Declares FixacaoDeCambioDTO as a public class with no members.
 */
namespace DataTransfer.DTO
{
    public class FixacaoDeCambioDTO
    {
    }
}
