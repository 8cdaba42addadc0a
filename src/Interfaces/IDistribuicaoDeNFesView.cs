/*
 * Extends IView with three members: two take input and return a bool, and EditaJustificativa takes
 * nothing and returns a string.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using GRBase.generico;


namespace ValnoVia.Interfaces
{
	public interface IDistribuicaoDeNFesView : IView
  {
    bool EditaNota(NotaFiscalDeCompraDTO nota, bool modoConsulta);
    string EditaJustificativa();
    /// <summary>
    /// Takes idEmpresa together with nsusAusentes as a List&lt;string&gt;.
    /// </summary>
    bool RecuperaDocumentos(int idEmpresa, List<string> nsusAusentes);
  }
}
