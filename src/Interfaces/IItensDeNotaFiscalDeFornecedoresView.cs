/*
 * Extends IView with ApresentaNota, which takes a NotaFiscalDeCompraDTO and a modoConsulta flag
 * and returns a bool.
 */
using DataTransfer.DTO;
using GRBase.generico;

namespace ValnoVia.Interfaces
{
	public interface IItensDeNotaFiscalDeFornecedoresView : IView
  {
    bool ApresentaNota(NotaFiscalDeCompraDTO nota, bool modoConsulta);
  }
}
