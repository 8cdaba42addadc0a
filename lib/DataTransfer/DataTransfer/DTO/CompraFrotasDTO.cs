/*
 * Holds one purchase summary: supplier, optional order id and elaboration date, OS and budget
 * numbers, status and client name, plus gross and rebate amounts kept separately for materials and
 * services. FormaDeLancamentoDosRebates is a string here, not the enum ClienteFornecedorDTO uses.
 */
using System;

namespace DataTransfer.DTO
{
    public class CompraFrotasDTO
    {
        public int IdFornecedor { get; set; }
        public int? IdOrdemDeCompra { get; set; }
        public DateTime? DataDeElaboracao { get; set; }
        public string NumeroDaOS { get; set; }
        public string Situacao { get; set; }
        public string NumeroDoOrcamento { get; set; }
        public string NomeDoCliente { get; set; }
        public string FormaDeLancamentoDosRebates { get; set; }
        public decimal ValorBrutoDosMateriais { get; set; }
        public decimal ValorBrutoDosServicos { get; set; }
        public decimal ValorRebateDosMateriais { get; set; }
        public decimal ValorRebateDosServicos { get; set; }
    }
}
