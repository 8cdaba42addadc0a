/*
 * Loads fleet purchases for a date period from the REST service into a bindable list of Detalhe
 * rows, each paired with its supplier from the client/supplier cache. A Rodape footer row is then
 * appended that totals the rows currently in the list. The period lives in a PeriodoDTO and is
 * saved as user preferences whenever a date changes; changing it through AlteraPeriodo reloads the
 * data. Loaded rows are handed to FiltroService as its original data, and the list then shows the
 * service's filtered result plus the footer, which Filtra keeps as the last row when it
 * re-filters.
 */
using Facilities.Caches;
using Facilities.classes;
using DataTransfer.DTO;
using GRBase.generico;
using GRBase.viewModel;
using Infra.Type;
using Presentation.Infra.Filtro;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValnoVia.ViewModels
{
    public class ComprasFrotasViewModel : VmBase
    {
        /// <summary>
        /// Receives cursor, message and dialog calls; the load, period, sort and filter actions
        /// report their exceptions through showMessage instead of rethrowing.
        /// </summary>
        private readonly IView view;
        /// <summary>
        /// Bound list of purchase rows; after a successful load its last item is the Rodape footer,
        /// which Filtra relies on.
        /// </summary>
        public ExtendedBindingList<Detalhe> Detalhes { get; } = new ExtendedBindingList<Detalhe>();

        private string textoBusca;
        public string TextoBusca
        {
            get { return textoBusca; }
            set
            {
                // Unchanged text returns early, so no notification or new search runs.
                if (string.Equals(textoBusca, value))
                    return;

                textoBusca = value;
                notify(nameof(TextoBusca));
                // The search runs on every change, and carregaCompras repeats it after a reload so
                // a non-empty text still applies to a new period.
                Detalhes.Search(textoBusca);
            }
        }
        public DateTime DataInicial
        {
            get { return periodo.DataInicial; }
            set
            {
                // Setting the same date does nothing; otherwise the date goes into periodo, is
                // saved as a preference, and both it and the derived DescricaoDoPeriodo are
                // notified.
                if (DateTime.Equals(DataInicial, value))
                    return;
                periodo.DataInicial = value;
                Login.SetPreferencia("ComprasDORNEVODataInicial", value);
                notify(nameof(DescricaoDoPeriodo));
                notify(nameof(DataInicial));
            }
        }
        public DateTime DataFinal
        {
            get { return periodo.DataFinal; }
            set
            {
                // Same rule as DataInicial: equal dates are skipped, otherwise the date is stored,
                // saved under its own preference key and the description is notified too.
                if (DateTime.Equals(DataFinal, value))
                    return;
                periodo.DataFinal = value;
                Login.SetPreferencia("ComprasDORNEVODataFinal", value);
                notify(nameof(DescricaoDoPeriodo));
                notify(nameof(DataFinal));
            }
        }
        /// <summary>
        /// Reads straight from periodo, so it changes whenever either date setter runs; those
        /// setters raise its notification.
        /// </summary>
        public string DescricaoDoPeriodo => periodo.Descricao;

        /// <summary>
        /// Current period; the date properties read and write it and the REST query takes both
        /// dates from it.
        /// </summary>
        private readonly PeriodoDTO periodo = new PeriodoDTO();
        /// <summary>
        /// Holds the full loaded row set and the per-property filter options; Detalhes shows its
        /// FilteredData plus the footer.
        /// </summary>
        private readonly FiltroService<Detalhe> filtroService = new FiltroService<Detalhe>();

        public ComprasFrotasViewModel(IView view)
        {
            this.view = view;

            // Dates come from saved preferences, defaulting to the last 30 days through today;
            // going through the setters stores them in periodo and saves them when they differ.
            DataInicial = Login.GetPreferenciaAsDateTime("ComprasDORNEVODataInicial", DateTime.Today.AddDays(-30));
            DataFinal = Login.GetPreferenciaAsDateTime("ComprasDORNEVODataFinal", DateTime.Today);
            // Loads immediately, so the view must already accept cursor and message calls when the
            // constructor runs.
            AtualizaView();
        }

        public void AtualizaView()
        {
            try
            {
                view.showWaitCursor();

                // The supplier cache is refreshed first because carregaCompras looks up each
                // purchase's supplier in it.
                Cache.Atualiza(new List<CacheBase>
                {
                    Cache.ClienteFornecedorCache,
                });

                carregaCompras();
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

        public void AlteraPeriodo()
        {
            try
            {
                // The dialog edits a copy, so cancelling leaves periodo and the loaded data
                // unchanged.
                var clone = periodo.Clone();
                if (!view.EditaPeriodo(clone, 731))
                    return;

                // Each setter saves its date as a preference; the reload below then queries with
                // the new period.
                this.DataInicial = clone.DataInicial;
                this.DataFinal = clone.DataFinal;
                carregaCompras();
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
        }

        public void Ordena(string nomeDaPropriedade)
        {
            try
            {
                view.showWaitCursor();

                // Sorting is delegated to the list by property name; any exception it throws is
                // shown rather than propagated.
                Detalhes.Sort(nomeDaPropriedade);

                view.showDefaultCursor();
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

        public void Filtra(string nomeDaPropriedade)
        {
            try
            {
                // Options are edited on a clone and copied back only when the dialog is confirmed,
                // so a cancel leaves the active filter untouched.
                var originalValues = filtroService.GetOptions(nomeDaPropriedade);
                var editableOptions = originalValues.Clone();

                if (!view.SelecionaOpcoesDeAutoFiltro(editableOptions))
                    return;

                editableOptions.CloneTo(originalValues);
                // The last row is the Rodape footer, which is not part of the filter's data; it is
                // held here and appended again after the filtered rows replace the list. On an
                // empty list Last throws and the error is shown before filters are re-applied.
                var lastRow = Detalhes.Last();

                filtroService.ApplyFilters();

                Detalhes.Replace(filtroService.FilteredData.ToList());
                Detalhes.AddItem(lastRow);

                textoBusca = string.Empty;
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

        public bool FiltroAtivado(string nomeDaPropriedade) => filtroService != null && filtroService.IsFiltered(nomeDaPropriedade);

        #region Métodos privados

        private void carregaCompras()
        {
            try
            {
                view.showWaitCursor();

                // Change events stay paused while the list is rebuilt; finally turns them back on
                // and resets bindings once, even after an error.
                Detalhes.ClearAll();
                Detalhes.RaiseListChangedEvents = false;

                // Queries the service with both period dates; each returned DTO becomes a Detalhe
                // row with its supplier looked up by IdFornecedor.
                var consultaDto = WebserviceClients.Rest.RestClient.Get<List<CompraFrotasDTO>>(
                    "ComprasAPI/ComprasFrotas",
                    periodo.DataInicial,
                    periodo.DataFinal);

                // If the service returns null, this loop throws and the error is shown. Detalhes
                // is already cleared by then; change events are switched back on in finally.
                foreach (var dto in consultaDto)
                {
                    var fornecedor = Cache.ClienteFornecedorCache.Consulta(dto.IdFornecedor);
                    var detalhe = new Detalhe(dto, fornecedor);
                    Detalhes.AddItem(detalhe);
                }

                // The full unfiltered set goes to the filter service first, then the list is
                // replaced with the service's filtered view of the new rows.
                filtroService.ReplaceOriginalData(Detalhes);
                Detalhes.Replace(filtroService.FilteredData.ToList());
                // The footer is added after filtering so it never enters the filter's data and
                // sits last; its totals are computed on each read from whatever rows the list
                // holds.
                Detalhes.AddItem(new Rodape(this));
                
                if (!string.IsNullOrEmpty(textoBusca))
                    Detalhes.Search(textoBusca);
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
            finally
            {
                Detalhes.RaiseListChangedEvents = true;
                Detalhes.ResetBindings();
                view.showDefaultCursor();
            }
        }

        #endregion
        #region Itens Totalizadores

        /// <summary>
        /// One purchase row; value columns are derived from the DTO on each read, and all are
        /// virtual so Rodape can replace them with column totals.
        /// </summary>
        public class Detalhe : VmBase
        {
            /// <summary>
            /// Null only when built with the parameterless constructor, as Rodape is; the footer's
            /// sums use that to leave itself out.
            /// </summary>
            public CompraFrotasDTO Compra { get; }

            public ClienteFornecedorDTO Fornecedor { get; }

            public virtual int? IdOrdemDeCompra =>
                this.Compra.IdOrdemDeCompra;

            public virtual DateTime? DataDeElaboracao =>
                Compra.DataDeElaboracao;

            public virtual string NumeroDaOS =>
                Compra.NumeroDaOS;

            public virtual string Situacao =>
                Compra.Situacao;

            public virtual string NumeroDoOrcamento =>
                Compra.NumeroDoOrcamento;

            public virtual string NomeDoCliente =>
                Compra.NomeDoCliente;

            /// <summary>
            /// Empty when the supplier lookup returned null.
            /// </summary>
            public virtual string NomeDoFornecedor =>
                Fornecedor?.Nome ?? string.Empty;

            public virtual string FormaDeLancamentoDosRebates =>
                Compra.FormaDeLancamentoDosRebates;

            public virtual decimal ValorBrutoDosMateriais =>
                Compra.ValorBrutoDosMateriais;

            public virtual decimal ValorBrutoDosServicos =>
                Compra.ValorBrutoDosServicos;

            /// <summary>
            /// Gross total is materials plus services, e.g. 400 + 100 = 500.
            /// </summary>
            public virtual decimal ValorBrutoTotal =>
                Compra.ValorBrutoDosMateriais + Compra.ValorBrutoDosServicos;

            public virtual decimal ValorRebateDosMateriais =>
                Compra.ValorRebateDosMateriais;

            public virtual decimal ValorRebateDosServicos =>
                Compra.ValorRebateDosServicos;

            public virtual decimal ValorRebateTotal =>
                Compra.ValorRebateDosMateriais + Compra.ValorRebateDosServicos;

            /// <summary>
            /// Net is gross minus rebate for each kind, e.g. 400 − 30 = 370; ValorLiquidoTotal adds
            /// the two nets.
            /// </summary>
            public virtual decimal ValorLiquidoDosMateriais =>
                Compra.ValorBrutoDosMateriais - Compra.ValorRebateDosMateriais;

            public virtual decimal ValorLiquidoDosServicos =>
                Compra.ValorBrutoDosServicos - Compra.ValorRebateDosServicos;

            public virtual decimal ValorLiquidoTotal =>
                ValorLiquidoDosMateriais + ValorLiquidoDosServicos;

            public virtual decimal PercentagemRebateDosMateriais
            {
                get
                {
                    // A zero gross returns 0 instead of dividing by zero; otherwise rebate / gross
                    // × 100 is rounded to six decimals, e.g. 30 / 400 × 100 = 7.5.
                    if (Compra.ValorBrutoDosMateriais == 0)
                        return 0;

                   return decimal.Round(Compra.ValorRebateDosMateriais / Compra.ValorBrutoDosMateriais * 100m, 6);
                }
            }

            public virtual decimal PercentagemRebateDosServicos
            {
                get
                {
                    if (Compra.ValorBrutoDosServicos == 0)
                        return 0;

                    return decimal.Round(Compra.ValorRebateDosServicos / Compra.ValorBrutoDosServicos * 100m, 6);
                }
            }

            public virtual decimal PercentagemRebateTotal
            {
                get
                {
                    // Uses the combined totals, e.g. rebates 30 + 10 over gross 500 give 8.
                    if (ValorBrutoTotal == 0)
                        return 0;

                    return decimal.Round(ValorRebateTotal / ValorBrutoTotal * 100m, 6);
                }
            }

            public Detalhe() { }

            public Detalhe(CompraFrotasDTO compra, ClienteFornecedorDTO fornecedor)
            {
                this.Compra = compra;
                this.Fornecedor = fornecedor;
            }
        }

        /// <summary>
        /// Footer row: identifying columns are blank, each value column sums the list rows that
        /// have a Compra, which leaves out this footer, and the percentages are recomputed from
        /// those sums.
        /// </summary>
        public class Rodape : Detalhe
        {
            /// <summary>
            /// Read live on every access, so the totals follow the rows the list holds at that
            /// moment, including after filtering.
            /// </summary>
            public readonly ComprasFrotasViewModel owner;

            public override int? IdOrdemDeCompra => default(int?);

            public override DateTime? DataDeElaboracao => default(DateTime?);

            public override string NumeroDaOS => null;

            public override string Situacao => null;

            public override string NumeroDoOrcamento => null;

            public override string NomeDoCliente => null;

            public override string NomeDoFornecedor => null;

            public override string FormaDeLancamentoDosRebates => string.Empty;

            public override decimal ValorBrutoDosMateriais => owner.Detalhes
                .Where(d => d.Compra != null)
                .Select(d => d.ValorBrutoDosMateriais)
                .Sum();

            public override decimal ValorBrutoDosServicos => owner.Detalhes
                .Where(d => d.Compra != null)
                .Select(d => d.ValorBrutoDosServicos)
                .Sum();

            public override decimal ValorBrutoTotal => owner.Detalhes
                .Where(d => d.Compra != null)
                .Select(d => d.ValorBrutoTotal)
                .Sum();

            public override decimal ValorRebateDosMateriais => owner.Detalhes
                .Where(d => d.Compra != null)
                .Select(d => d.ValorRebateDosMateriais)
                .Sum();

            public override decimal ValorRebateDosServicos => owner.Detalhes
                .Where(d => d.Compra != null)
                .Select(d => d.ValorRebateDosServicos)
                .Sum();

            public override decimal ValorRebateTotal => owner.Detalhes
                .Where(d => d.Compra != null)
                .Select(d => d.ValorRebateTotal)
                .Sum();

            public override decimal ValorLiquidoDosMateriais => owner.Detalhes
                .Where(d => d.Compra != null)
                .Select(d => d.ValorLiquidoDosMateriais)
                .Sum();

            public override decimal ValorLiquidoDosServicos => owner.Detalhes
                .Where(d => d.Compra != null)
                .Select(d => d.ValorLiquidoDosServicos)
                .Sum();

            public override decimal ValorLiquidoTotal => owner.Detalhes
                .Where(d => d.Compra != null)
                .Select(d => d.ValorLiquidoTotal)
                .Sum();

            public override decimal PercentagemRebateDosMateriais
            {
                get
                {
                    // Percentages come from the column sums, not from averaging row percentages:
                    // rows with gross 400 and rebate 30 plus gross 100 and rebate 10 give 40 / 500
                    // × 100 = 8.
                    if (ValorBrutoDosMateriais == 0)
                        return 0;

                    return decimal.Round(ValorRebateDosMateriais / ValorBrutoDosMateriais * 100m, 6);
                }
            }

            public override decimal PercentagemRebateDosServicos
            {
                get
                {
                    if (ValorBrutoDosServicos == 0)
                        return 0;

                    return decimal.Round(ValorRebateDosServicos / ValorBrutoDosServicos * 100m, 6);
                }
            }

            public override decimal PercentagemRebateTotal
            {
                get
                {
                    if (ValorBrutoTotal == 0)
                        return 0;

                    return decimal.Round(ValorRebateTotal / ValorBrutoTotal * 100m, 6);
                }
            }

            public Rodape(ComprasFrotasViewModel owner)
            {
                this.owner = owner;
            }
        }

        #endregion
    }
}
