// Part of the stand-in for the ERP server: client of the outgoing invoices, answered in process by Servidor.VendasAPI.
using DataTransfer.DTO;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Vendas
    {
        public static NotasFiscaisDeSaidaDTO ListaNotasFiscaisDaInscricaoClienteEPeriodo(string sessionId, int idInscricaoEstadual, int idCliente, PeriodoDTO periodo) => Banco.Chama<NotasFiscaisDeSaidaDTO>(() => VendasAPI.ListaNotasFiscaisDaInscricaoClienteEPeriodo(idInscricaoEstadual, idCliente, periodo.DataInicial, periodo.DataFinal));

        public static PesoTransportadoDTO ConsultaPesoTransportadoDeNotaFiscalDeSaida(string sessionId, int idNotaFiscalDeSaida) => Banco.Chama<PesoTransportadoDTO>(() => VendasAPI.ConsultaPesoTransportadoDeNotaFiscalDeSaida(idNotaFiscalDeSaida));
    }
}
