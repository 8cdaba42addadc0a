// Part of the stand-in for the ERP server: client of the rural properties, answered in process by Servidor.ImobilizadoAPI.
using DataTransfer.DTO;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Imobilizado
    {
        public static ImoveisRuraisDTO ListaImoveisHabilitadosParaLancamentos(string sessionId, int idEmpresa) => Banco.Chama<ImoveisRuraisDTO>(() => ImobilizadoAPI.ListaImoveisHabilitadosParaLancamentos(idEmpresa));
    }
}
