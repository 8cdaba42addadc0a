/*
 * Extends IView with EditaFiltro, which receives a FiltroDoHistoricoDeComprasDTO and returns a
 * bool.
 */
using DataTransfer.DTO;
using GRBase.generico;

namespace ValnoVia.Interfaces
{
  public interface IHistoricoDeComprasView : IView
  {
    bool EditaFiltro(FiltroDoHistoricoDeComprasDTO filtro);
  }
}
