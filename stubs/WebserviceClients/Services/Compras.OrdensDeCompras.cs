// Part of the stand-in for the ERP server: client of the purchase-order follow-up, answered in process by Servidor.ComprasAPI.
using System;
using DataTransfer.DTO;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Compras
    {
        public static ItensDeOrdensDeCompraDTO ListaItensDeOrdemDeCompra(string sessionId, bool usaDataInicial, DateTime dataInicial, bool usaDataFinal, DateTime dataFinal, bool comSaldoAReceber, bool totalmenteRecebidas) => Banco.Chama<ItensDeOrdensDeCompraDTO>(() => ComprasAPI.ListaItensDeOrdemDeCompra(usaDataInicial, dataInicial, usaDataFinal, dataFinal, comSaldoAReceber, totalmenteRecebidas));
    }
}
