/*
 * Carries one service measurement between the server and the screens. MedicaoDeServicoView shows
 * it read-only, and IsCancelada wins over the approval code when it names the status.
 */
using System;

namespace DataTransfer.DTO
{
    // A measurement of the services of a service order's item: IdSituacaoDaAprovacao is a SituacaoDeAprovacaoVO code.
    public class MedicaoDeServicoDTO
    {
        public int Id { get; set; }
        public int IdOrdemDeCompra { get; set; }
        public int IdItemDeOrdemDeCompra { get; set; }
        public DateTime DataDeRealizacao { get; set; }
        public string DiscriminacaoDoServico { get; set; }
        public decimal QuantidadeMedida { get; set; }
        public string AbreviaturaDaUnidadeDeMedida { get; set; }
        /// <summary>
        /// Shown with two to four decimals, while ValorTotal is shown with exactly two.
        /// </summary>
        public decimal ValorUnitario { get; set; }
        public decimal ValorTotal { get; set; }
        public int IdSituacaoDaAprovacao { get; set; }
        public bool IsCancelada { get; set; }
        public string Justificativa { get; set; }
    }
}
