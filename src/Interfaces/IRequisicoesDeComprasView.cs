/*
 * Extends IView with five bool-returning members: one RequisicaoDeCompraDTO edit, two AnotacaoDTO
 * calls, and two Modelo edits with identical parameter lists.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using GRBase.generico;


namespace ValnoVia.Interfaces
{
	public interface IRequisicoesDeComprasView : IView
  {
    bool EditaRequisicao(RequisicaoDeCompraDTO requisicao, bool isModoConsulta);
    bool IncluiAnotacao(AnotacaoDTO anotacao);
    bool ConsultaAnotacoes(List<AnotacaoDTO> anotacoes);
    bool EditaModeloDeSolicitacaoDeAprovacao(List<ContaDeEmailDTO> contas, ModeloDeEmailDTO modelo, List<Constants.Constants.Variavel> variaveis);
    /// <summary>
    /// Same parameters as EditaModeloDeSolicitacaoDeAprovacao above; only the member name differs.
    /// </summary>
    bool EditaModeloDeSolicitacaoDePreAprovacao(List<ContaDeEmailDTO> contas, ModeloDeEmailDTO modelo, List<Constants.Constants.Variavel> variaveis);
  }
}
