/*
 * Formats a decimal with pt-BR, so 1234.5 with N2 gives 1.234,50.
 */
using System.Globalization;

namespace Infra.TypeExtension
{
    public static class MyDecimal
    {
        public static string Formatted(this decimal valor, string formato)
        {
            return valor.ToString(formato, CultureInfo.GetCultureInfo("pt-BR"));
        }
    }
}
