/*
 * Extends IView with one member, CriaColunas, which takes nothing and returns nothing.
 */
using GRBase.generico;

namespace ValnoVia.Interfaces
{
	public interface IClassificacoesDeProdutosAdquiridosView : IView
  {
    void CriaColunas();
  }
}
