/*
 * Extends IView with six members: four Edita calls that each take a DTO, and two Seleciona calls
 * that return a ClassificacoesDeProdutosDTO.Item or a LoteDeEstoqueDTO.
 */
using DataTransfer.DTO;
using GRBase.generico;

namespace ValnoVia.Interfaces
{
	public interface IItemDeNotaFiscalDeCompraView : IView
  {
    bool EditaItemDeImobilizado(ItemDeImobilizadoDTO bem);
    /// <summary>
    /// Unlike the other Edita members here, this one returns an int, not a bool.
    /// </summary>
    int EditaItemDeEstoque(ItemDeEstoqueDTO itemDeEstoque);
    bool EditaClassificacaoDoProduto(ClassificacaoDeProdutoDTO classificacao, bool isModoConsulta);
    ClassificacoesDeProdutosDTO.Item SelecionaClassificacaoDeProduto(ClassificacoesDeProdutosDTO classificacoes);
    LoteDeEstoqueDTO SelecionaLoteDeEstoque(ItemDeEstoqueDTO itemDeEstoque);
    bool EditaLoteDeEstoque(LoteDeEstoqueDTO lote, bool isModoConsulta);
  }
}
