/*
 * Declares an empty class, so its instances carry no data at all.
 */
namespace DataTransfer.DTO
{
    public class PreferenciasOrdensDeCompraDTO
    {
    }
}
