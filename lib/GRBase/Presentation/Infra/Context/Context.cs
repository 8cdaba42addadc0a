/*
 * Holds the application's display name as one fixed, read-only static value.
 */
namespace Presentation.Infra.Context
{
    public static class Context
    {
        public static string NomeDoAplicativo { get; } = "ValnoVia - Compras";
    }
}
