/*
 * Approval state of a purchase without an order, with requester, evaluator and dates. The three
 * flags are independent, so nothing here keeps exactly one of them true.
 */
using System;

namespace DataTransfer.DTO
{
    public class AprovacaoDeCompraSemOrdemDTO
    {
        public bool IsAprovada { get; set; }
        public bool IsIndeferida { get; set; }
        public bool IsPendente { get; set; }
        public string NomeDoUsuarioAvaliador { get; set; }
        public string NomeDoUsuarioSolicitante { get; set; }
        public DateTime DataDaAvaliacao { get; set; }
        public DateTime DataDaSolicitacao { get; set; }
    }
}
