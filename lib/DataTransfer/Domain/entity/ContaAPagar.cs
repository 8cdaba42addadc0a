/*
 * A payable: id, principal, due date, amount paid, issue date, document number and notes; nothing
 * here ties ValorPago to ValorPrincipal.
 */
using System;

namespace Domain.entity
{
    public class ContaAPagar
    {
        public int Id { get; set; }
        public decimal ValorPrincipal { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal ValorPago { get; set; }
        public DateTime DataEmissao { get; set; }
        public string NumeroDocumento { get; set; }
        public string Observacoes { get; set; }
    }
}
