// Part of the stand-in for the ERP server: client of the documents, folders and system parameters, answered in process by Servidor.AdministracaoAPI.
using System.Collections.Generic;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Administracao
    {
        public static IdentificadorDTO SalvaParametroDeSistema(string sessionId, ParametroDeSistemaDTO parametro) => Banco.Chama<IdentificadorDTO>(() => AdministracaoAPI.SalvaParametroDeSistema(Banco.Copia<ParametroDeSistema>(parametro)));

        public static ArquivoDTO ConsultaArquivo(string sessionId, int idArquivo) => Banco.Chama<ArquivoDTO>(() => AdministracaoAPI.ConsultaArquivo(idArquivo));

        public static List<PastaProxy> ListaPastas(string sessionId) => Banco.Chama<List<PastaProxy>>(() => AdministracaoAPI.ListaPastas());

        public static IdentificadorDTO SalvaArquivo(string sessionId, ArquivoDTO arquivo) => Banco.Chama<IdentificadorDTO>(() => AdministracaoAPI.SalvaArquivo(Banco.Copia<Arquivo>(arquivo)));
    }
}
