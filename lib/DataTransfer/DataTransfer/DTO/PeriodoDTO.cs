/*
 * Holds a date range that defaults to today at both ends, shows it as day/month/year text, and
 * copies itself.
 */
using System;

namespace DataTransfer.DTO
{
    public class PeriodoDTO
    {
        public PeriodoDTO()
        {
            DataInicial = DateTime.Today;
            DataFinal = DateTime.Today;
        }
        public PeriodoDTO(DateTime dataInicial, DateTime dataFinal)
        {
            DataInicial = dataInicial;
            DataFinal = dataFinal;
        }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        /// <summary>
        /// Both ends are shown as given; nothing here checks that DataInicial is not after
        /// DataFinal.
        /// </summary>
        public string Descricao => DataInicial.ToString("dd/MM/yyyy") + " a " + DataFinal.ToString("dd/MM/yyyy");
        /// <summary>
        /// DateTime is a value type, so changing the clone's dates never touches the original.
        /// </summary>
        public PeriodoDTO Clone()
        {
            return new PeriodoDTO(DataInicial, DataFinal);
        }
    }
}
