/*
 * Extends IView with five members: four Seleciona calls that each take candidates and return a
 * single DTO, and one EditaOrigens call returning a bool.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using GRBase.generico;


namespace ValnoVia.Interfaces
{
	public interface IItemDeOrdemDeCompraView : IView
  {
    ItemDeEstoqueDTO SelecionaItemDeEstoque(List<GrupoDeEstoqueDTO> grupos, List<ItemDeEstoqueDTO> itens);
    ItemDeImobilizadoDTO SelecionaItemDoImobilizado(List<ItemDeImobilizadoDTO> itensDoImobilizado);
    /// <summary>
    /// Takes nomeDoItem and abreviaturaDaUnidade as strings, alongside the origens list and an
    /// isModoConsulta flag.
    /// </summary>
    bool EditaOrigens(string nomeDoItem, string abreviaturaDaUnidade, List<OrdemDeCompraDTO.OrigemDeItem> origens, bool isModoConsulta);
    OperacaoAgricolaDTO SelecionaOperacaoAgricola(List<OperacaoAgricolaDTO> operacoes);
    CulturaDTO SelecionaCultura(List<CulturaDTO> culturas);
  }
}
