/*
 * String helpers for digit extraction, CNPJ or CPF masks, padding, slicing, parsing numbers and
 * dates, and joining lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Infra.TypeExtension
{
    public static class MyString
    {
        /// <summary>
        /// Tried in this order by FormatAndParseNull; the first format that matches the whole text
        /// wins.
        /// </summary>
        private static readonly string[] FormatosDeData = { "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yy", "d/M/yy", "ddMMyyyy", "ddMMyy" };

        /// <summary>
        /// Blank input gives 0. Parsing uses invariant rules, so 1,234.50 gives 1234.50, a comma is
        /// read as a thousands separator, and any other text throws.
        /// </summary>
        public static decimal ConvertToDecimal(string valor)
        {
            if (string.IsNullOrWhiteSpace(valor)) return 0m;
            return decimal.Parse(valor.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        public static string OnlyNumbers(this string valor)
        {
            // Keeps digits only, so a minus sign or decimal point is dropped as well.
            return valor == null ? null : new string(valor.Where(char.IsDigit).ToArray());
        }

        public static string RemoveNonNumericChars(this string valor)
        {
            return OnlyNumbers(valor);
        }

        public static string DesformataCnpjCpf(this string cnpjCpf)
        {
            return OnlyNumbers(cnpjCpf);
        }

        /// <summary>
        /// Masks only 11 or 14 digits; any other count returns the input unchanged, punctuation
        /// included.
        /// </summary>
        public static string FormataCnpjCpf(this string cnpjCpf)
        {
            if (cnpjCpf == null) return null;
            var digitos = OnlyNumbers(cnpjCpf);
            if (digitos.Length == 11) return Format(digitos, "###.###.###-##");
            if (digitos.Length == 14) return Format(digitos, "##.###.###/####-##");
            return cnpjCpf;
        }

        /// <summary>
        /// Walks the mask and replaces each # with the next character of valor. It stops as soon as
        /// valor runs out, so 12345 with ##.###-# gives 12.345 and any extra characters are
        /// dropped.
        /// </summary>
        public static string Format(this string valor, string mascara)
        {
            if (string.IsNullOrEmpty(valor)) return string.Empty;
            var sb = new StringBuilder();
            var i = 0;
            foreach (var c in mascara)
            {
                if (i >= valor.Length) break;
                sb.Append(c == '#' ? valor[i++] : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Pads on the right by repeating preenchimento, then cuts to the target length, so x
        /// padded to 4 with ab gives xaba. Longer input is never truncated.
        /// </summary>
        public static string Complete(this string valor, int tamanho, string preenchimento)
        {
            var resultado = valor ?? string.Empty;
            if (string.IsNullOrEmpty(preenchimento) || resultado.Length >= tamanho) return resultado;
            var sb = new StringBuilder(resultado);
            while (sb.Length < tamanho)
                sb.Append(preenchimento);
            return sb.ToString(0, tamanho);
        }

        /// <summary>
        /// An n at or above the length returns the whole string.
        /// </summary>
        public static string Left(this string valor, int n)
        {
            if (valor == null) return null;
            return valor.Length <= n ? valor : valor.Substring(0, n);
        }

        public static string Right(this string valor, int n)
        {
            if (valor == null) return null;
            return valor.Length <= n ? valor : valor.Substring(valor.Length - n);
        }

        public static string Truncate(this string valor, int tamanhoMaximo)
        {
            return Left(valor, tamanhoMaximo);
        }

        /// <summary>
        /// Parses only the digits, so R$ 1.234 gives 1234 and -5 gives 5. More digits than an int
        /// holds throws OverflowException.
        /// </summary>
        public static int ToInt(this string valor)
        {
            var digitos = OnlyNumbers(valor);
            return string.IsNullOrEmpty(digitos) ? 0 : int.Parse(digitos, CultureInfo.InvariantCulture);
        }

        public static long ToLong(this string valor)
        {
            var digitos = OnlyNumbers(valor);
            return string.IsNullOrEmpty(digitos) ? 0L : long.Parse(digitos, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns DateTime.MinValue instead of null for blank or unparsable text.
        /// </summary>
        public static DateTime FormatAndParse(this string texto)
        {
            return FormatAndParseNull(texto) ?? DateTime.MinValue;
        }

        public static DateTime? FormatAndParseNull(this string texto)
        {
            if (string.IsNullOrWhiteSpace(texto)) return null;
            if (DateTime.TryParseExact(texto.Trim(), FormatosDeData, CultureInfo.InvariantCulture, DateTimeStyles.None, out var data)) return data;
            return null;
        }

        public static MemoryStream ToMemoryStream(this string texto)
        {
            // Writes UTF-8 without a byte order mark and treats null as an empty string.
            return new MemoryStream(new UTF8Encoding(false).GetBytes(texto ?? string.Empty));
        }

        public static string ToSeparatedString<T>(this IEnumerable<T> itens, string separador = ", ")
        {
            return string.Join(separador, itens);
        }

        public static string FromList<T>(this IEnumerable<T> itens, string separador)
        {
            return string.Join(separador, itens);
        }
    }
}
