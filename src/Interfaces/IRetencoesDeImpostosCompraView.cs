/*
 * Extends IView with one bool member that takes a modoConsulta flag; IRetencoesDeImpostosView
 * declares the same member.
 */
using GRBase.generico;

namespace ValnoVia.Interfaces
{
	public interface IRetencoesDeImpostosCompraView : IView
  {
    bool ApresentaParametrosDasRetencoesDeImpostos(bool modoConsulta);
  }
}
