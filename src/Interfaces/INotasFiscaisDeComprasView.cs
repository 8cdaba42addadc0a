/*
 * Extends IView with fifteen members. Three of them declare their mode flag with a default of
 * false, so callers may omit it.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using GRBase.generico;


namespace ValnoVia.Interfaces
{
	public interface INotasFiscaisDeComprasView : IView
  {
    bool EditaNota(NotaFiscalDeCompraDTO nota, bool modoConsulta = false);
    /// <summary>
    /// Here the mode flag has no default and is joined by isEmbutido, so both bools must be passed.
    /// </summary>
    bool EditaConhecimentoDeTransporte(ConhecimentoDeTransporteDTO conhecimentoDeTransporte, bool isEmbutido, bool isModoConsulta);
    bool EditaLancamentoEmContaAPagar(List<NotaFiscalDeCompraDTO> notas, LancamentoDeContasAPagarDTO lancamento);
    bool ApresentaContasAPagarParaVinculacao(List<NotaFiscalDeCompraDTO> notas);
    bool ApresentaContasAPagarVinculadas(NotaFiscalDeCompraDTO nota);
    bool EditaFornecedor(ClienteFornecedorDTO fornecedor, bool modoConsulta = false);
    /// <summary>
    /// Receives a message string and returns a string.
    /// </summary>
    string ApresentaMensagemDeUnidadeDeMedidaNaoCadastrada(string mensagem);
    bool EditaFichaDeAplicacaoDeInsumos(FichaDeAplicacaoDeInsumosDTO ficha, List<string> autores);
    bool IncluiAnotacao(AnotacaoDTO anotacao);
    bool ConsultaAnotacoes(List<AnotacaoDTO> anotacoes);
    /// <summary>
    /// Takes caminho and nomeDoArquivo as separate strings and returns a string.
    /// </summary>
    string AnexaArquivo(string caminho, string nomeDoArquivo);
    /// <summary>
    /// Receives both the candidate EmpresaDTO list and a DestinatarioDeNotaFiscalDTO.
    /// </summary>
    EmpresaDTO SelecionaDestinatario(List<EmpresaDTO> empresas, DestinatarioDeNotaFiscalDTO destinatario);
    MovimentosDeRebanhoDTO.Movimento SelecionaMovimentoDeRebanho(List<MovimentosDeRebanhoDTO.Movimento> movimentos);
    bool EditaMovimentoDeRebanho(MovimentoDeRebanhoDTO movimento, bool isModoConsulta = false);
    /// <summary>
    /// Takes a defaultPath string and returns a string.
    /// </summary>
    string SelecionaPasta(string defaultPath);
  }
}
