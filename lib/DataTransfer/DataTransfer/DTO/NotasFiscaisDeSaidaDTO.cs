/*
 * Carries a list of outgoing invoices with their number, series, issue date and liquid value.
 * Denormaliza makes sure the list exists and drops null entries from it.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class NotasFiscaisDeSaidaDTO
    {
        public List<NotasFiscaisDeSaidaDTO.Nota> Notas { get; set; }
        public void Denormaliza()
        {
            if (Notas == null) Notas = new List<Nota>();
            // After this line, callers can read every entry without checking it for null.
            Notas.RemoveAll(n => n == null);
        }
        public class Nota
        {
            public int Id { get; set; }
            public int NumeroNotaFiscal { get; set; }
            public string SerieNotaFiscal { get; set; }
            public DateTime DataDeEmissao { get; set; }
            public decimal ValorLiquido { get; set; }
        }
    }
}
