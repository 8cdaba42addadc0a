/*
 * Fetches the deliveries of one purchase-order item from the REST service and lists them as
 * EntregaVM rows, each with its storage location from the cache, followed by a Sumario row of
 * column totals. The constructor runs the fetch and then, only when it produced data, the list
 * load; failures in either step are shown through the view. The list's change events are paused
 * during the rebuild and bindings are reset once at the end.
 */
using Facilities.Caches;
using DataTransfer.DTO;
using GRBase.generico;
using GRBase.viewModel;
using Infra.Type;
using System;
using System.Linq;

namespace ValnoVia.ViewModels
{
    public class DetalhamentoDeEntregasViewModel : VmBase
    {
        private readonly IView view;
        /// <summary>
        /// Sent as the only argument of the deliveries query.
        /// </summary>
        private readonly int idItemDeOrdemDeCompra;
        public ExtendedBindingList<EntregaVM> Entregas { get; } = new ExtendedBindingList<EntregaVM>();
        public string NomeDoItemDeEstoque { get; }

        /// <summary>
        /// Result of the fetch; stays null when the request fails, which skips loading.
        /// </summary>
        private DetalhamentoDeEntregasDTO entregas;

        public DetalhamentoDeEntregasViewModel(IView view, int idItemDeOrdemDeCompra, string nomeDoItemDeEstoque)
        {
            this.view = view;
            this.idItemDeOrdemDeCompra = idItemDeOrdemDeCompra;
            this.NomeDoItemDeEstoque = nomeDoItemDeEstoque;

            recuperaEntregas();
            // If recuperaEntregas fails, entregas stays null and its message is the only one
            // shown: the list stays empty.
            if (entregas != null)
                carregaEntregas();
        }

        private void recuperaEntregas()
        {
            try
            {
                view.showWaitCursor();

                this.entregas = WebserviceClients.Rest.RestClient.Get<DetalhamentoDeEntregasDTO>(
                    "ComprasAPI/OrdensDeCompras/ListaEntregasDeItem",
                    idItemDeOrdemDeCompra);
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        private void carregaEntregas()
        {
            try
            {
                Entregas.RaiseListChangedEvents = false;
                Entregas.ClearAll();

                foreach (var entregaDTO in entregas.Entregas)
                {
                    // The location is looked up only when the delivery has one; otherwise the row
                    // shows an empty name.
                    var localDeArmazenagemDTO = (!entregaDTO.IdLocalDeArmazenagem.HasValue) ? null :
                        Cache.LocalDeArmazenagemCache.Consulta(entregaDTO.IdLocalDeArmazenagem.Value);

                    Entregas.AddItem(new EntregaVM(entregaDTO, localDeArmazenagemDTO));
                }

                // Sumario gets a copy of the rows taken before it is added, so it never sums
                // itself and later changes to Entregas do not alter its totals.
                Entregas.AddItem(new Sumario(Entregas.ToList()));

                Entregas.RaiseListChangedEvents = true;
                Entregas.ResetBindings();
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Read-only row over one delivery DTO; members are virtual so Sumario can override them.
        /// </summary>
        public class EntregaVM
        {
            private readonly DetalhamentoDeEntregasDTO.Entrega entrega;
            private readonly LocalDeArmazenagemDTO localDeArmazenagem;

            public virtual DateTime? DataDaNotaFiscal =>
                entrega.DataDaNotaFiscal;

            public virtual string NumeroESerieDaNotaFiscal =>
                entrega.NumeroDaNotaFiscal.ToString();

            public virtual string NomeDoLocalDeArmazenagem =>
                localDeArmazenagem?.Nome ?? string.Empty;

            public virtual decimal? Quantidade =>
                entrega.Quantidade;

            public virtual decimal? ValorUnitario =>
                entrega.ValorUnitario;

            public virtual decimal? Valor =>
                entrega.Valor;

            public virtual decimal? ValorDesconto =>
                entrega.ValorDesconto;

            public virtual decimal? ValorLiquido =>
                entrega.ValorLiquido;

            public EntregaVM() { }

            public EntregaVM(DetalhamentoDeEntregasDTO.Entrega entrega, LocalDeArmazenagemDTO localDeArmazenagem)
            {
                this.entrega = entrega;
                this.localDeArmazenagem = localDeArmazenagem;
            }
        }

        /// <summary>
        /// Totals row: text and date columns are null, unit price has no total, and each value
        /// column adds only non-null values, e.g. quantities 2, null and 3 give 5.
        /// </summary>
        public class Sumario : EntregaVM
        {
            private readonly System.Collections.Generic.IEnumerable<EntregaVM> entregas;

            public override DateTime? DataDaNotaFiscal => default(DateTime?);

            public override string NumeroESerieDaNotaFiscal => null;

            public override string NomeDoLocalDeArmazenagem => null;

            public override decimal? Quantidade =>
                entregas.Where(d => d.Quantidade.HasValue).Sum(d => d.Quantidade.Value);

            public override decimal? ValorUnitario => default(decimal?);

            public override decimal? Valor =>
                entregas.Where(d => d.Valor.HasValue).Sum(d => d.Valor.Value);

            public override decimal? ValorDesconto =>
                entregas.Where(d => d.ValorDesconto.HasValue).Sum(d => d.ValorDesconto.Value);

            public override decimal? ValorLiquido =>
                entregas.Where(d => d.ValorLiquido.HasValue).Sum(d => d.ValorLiquido.Value);

            public Sumario(System.Collections.Generic.IEnumerable<EntregaVM> entregas)
            {
                this.entregas = entregas;
            }
        }
    }
}
