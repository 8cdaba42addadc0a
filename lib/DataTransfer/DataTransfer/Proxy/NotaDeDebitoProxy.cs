/*
 * A debit-note row: id, client name, date and amount.
 */
using System;

namespace DataTransfer.Proxy
{
    public class NotaDeDebitoProxy
    {
        public int Id { get; set; }
        public string NomeDoCliente { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
    }
}
