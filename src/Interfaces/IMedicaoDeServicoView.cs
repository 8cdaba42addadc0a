/*
 * Declares a single member and, unlike most views here, does not extend IView.
 */
using DataTransfer.DTO;

namespace ValnoVia.Interfaces
{
  public interface IMedicaoDeServicoView
  {
    bool EditaJustificativa(JustificativaDTO justificativa);
  }
}
