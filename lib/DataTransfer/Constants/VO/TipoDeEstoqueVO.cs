/*
 * Holds one stock type name, Combustivel, as a string constant.
 */
namespace Constants.VO
{
    public static class TipoDeEstoqueVO
    {
        public const string Combustivel = "Combustível";
    }
}
