// Part of the stand-in for the ERP server: client of the herd movements and their links to purchase invoices, answered in process by Servidor.PecuariaAPI.
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class PecuariaService
    {
        /// <summary>
        /// As in the other stub clients, sessionId is ignored and Servidor.PecuariaAPI is called in
        /// process instead of through a server.
        /// </summary>
        public static List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosDeRebanhoVinculadosANotaDeFornecedor(string sessionId, int idNota) => Banco.Chama<List<MovimentosDeRebanhoDTO.Movimento>>(() => PecuariaAPI.ListaMovimentosDeRebanhoVinculadosANotaDeFornecedor(idNota));

        public static List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosDeRebanhoPorNaturezaEPeriodo(string sessionId, string natureza, DateTime de, DateTime ate) => Banco.Chama<List<MovimentosDeRebanhoDTO.Movimento>>(() => PecuariaAPI.ListaMovimentosDeRebanhoPorNaturezaEPeriodo(natureza, de, ate));

        public static void VinculaMovimentoDeRebanhoANotaDeFornecedor(string sessionId, int idMovimento, int idNota) => Banco.Chama<object>(() => { PecuariaAPI.VinculaMovimentoDeRebanhoANotaDeFornecedor(idMovimento, idNota); return null; });

        public static void DesvinculaMovimentoDeRebanhoDeNotaDeFornecedor(string sessionId, int idMovimento) => Banco.Chama<object>(() => { PecuariaAPI.DesvinculaMovimentoDeRebanhoDeNotaDeFornecedor(idMovimento); return null; });
    }
}
