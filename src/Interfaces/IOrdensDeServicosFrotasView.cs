/*
 * Extends IView with fifteen members. Eleven share parameter lists with INotasFiscaisDeComprasView
 * members, several renamed from Edita to Apresenta. The rest cover OrdemDeServicoFrotasDTO,
 * notification models, closing without costs and discount percentages.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using GRBase.generico;

namespace ValnoVia.Interfaces
{
  public interface IOrdensDeServicosFrotasView : IView
  {
    /// <summary>
    /// Same parameters as INotasFiscaisDeComprasView.EditaLancamentoEmContaAPagar.
    /// </summary>
    bool ApresentaLancamentoEmContaAPagar(List<NotaFiscalDeCompraDTO> notas, LancamentoDeContasAPagarDTO lancamento);
    bool ApresentaContasAPagarParaVinculacao(List<NotaFiscalDeCompraDTO> notas);
    bool ApresentaContasAPagarVinculadas(NotaFiscalDeCompraDTO nota);
    /// <summary>
    /// Same shape as INotasFiscaisDeComprasView.EditaFornecedor, but modoConsulta has no default
    /// here, so callers must pass it.
    /// </summary>
    bool ApresentaFornecedor(ClienteFornecedorDTO fornecedor, bool modoConsulta);
    string ApresentaMensagemDeUnidadeDeMedidaNaoCadastrada(string mensagem);
    bool ApresentaFichaDeAplicacaoDeInsumos(FichaDeAplicacaoDeInsumosDTO ficha, List<string> autores);
    bool IncluiAnotacao(AnotacaoDTO anotacao);
    bool ConsultaAnotacoes(List<AnotacaoDTO> anotacoes);
    EmpresaDTO SelecionaDestinatario(List<EmpresaDTO> empresas, DestinatarioDeNotaFiscalDTO destinatario);
    MovimentosDeRebanhoDTO.Movimento SelecionaMovimentoDeRebanho(List<MovimentosDeRebanhoDTO.Movimento> movimentos);
    /// <summary>
    /// isModoConsulta has no default here, unlike the matching member of
    /// INotasFiscaisDeComprasView.
    /// </summary>
    bool EditaMovimentoDeRebanho(MovimentoDeRebanhoDTO movimento, bool isModoConsulta);
    /// <summary>
    /// The only void member in this interface; it takes an OrdemDeServicoFrotasDTO.
    /// </summary>
    void ApresentaOrdemDeServico(OrdemDeServicoFrotasDTO ordem);
    /// <summary>
    /// Takes the same three arguments as EditaModeloDeSolicitacaoDeAprovacao in
    /// IOrdensDeComprasView.
    /// </summary>
    bool EditaModeloDeNotificacao(List<ContaDeEmailDTO> contas, ModeloDeEmailDTO modelo, List<Constants.Constants.Variavel> variaveis);
    bool EditaEncerramentoSemCustos(EncerramentoDeOrdemDeServicoFrotasSemCustosDTO encerramento);
    bool EditaPercentagensDeDesconto(PercentagensDeDescontoDeOrdensDeServicoFrotasDTO percentagens);
  }
}
