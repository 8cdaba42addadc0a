// Part of the stand-in for the ERP server: client of the payables, forecasts and payment terms, answered in process by Servidor.FinanceiroAPI.
using System.Collections.Generic;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Financeiro
    {
        public static Domain.entity.ContaAPagar ConsultaContaAPagar(string sessionId, int idContaAPagar) => Banco.Chama<Domain.entity.ContaAPagar>(() => FinanceiroAPI.ConsultaContaAPagar(idContaAPagar));

        // For the payables screens (FEditaContaAPagar, FVinculaNFsComContaAPagar): the open payables of a supplier and company, and the payable's save.
        public static List<Domain.entity.ContaAPagar> ListaContasAPagarEmAbertoDoFornecedor(string sessionId, int idFornecedor, int idEmpresa) => Banco.Chama<List<Domain.entity.ContaAPagar>>(() => FinanceiroAPI.ListaContasAPagarEmAbertoDoFornecedor(idFornecedor, idEmpresa));

        public static int SalvaContaAPagar(string sessionId, Domain.entity.ContaAPagar conta) => Banco.Chama<int>(() => FinanceiroAPI.SalvaContaAPagar(Newtonsoft.Json.Linq.JObject.FromObject(conta)));

        public static List<PrevisaoDeContaAPagarProxy> ListaPrevisoesDeFornecedor(string sessionId, int idFornecedor) => Banco.Chama<List<PrevisaoDeContaAPagarProxy>>(() => FinanceiroAPI.ListaPrevisoesDeFornecedor(idFornecedor));

        public static FaixaDePrazoDePagamentoDTO CalculaPrazoDePagamento(string sessionId, decimal valorTotal, int[] idsDasNotas) => Banco.Chama<FaixaDePrazoDePagamentoDTO>(() => FinanceiroAPI.CalculaPrazoDePagamento(valorTotal));
    }
}
