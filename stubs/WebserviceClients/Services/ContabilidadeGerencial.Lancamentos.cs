// Part of the stand-in for the ERP server: client of the accounting entries, answered in process by Servidor.ContabilidadeGerencialAPI.
using DataTransfer.DTO;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class ContabilidadeGerencial
    {
        public static LancamentoContabilDTO ConsultaLancamentoContabilPorOrigem(string sessionId, string origem, int idOrigem) => Banco.Chama<LancamentoContabilDTO>(() => ContabilidadeGerencialAPI.ConsultaLancamentoContabilPorOrigem(origem, idOrigem));
    }
}
