/*
 * Extends IView with one call that takes idFornecedor plus nullable idItemDeEstoque and idEmpresa,
 * and returns an ItensDeOrdensDeCompraAVincularDTO.Item.
 */
using DataTransfer.DTO;
using GRBase.generico;

namespace ValnoVia.Interfaces
{
	public interface IConhecimentoDeTransporteView : IView
  {
    ItensDeOrdensDeCompraAVincularDTO.Item SelecionaItemDeOrdemDeCompraParaVinculacao(int idFornecedor, int? idItemDeEstoque, int? idEmpresa);
  }
}
