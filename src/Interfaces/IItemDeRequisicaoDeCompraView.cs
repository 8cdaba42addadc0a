/*
 * Extends IView with two selection members whose signatures match the same-named members of
 * IItemDeOrdemDeCompraView, although neither interface inherits from the other.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using GRBase.generico;


namespace ValnoVia.Interfaces
{
	public interface IItemDeRequisicaoDeCompraView : IView
  {
    ItemDeEstoqueDTO SelecionaItemDeEstoque(List<GrupoDeEstoqueDTO> grupos, List<ItemDeEstoqueDTO> itens);
    ItemDeImobilizadoDTO SelecionaItemDoImobilizado(List<ItemDeImobilizadoDTO> itensDoImobilizado);
  }
}
