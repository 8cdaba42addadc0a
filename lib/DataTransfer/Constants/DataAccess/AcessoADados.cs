/*
 * Declares an empty static class that has no members.
 */
namespace Constants.DataAccess
{
    public static class AcessoADados
    {
    }
}
