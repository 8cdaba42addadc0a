/*
 * Extends IView with EditaMedicao, which takes a MedicaoDeServicoDTO and returns a bool.
 */
using DataTransfer.DTO;
using GRBase.generico;

namespace ValnoVia.Interfaces
{
	public interface IMedicoesDeServicosView : IView
  {
    bool EditaMedicao(MedicaoDeServicoDTO medicao);
  }
}
