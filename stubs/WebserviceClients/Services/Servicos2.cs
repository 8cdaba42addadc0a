// Part of the stand-in for the ERP server: client of the debit notes to invoice, answered in process by Servidor.ServicosAPI.
using System.Collections.Generic;
using DataTransfer.Proxy;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Servicos2
    {
        public static List<NotaDeDebitoProxy> ListaNotasDeDebitoAFaturar(string sessionId, int idEmpresa) => Banco.Chama<List<NotaDeDebitoProxy>>(() => ServicosAPI.ListaNotasDeDebitoAFaturar(idEmpresa));
    }
}
