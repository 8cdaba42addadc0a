/*
 * Date helpers for parsing and comparing.
 */
using System;
using System.Globalization;

namespace Infra.TypeExtension
{
    public static class MyDate
    {
        public static DateTime? ParseNull(string texto)
        {
            // Accepts only the exact form dd/MM/yyyy after trimming; null or any other form gives
            // null instead of throwing.
            if (DateTime.TryParseExact(texto?.Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var data)) return data;
            return null;
        }

        public static int DiferencaEmDias(this DateTime inicio, DateTime fim)
        {
            // Ignores the time of day and is negative when fim is earlier than inicio.
            return (fim.Date - inicio.Date).Days;
        }

        public static bool IsSabadoOuDomingo(this DateTime data)
        {
            return data.DayOfWeek == DayOfWeek.Saturday || data.DayOfWeek == DayOfWeek.Sunday;
        }

        public static DateTime ToUtc(this DateTime data)
        {
            // Relabels the Kind only and does not shift the clock time.
            return DateTime.SpecifyKind(data, DateTimeKind.Utc);
        }
    }
}
