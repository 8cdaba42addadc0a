/*
 * Fetches items through a REST GET, filtered by the supplier, optional stock item and optional
 * company ids given to the constructor, and loads them into a bindable list for the view. The view
 * later calls AplicaSelecao with a row index to record the chosen item and close itself.
 */
namespace ValnoVia.ViewModels
{
    using DataTransfer.DTO;
    using GRBase.generico;
    using GRBase.viewModel;
    using Infra.Type;
    using System.Linq;
    using WebserviceClients.Rest;

    public class ItensDeOrdensDeCompraAVincularViewModel : VmBase
    {
        private readonly IView view;
        private readonly int idFornecedor;
        private readonly int? idItemDeEstoque;
        private readonly int? idEmpresa;
        public ExtendedBindingList<ItensDeOrdensDeCompraAVincularDTO.Item> Itens { get; } = new ExtendedBindingList<ItensDeOrdensDeCompraAVincularDTO.Item>();
        /// <summary>
        /// True only when at least one item has a non-blank order number, so an empty list hides
        /// it.
        /// </summary>
        public bool IsNumeroDoPedidoVisivel => Itens.Any(i => !string.IsNullOrWhiteSpace(i.NumeroDoPedido));
        /// <summary>
        /// Any item whose currency name differs from exactly "Real" makes this true.
        /// </summary>
        public bool IsNomeDaMoedaVisivel => Itens.Any(i => i.NomeDaMoeda != "Real");
        private ItensDeOrdensDeCompraAVincularDTO.Item itemSelecionado;
        public ItensDeOrdensDeCompraAVincularDTO.Item ItemSelecionado
        {
            get { return itemSelecionado; }
            private set
            {
                // Setting the same item again raises no change notification.
                if (Equals(itemSelecionado, value))
                {
                    return;
                }
                itemSelecionado = value;
                OnPropertyChanged(nameof(ItemSelecionado));
            }
        }
        public ItensDeOrdensDeCompraAVincularViewModel(IView view, int idFornecedor, int? idItemDeEstoque, int? idEmpresa)
        {
            this.view = view;
            this.idFornecedor = idFornecedor;
            this.idItemDeEstoque = idItemDeEstoque;
            this.idEmpresa = idEmpresa;
            // Loading runs during construction, so a failed request is reported through the view
            // and leaves Itens as it was.
            carregaItens();
        }
        public void AplicaSelecao(int indice)
        {
            try
            {
                view.showWaitCursor();
                // An index outside the list, such as -1, ends in the empty
                // ArgumentOutOfRangeException catch: nothing is selected and the view stays open.
                ItemSelecionado = Itens[indice];
                view.Fecha(true);
            }
            catch (System.ArgumentOutOfRangeException) { }
            catch (System.Exception ex) { view.showMessage(ex); }
            finally { view.showDefaultCursor(); }
        }
        private void carregaItens()
        {
            try
            {
                view.showWaitCursor();
                var dto = RestClient.Get<ItensDeOrdensDeCompraAVincularDTO>(
                    "ComprasAPI/ItensDeOrdensDeComprasComSaldoAReceber", idFornecedor, idItemDeEstoque, idEmpresa);
                // Fills the bound list with the response's items.
                Itens.Replace(dto.Itens);
            }
            catch (System.Exception ex) { view.showMessage(ex); }
            finally { view.showDefaultCursor(); }
        }
    }
}
