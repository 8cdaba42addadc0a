/*
 * Declares an empty class with no members, so it carries no data.
 */
namespace DataTransfer.DTO
{
    public class ModeloDeEmailDTO
    {
    }
}
