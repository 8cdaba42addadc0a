// Part of the stand-in for the ERP server: client of the purchase invoices, their integrations and payables, answered in process by Servidor.ComprasAPI.
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.entity;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Compras
    {
        /// <summary>
        /// In this stub sessionId is ignored and no request leaves the process: each method here
        /// calls Servidor.ComprasAPI directly through Banco.Chama.
        /// </summary>
        public static NotaFiscalDeCompraDTO ConsultaNotaFiscalDeCompra(string sessionId, int idNota) => Banco.Chama<NotaFiscalDeCompraDTO>(() => ComprasAPI.ConsultaNotaFiscalDeCompra(idNota));

        public static List<NotaFiscalDeCompraDTO> ListaNotasFiscaisDeCompraIdentificadas(string sessionId, int[] ids) => Banco.Chama<List<NotaFiscalDeCompraDTO>>(() => ComprasAPI.ListaNotasFiscaisDeCompraIdentificadas(ids));

        public static NotaFiscalDeCompraDTO ConsultaNotaFiscalDeCompraPelaChaveOuNumero(string sessionId, string chaveDeAcesso, int idFornecedor, int numeroNotaFiscal, string serieNotaFiscal) => Banco.Chama<NotaFiscalDeCompraDTO>(() => ComprasAPI.ConsultaNotaFiscalDeCompraPelaChaveOuNumero(chaveDeAcesso, idFornecedor, numeroNotaFiscal, serieNotaFiscal));

        public static void ExcluiNotaFiscalDeCompra(string sessionId, NotaFiscalDeCompraDTO nota, bool canceladaPeloFornecedor) => Banco.Chama<object>(() => { ComprasAPI.ExcluiNotaFiscalDeCompra(Banco.Copia<NotaFiscalDeCompraDTO>(nota), canceladaPeloFornecedor); return null; });

        public static NotasFiscaisDeEntradaDTO ListaNotasFiscaisDeEntrada(string sessionId, FiltroDeNotasFiscaisDeEntradaDTO filtro) => Banco.Chama<NotasFiscaisDeEntradaDTO>(() => ComprasAPI.ListaNotasFiscaisDeEntrada(Banco.Copia<FiltroDeNotasFiscaisDeEntradaDTO>(filtro)));

        public static void DispensaLancamentoDeNotasFiscaisDeCompraEmContasAPagar(string sessionId, int[] idsDasNotas) => Banco.Chama<object>(() => { ComprasAPI.DispensaLancamentoDeNotasFiscaisDeCompraEmContasAPagar(idsDasNotas); return null; });

        // For the payables screens (FVinculaNFsComContaAPagar): links invoices to an existing payable.
        public static void VinculaNotasFiscaisDeCompraAContaAPagar(string sessionId, int idContaAPagar, int[] idsDasNotas) => Banco.Chama<object>(() => { ComprasAPI.VinculaNotasFiscaisDeCompraAContaAPagar(idContaAPagar, idsDasNotas); return null; });

        public static ConhecimentoDeTransporteDTO ConsultaConhecimentoDeTransporteDaOrigem(string sessionId, string origem, int idOrigem) => Banco.Chama<ConhecimentoDeTransporteDTO>(() => ComprasAPI.ConsultaConhecimentoDeTransporteDaOrigem(origem, idOrigem));

        /// <summary>
        /// Like the other methods here, the launch runs in process: ComprasAPI gets the notes and
        /// the entry through Banco.Copia rather than from a server request.
        /// </summary>
        public static List<NotaFiscalDeCompraDTO> LancaNotasFiscaisDeComprasEmContasAPagar(string sessionId, NotaFiscalDeCompraDTO[] notas, LancamentoDeContasAPagarDTO lancamento) => Banco.Chama<List<NotaFiscalDeCompraDTO>>(() => ComprasAPI.LancaNotasFiscaisDeComprasEmContasAPagar(Banco.Copia<List<NotaFiscalDeCompraDTO>>(notas), Banco.Copia<LancamentoDeContasAPagarDTO>(lancamento)));

        public static List<IntegracaoDeNotaFiscalDeFornecedorDTO> ListaIntegracoesDeNotaFiscalDeFornecedor(string sessionId, int idNotaFiscal) => Banco.Chama<List<IntegracaoDeNotaFiscalDeFornecedorDTO>>(() => ComprasAPI.ListaIntegracoesDeNotaFiscalDeFornecedor(idNotaFiscal));

        public static void SalvaIntegracaoDeNotaFiscalDeFornecedor(string sessionId, IntegracaoDeNotaFiscalDeFornecedor integracao) => Banco.Chama<object>(() => { ComprasAPI.SalvaIntegracaoDeNotaFiscalDeFornecedor(Banco.Copia<IntegracaoDeNotaFiscalDeFornecedor>(integracao)); return null; });

        public static List<ItemDeNotaFiscalDeFornecedorProxy> ListaItensDeNotasFiscaisDeFornecedores(string sessionId, DateTime dataInicial, DateTime dataFinal) => Banco.Chama<List<ItemDeNotaFiscalDeFornecedorProxy>>(() => ComprasAPI.ListaItensDeNotasFiscaisDeFornecedores(dataInicial, dataFinal));

        public static List<NotaFiscalDeFornecedorProxy> ListaNotasFiscaisDeFornecedorSemelhantes(string sessionId, int idFornecedor, int numeroNotaFiscal) => Banco.Chama<List<NotaFiscalDeFornecedorProxy>>(() => ComprasAPI.ListaNotasFiscaisDeFornecedorSemelhantes(idFornecedor, numeroNotaFiscal));
    }
}
