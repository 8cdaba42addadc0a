/*
 * Extends IView with twelve members centred on NotaFiscalDeCompraDTO. Edit calls take a DTO and
 * usually a modoConsulta flag, and return a bool. Selection calls take ids, names or candidate
 * lists and return items, orders, proxies or id lists.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using GRBase.generico;


namespace ValnoVia.Interfaces
{
	public interface INotaFiscalDeCompraView : IView
  {
    bool EditaItem(NotaFiscalDeCompraDTO nota, NotaFiscalDeCompraDTO.ItemDTO item, bool modoConsulta);
    bool EditaConhecimentoDeTransporte(ConhecimentoDeTransporteDTO conhecimento, bool modoConsulta);
    /// <summary>
    /// Also takes the decimal provavelValorDaBaseDeCalculo, which is the only decimal input in this
    /// interface.
    /// </summary>
    bool EditaRetencoesDeImpostos(NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO retencoes, decimal provavelValorDaBaseDeCalculo, bool modoConsulta);
    List<OrdemDeCompraComSaldoAReceberDTO.Item> SelecionaItensDeOrdensDeCompra(int idFornecedor, string nomeDoFornecedor, int? idEmpresa);
    /// <summary>
    /// Has the same signature as
    /// IConhecimentoDeTransporteView.SelecionaItemDeOrdemDeCompraParaVinculacao.
    /// </summary>
    ItensDeOrdensDeCompraAVincularDTO.Item SelecionaItemDeOrdemDeCompraParaVinculacao(int idFornecedor, int? idItemDeEstoque, int? idEmpresa);
    OrdemDeCompraFrotasDTO SelecionaOrdemDeCompraFrotas(string nomeDoFornecedor);
    OrdemDeCompraFrotasDTO SelecionaOrdemDeCompraComPrejuizoFrotas(string nomeDoFornecedor);
    /// <summary>
    /// Takes idEmpresa next to the candidate NotaDeDebitoProxy list.
    /// </summary>
    NotaDeDebitoProxy SelecionaNotaDeDebito(List<NotaDeDebitoProxy> notasDeDebito, int idEmpresa); 
    bool VinculaItemDoImobilizado(VinculoDeItemDoImobilizadoDTO vinculo);
    /// <summary>
    /// Takes idsSelecionados with the notas and returns a List&lt;int&gt;.
    /// SelecionaNotasFiscaisDeEntrada below has the same input shape but returns Nota objects.
    /// </summary>
    List<int> SelecionaNotasFiscaisDeSaida(NotasFiscaisDeSaidaDTO notas, List<int> idsSelecionados);
    List<NotasFiscaisDeEntradaDTO.Nota> SelecionaNotasFiscaisDeEntrada(
      NotasFiscaisDeEntradaDTO notas,
      List<int> idsSelecionados);
    bool EditaJustificativa(JustificativaDTO justificativa);
  }
}
