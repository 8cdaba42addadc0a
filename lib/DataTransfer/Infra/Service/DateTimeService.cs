/*
 * Advances a date by one period, chosen by a frequency name in Portuguese.
 */
using System;

namespace Infra.Service
{
    public class DateTimeService
    {
        public DateTime Incrementa(DateTime data, string frequencia)
        {
            // The match is exact and case-sensitive, accents included; any other text throws
            // ArgumentException.
            switch (frequencia)
            {
                case "Diária": return data.AddDays(1);
                case "Semanal": return data.AddDays(7);
                case "Quinzenal": return data.AddDays(15);
                // AddMonths clamps to the end of the month, so the 31st plus Mensal gives the 30th
                // when the next month has 30 days.
                case "Mensal": return data.AddMonths(1);
                case "Bimestral": return data.AddMonths(2);
                case "Trimestral": return data.AddMonths(3);
                case "Semestral": return data.AddMonths(6);
                case "Anual": return data.AddYears(1);
                default: throw new ArgumentException($"Frequência não reconhecida: {frequencia}");
            }
        }
    }
}
