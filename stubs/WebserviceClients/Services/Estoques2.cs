// Part of the stand-in for the ERP server: client of the weighings, answered in process by Servidor.EstoquesAPI.
using DataTransfer.DTO;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Estoques2
    {
        public static PesagemDTO ConsultaPesagem(string sessionId, int idPesagem) => Banco.Chama<PesagemDTO>(() => EstoquesAPI.ConsultaPesagem(idPesagem));

        public static SumariosDePesagensDTO ListaPesagensDeRecepcaoComSaldoAVincular(string sessionId) => Banco.Chama<SumariosDePesagensDTO>(() => EstoquesAPI.ListaPesagensDeRecepcaoComSaldoAVincular());
    }
}
