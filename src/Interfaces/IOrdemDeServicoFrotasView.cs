/*
 * Extends IView with five members: a nota edit, a string-returning call with no input, a
 * destinatario selection and two AnotacaoDTO calls.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using GRBase.generico;

namespace ValnoVia.Interfaces
{
	public interface IOrdemDeServicoFrotasView : IView
  {
    bool EditaNota(NotaFiscalDeCompraDTO nota, bool modoConsulta);
    string SelecionaArquivoXml();
    EmpresaDTO SelecionaDestinatario(List<EmpresaDTO> empresas, DestinatarioDeNotaFiscalDTO destinatario);
    bool EditaAnotacao(AnotacaoDTO anotacao);
    bool ConsultaAnotacoes(List<AnotacaoDTO> anotacoes);
  }
}
