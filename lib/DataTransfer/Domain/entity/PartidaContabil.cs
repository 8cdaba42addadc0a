/*
 * Declares an empty class, so its instances carry no data at all.
 */
namespace Domain.entity
{
    public class PartidaContabil
    {
    }
}
