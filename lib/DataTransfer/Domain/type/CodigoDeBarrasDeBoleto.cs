/*
 * Parses a Brazilian bank slip given either as the 44-digit bar code or as the 47-digit typed
 * line, verifies its check digits, and exposes the amount and the due date. The typed line is
 * first rearranged into bar-code order, so both forms share the final mod-11 check and the field
 * extraction. Any failure throws ArgumentException from the constructor.
 */
using System;
using System.Linq;

namespace Domain.type
{
    public class CodigoDeBarrasDeBoleto
    {
        private static readonly DateTime DataBase = new DateTime(1997, 10, 7);
        private static readonly DateTime DataBaseDoNovoCiclo = new DateTime(2025, 2, 22);

        public CodigoDeBarrasDeBoleto(string codigoDeBarras)
        {
            // Non-digits such as dots and spaces are dropped, and null counts as empty, so it
            // fails the length check.
            var digitos = new string((codigoDeBarras ?? string.Empty).Where(char.IsDigit).ToArray());
            string codigo;
            if (digitos.Length == 44)
                codigo = digitos;
            else if (digitos.Length == 47)
            {
                // Each of the three typed-line fields carries its own mod-10 digit: positions 0 to
                // 8 are checked against 9, 10 to 19 against 20, and 21 to 30 against 31.
                if (modulo10(digitos.Substring(0, 9)) != digitos[9] - '0' || modulo10(digitos.Substring(10, 10)) != digitos[20] - '0' || modulo10(digitos.Substring(21, 10)) != digitos[31] - '0')
                    throw new ArgumentException("Linha digitável inválida: dígito verificador não confere!");
                // Rebuilds bar-code order from the typed line: its first 4 digits, the general
                // digit at typed position 32, the 14 digits from 33, then the three field bodies
                // without their check digits.
                codigo = digitos.Substring(0, 4) + digitos[32] + digitos.Substring(33, 14) + digitos.Substring(4, 5) + digitos.Substring(10, 10) + digitos.Substring(21, 10);
            }
            else
                throw new ArgumentException("Código de barras inválido: informe 44 dígitos (código de barras) ou 47 dígitos (linha digitável)!");
            // The general check digit at position 4 is verified over the other 43 digits.
            if (modulo11(codigo.Substring(0, 4) + codigo.Substring(5)) != codigo[4] - '0')
                throw new ArgumentException("Código de barras inválido: dígito verificador não confere!");
            // Ten digits in cents, so 0000012345 gives 123.45.
            Valor = decimal.Parse(codigo.Substring(9, 10)) / 100m;
            // The four-digit due factor sits at positions 5 to 8.
            DataDeVencimento = vencimento(int.Parse(codigo.Substring(5, 4)));
        }

        public decimal Valor { get; }
        public DateTime DataDeVencimento { get; }

        /// <summary>
        /// Factor 0 means no due date and returns MinValue, and factors below 1000 count days from
        /// DataBase. From 1000 upward, a factor could belong to the count from DataBase or to the
        /// restarted count from DataBaseDoNovoCiclo, where 1000 is that date itself. Whichever
        /// candidate lies closer to today wins; for factor 1000 the candidates are DataBase plus
        /// 1000 days and DataBaseDoNovoCiclo.
        /// </summary>
        private static DateTime vencimento(int fator)
        {
            if (fator == 0) return DateTime.MinValue;
            var cicloAntigo = DataBase.AddDays(fator);
            if (fator < 1000) return cicloAntigo;
            var cicloNovo = DataBaseDoNovoCiclo.AddDays(fator - 1000);
            return Math.Abs((cicloNovo - DateTime.Today).TotalDays) < Math.Abs((cicloAntigo - DateTime.Today).TotalDays) ? cicloNovo : cicloAntigo;
        }

        /// <summary>
        /// Applies weights 2, 1, 2 and so on from the right, and adds the digits of two-digit
        /// products. For "123": 3*2=6, 2*1=2 and 1*2=2 sum to 10, so the digit is 0.
        /// </summary>
        private static int modulo10(string numero)
        {
            var soma = 0;
            var peso = 2;
            for (var i = numero.Length - 1; i >= 0; i--)
            {
                var produto = (numero[i] - '0') * peso;
                soma += produto / 10 + produto % 10;
                peso = peso == 2 ? 1 : 2;
            }
            return (10 - soma % 10) % 10;
        }

        /// <summary>
        /// Applies weights 2 to 9 from the right, repeating. For "19": 9*2+1*3=21, 21%11=10, so the
        /// digit is 1, and the results 10 and 11 also map to 1.
        /// </summary>
        private static int modulo11(string numero)
        {
            var soma = 0;
            var peso = 2;
            for (var i = numero.Length - 1; i >= 0; i--)
            {
                soma += (numero[i] - '0') * peso;
                peso = peso == 9 ? 2 : peso + 1;
            }
            var digito = 11 - soma % 11;
            return digito == 0 || digito == 10 || digito == 11 ? 1 : digito;
        }
    }
}
