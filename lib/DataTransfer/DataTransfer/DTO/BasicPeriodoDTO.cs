/*
 * Date range filter whose flags tell whether each bound was given, whether it fits the SQL Server
 * datetime range, and whether the bounds are inverted.
 */
using System;
using System.Data.SqlTypes;

namespace DataTransfer.DTO
{
    public class BasicPeriodoDTO
    {
        /// <summary>
        /// Leaves both Considerar flags false; only the two-date constructor sets them to true.
        /// </summary>
        public BasicPeriodoDTO() { }
        public BasicPeriodoDTO(DateTime dataInicial, DateTime dataFinal)
        {
            DataInicial = dataInicial;
            DataFinal = dataFinal;
            ConsiderarDataInicial = true;
            ConsiderarDataFinal = true;
        }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public bool ConsiderarDataInicial { get; set; }
        public bool ConsiderarDataFinal { get; set; }
        /// <summary>
        /// DateTime.MinValue, which is the default, counts as not informed.
        /// </summary>
        public bool IsDataInicialInformada => DataInicial != DateTime.MinValue;
        public bool IsDataFinalInformada => DataFinal != DateTime.MinValue;
        public bool IsDataInicialValida => DataInicial >= SqlDateTime.MinValue.Value && DataInicial <= SqlDateTime.MaxValue.Value;
        public bool IsDataFinalValida => DataFinal >= SqlDateTime.MinValue.Value && DataFinal <= SqlDateTime.MaxValue.Value;
        /// <summary>
        /// False unless both dates are informed. A start on the 10th and an end on the 5th of the
        /// same month gives true.
        /// </summary>
        public bool IsDataInicialPosteriorADataFinal => IsDataInicialInformada && IsDataFinalInformada && DataInicial > DataFinal;
    }
}
