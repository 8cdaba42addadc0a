// Part of the stand-in for the ERP server: client of the service-payment authorizations, answered in process by Servidor.FinanceiroAPI.
using DataTransfer.DTO;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Financeiro
    {
        public static int SalvaAutorizacaoDePagamentoDeServicos(string sessionId, AutorizacaoDePagamentoDeServicosDTO autorizacao) => Banco.Chama<int>(() => FinanceiroAPI.SalvaAutorizacaoDePagamentoDeServicos(autorizacao));

        public static void CancelaAutorizacaoDePagamentoDeServicos(string sessionId, int idAutorizacao) => Banco.Chama<object>(() => { FinanceiroAPI.CancelaAutorizacaoDePagamentoDeServicos(idAutorizacao); return null; });
    }
}
