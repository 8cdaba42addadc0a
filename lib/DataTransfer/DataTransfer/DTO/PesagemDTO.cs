/*
 * Holds one weighing ticket: scale prefix, ticket number, issue date and time, first plate, and
 * net weight as a decimal.
 */
using System;

namespace DataTransfer.DTO
{
    public class PesagemDTO
    {
        public string PrefixoDaBalanca { get; set; }
        public int NumeroDoTicket { get; set; }
        public DateTime DataEHoraDaEmissaoDoTicket { get; set; }
        public string PrimeiraPlaca { get; set; }
        public decimal PesoLiquido { get; set; }
    }
}
