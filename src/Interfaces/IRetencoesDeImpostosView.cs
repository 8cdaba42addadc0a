/*
 * Extends IView with the same single member as IRetencoesDeImpostosCompraView, though neither
 * interface extends the other.
 */
using GRBase.generico;

namespace ValnoVia.Interfaces
{
	public interface IRetencoesDeImpostosView : IView
  {
    bool ApresentaParametrosDasRetencoesDeImpostos(bool modoConsulta);
  }
}
