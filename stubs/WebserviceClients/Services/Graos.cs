// Part of the stand-in for the ERP server: client of the product gradings, answered in process by Servidor.GraosAPI.
using DataTransfer.DTO;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Graos
    {
        public static ClassificacoesDeProdutosDTO ListaClassificacoesDeProdutosSemVinculo(string sessionId, int idCultura) => Banco.Chama<ClassificacoesDeProdutosDTO>(() => GraosAPI.ListaClassificacoesDeProdutosSemVinculo(idCultura));

        public static ClassificacaoDeProdutoDTO ConsultaClassificacaoDeProduto(string sessionId, int idClassificacao) => Banco.Chama<ClassificacaoDeProdutoDTO>(() => GraosAPI.ConsultaClassificacaoDeProduto(idClassificacao));
    }
}
