/*
 * Extends IView with EditaItem, which takes a RequisicaoDeCompraDTO.Item and isModoConsulta and
 * returns a bool.
 */
using DataTransfer.DTO;
using GRBase.generico;

namespace ValnoVia.Interfaces
{
	public interface IRequisicaoDeCompraView : IView
  {
    bool EditaItem(RequisicaoDeCompraDTO.Item item, bool isModoConsulta);
  }
}
