/*
 * Unlike most view interfaces here, this one does not extend IView. Its eight members mix
 * selection calls, bool-returning edit calls and two void calls.
 */
using System.Collections.Generic;
using DataTransfer.DTO;

namespace ValnoVia.Interfaces
{
  public interface IMapaDeCotacoesView
  {
    /// <summary>
    /// Returns int?, so the result can carry no value.
    /// </summary>
    int? SelecionaMapa();
    void AtribuiVisibilidadeDasColunas();
    List<ItemDeEstoqueDTO> SelecionaItensDeEstoque(List<ItemDeEstoqueDTO> itens);
    /// <summary>
    /// Receives the current idsSelecionados along with the candidate fornecedores and returns a
    /// List&lt;int&gt;.
    /// </summary>
    List<int> SelecionaFornecedores(List<ClienteFornecedorDTO> fornecedores, List<int> idsSelecionados);
    void AtivaMapa(int indice);
    RequisicoesDeComprasProxyDTO.RequisicaoDTO SelecionaRequisicaoDeCompra(RequisicoesDeComprasProxyDTO requisicoes);
    bool EditaOrdemDeCompra(OrdemDeCompraDTO ordem, bool isModoConsulta);
    bool EditaDetalhamentoDeCotacao(DetalhamentoDeCotacaoDTO detalhamento, bool isModoConsulta);
  }
}
