// Part of the stand-in for the ERP server: client of the input-application forms, answered in process by Servidor.ControleAgricolaAPI.
using System.Collections.Generic;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class ControleAgricola
    {
        public static List<string> ListaAutoresDeFichasDeAplicacaoDeInsumos(string sessionId) => Banco.Chama<List<string>>(() => ControleAgricolaAPI.ListaAutoresDeFichasDeAplicacaoDeInsumos());
    }
}
