// Part of the stand-in for the ERP server: client of the notes (anotações) linked to records, answered in process by Servidor.FerramentasAPI.
using System.Collections.Generic;
using DataTransfer.DTO;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Ferramentas
    {
        public static List<AnotacaoDTO> ListaAnotacoesVinculadas(string sessionId, int idVinculo, int idObjeto) => Banco.Chama<List<AnotacaoDTO>>(() => FerramentasAPI.ListaAnotacoesVinculadas(idVinculo, idObjeto));
    }
}
