/*
 * Records one value of a currency, identified by its id, on a given date.
 */
using System;

namespace DataTransfer.DTO
{
    public class ValorDeMoedaDTO
    {
        public DateTime Data { get; set; }
        public int IdMoeda { get; set; }
        public decimal Valor { get; set; }
    }
}
