/*
 * Loads purchase freight items from a REST endpoint, wraps them in a FilterManager and binds its
 * FilteredData to the grid, with one extra summary item (Id 0) kept as the last row. On load,
 * inicializa builds the filter menu and permissions, then carregaFretes fetches data and
 * calculaSumario adds or updates the totals row. The authorize and cancel handlers act on the
 * selected rows, reject a selection that includes the last (summary) row, and patch the bound
 * items in place instead of reloading. The filter, sort and export handlers all work on the same
 * filterManager, which each reload replaces.
 */
using DataTransfer.DTO;
using Domain.service;
using Facilities.Caches;
using Facilities.classes;
using GRBase.generico;
using GRBase.selecao;
using WebserviceClients.Rest;
using GRFinanceiro.Views;
using Infra.TypeExtension;
using Presentation.Infra.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ValnoVia
{
    public partial class FListaFretesDeCompras : GenericFormChild
    {
        /// <summary>
        /// Set only by carregaFretes and rebuilt on every reload, so filters applied earlier are
        /// dropped; it stays null until the first load succeeds, and the filter menu handlers
        /// dereference it.
        /// </summary>
        private FilterManager<FretesDeComprasDTO.Item> filterManager;

        #region Campos de estado

        /// <summary>
        /// Backed by a Login preference under this key with default 0; assigning a different value
        /// saves the preference and reloads the list before raising the change notification, while
        /// an equal value returns without either.
        /// </summary>
        public int IdAnoAgricola
        {
            get { return Login.GetPreferenciaAsInt("ID_ANO_AGRICOLA", 0); }
            set
            {
                if (IdAnoAgricola == value)
                    return;

                if (value != Login.GetPreferenciaAsInt("ID_ANO_AGRICOLA", 0))
                {
                    Login.SetPreferencia("ID_ANO_AGRICOLA", value);
                    carregaFretes();
                }

                NotifyPropertyChanged("IdAnoAgricola");
            }
        }

        /// <summary>
        /// Same pattern as IdAnoAgricola but string-valued with an empty default, compared
        /// ordinally, so a change only in letter case still counts as new and reloads.
        /// </summary>
        public string Safra
        {
            get { return Login.GetPreferencia("SAFRA", ""); }
            set
            {
                if (string.Equals(Safra, value, StringComparison.Ordinal))
                    return;

                if (value != Login.GetPreferencia("SAFRA", ""))
                {
                    Login.SetPreferencia("SAFRA", value);
                    carregaFretes();
                }

                NotifyPropertyChanged("Safra");
            }
        }

        #endregion

        #region Construtores

        /// <summary>
        /// Permission 101 hides the authorize button and its separator here; inicializa also
        /// disables the button under the same check.
        /// </summary>
        public FListaFretesDeCompras()
        {
            InitializeComponent();
            btAutorizarPagamento.Visible = Login.PodeAcessar(101);
            tsSeparadorLiquidarFrete.Visible = Login.PodeAcessar(101);
        }

        #endregion

        private void inicializa()
        {
            Cache.Atualiza(new List<CacheBase>() { Cache.EmpresaCache, Cache.UnidadeDeNegocioCache });

            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so this sets
            // the default mode without starting a load; the Load handler loads afterwards.
            cbListar.SelectedIndex = 0;

            // Saved column preferences are applied before the filter menu is built, so the menu's
            // captions match the grid as configured. Each menu item's Tag holds the column's
            // DataPropertyName, which the filter handlers pass to filterManager.
            PreferenciasDeColunasCache.AplicaPreferencias(GetType().Name, grid.Columns);
            foreach (DataGridViewColumn col in grid.Columns)
                btFiltrar.DropDownItems.Add(col.HeaderText).Tag = col.DataPropertyName;

            btAutorizarPagamento.Enabled = Login.PodeAcessar(101);
            btCancelarAutorizacao.Enabled = Login.PodeAcessar(228);

            DataGridFacilities.WrapColumnHeaders(grid);
        }

        private void carregaFretes()
        {
            try
            {
                // Combo index to flags: 0 gives (true, false), 1 gives (false, true), 2 gives
                // (true, true), so "all" asks for both groups.
                var apenasSemPagamentoAutorizado = cbListar.SelectedIndex == 0 || cbListar.SelectedIndex == 2;
                var apenasPagamentoAutorizado = cbListar.SelectedIndex == 1 || cbListar.SelectedIndex == 2;

                this.showWaitCursor();

                var result = RestClient.Get<FretesDeComprasDTO>("ComprasAPI/FretesDeCompras", apenasSemPagamentoAutorizado,
                    apenasPagamentoAutorizado);

                // The document number is formatted in place before the items go into
                // FilterManager, so the grid, filters and exports all see the formatted text.
                foreach (var item in result.Itens)
                    item.CpfCnpjDaTransportadora = item.CpfCnpjDaTransportadora.FormataCnpjCpf();

                filterManager = new FilterManager<FretesDeComprasDTO.Item>(result.Itens);

                // The summary is added after binding, so it goes into FilteredData and shows as
                // the last grid row.
                grid.DataSource = filterManager.FilteredData;
                calculaSumario();
            }
            catch (Exception ex)
            {
                this.showMessage(ex);
            }
            finally
            {
                this.showDefaultCursor();
            }
        }

        /// <summary>
        /// Finds the item with Id 0, or appends a new one, and fills it with totals over the real
        /// freights (Id &gt; 0), so the summary never counts itself.
        /// </summary>
        private void calculaSumario()
        {
            var totalizador = filterManager.FilteredData.Where(frete => frete.Id == 0).FirstOrDefault();
            if (totalizador == null)
            {
                totalizador = new FretesDeComprasDTO.Item();
                filterManager.FilteredData.Add(totalizador);
            }

            var fretes = filterManager.FilteredData.Where(frete => frete.Id > 0).ToList();

            totalizador.PesoLiquido = fretes.Sum(f => f.PesoLiquido);
            totalizador.ValorTotalBruto = fretes.Sum(f => f.ValorTotalBruto);
            totalizador.PesoBaseDesconto = fretes.Sum(f => f.PesoBaseDesconto);
            totalizador.ValorDesconto = fretes.Sum(f => f.ValorDesconto);
            totalizador.ValorTotalLiquido = fretes.Sum(f => f.ValorTotalLiquido);

            // Rate per ton from the totals: bruto 5,000.00 over 40,000 kg gives 5,000 / 40,000 *
            // 1000 = 125.00. A zero weight yields 0 and avoids dividing by zero.
            totalizador.ValorPorTonelada = totalizador.PesoLiquido == 0 ? 0 :
                Math.Round(totalizador.ValorTotalBruto / totalizador.PesoLiquido * 1000, 2);
            // Average discount price per kg: 300.00 over 1,500 kg gives 0.20; a zero base weight
            // yields 0.
            totalizador.PrecoDesconto = totalizador.PesoBaseDesconto == 0 ? 0 :
                Math.Round(totalizador.ValorDesconto / totalizador.PesoBaseDesconto, 2);

            // Refreshes only the last position, which assumes the summary item sits at the end of
            // FilteredData.
            filterManager.FilteredData.ResetItem(filterManager.FilteredData.Count - 1);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: there is a selection, the last
        /// (summary) row is not part of it, no item is already closed, every item has an accounting
        /// account, and all items share one carrier and one recipient company.
        /// </summary>
        private bool validaSelecao(List<FretesDeComprasDTO.Item> fretes)
        {
            if (grid.SelectedRows.Count == 0)
            {
                this.showInfo("Para esta operação selecione um ou mais fretes!");
                return false;
            }

            if (grid.Rows[grid.Rows.Count - 1].Selected)
            {
                this.showMessage("Linha de sumário selecionada!");
                return false;
            }

            if (fretes.Any(nota => nota.DataFechamento.HasValue))
            {
                this.showInfo("Para esta operação selecione apenas fretes com pagamento ainda não autorizado!");
                return false;
            }

            if (fretes.Any(f => f.NomeDaContaContabil == null))
            {
                this.showMessage("Um ou mais fretes ainda não foram contabilizados!");
                return false;
            }

            if (fretes.Select(nota => nota.IdTransportadora).Distinct().Count() > 1)
            {
                this.showInfo("Para esta operação selecione apenas fretes da mesma transportadora!");
                return false;
            }

            if (fretes.Select(nota => nota.IdEmpresa).Distinct().Count() > 1)
            {
                this.showInfo("Para esta operação selecione apenas fretes do mesmo destinatário!");
                return false;
            }

            return true;
        }

        #region Eventos

        private void FListaFretesDeCompras_Load(object sender, EventArgs e)
        {
            inicializa();
            carregaFretes();
        }

        private void FListaFretesDeCompras_Shown(object sender, EventArgs e)
        {
            this.SortGrid<FretesDeComprasDTO.Item>(grid, 1);
        }

        private void FListaFretesDeCompras_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
                btAtualizar_Click(btAtualizar, null);
        }

        private void btAutorizarPagamento_Click(object sender, EventArgs e)
        {
            try
            {
                var fretes = grid.SelectedRows
                    .Cast<DataGridViewRow>()
                    .Select(row => row.DataBoundItem as FretesDeComprasDTO.Item)
                    .ToList();

                if (!validaSelecao(fretes))
                    return;

                this.showWaitCursor();

                // Ids of the selected items are sent back to the server to get their current
                // values, so that changes made elsewhere since the last load show up.
                var ids = fretes.Select(f => f.Id);

                var fretesAtuais = RestClient.Post<FretesDeComprasDTO>("ComprasAPI/ListaFretesDeComprasIdentificados", ids);

                // The cursor is reset before the possible confirmation prompt; the finally block
                // resets it again on every exit.
                this.showDefaultCursor();

                var softSum = fretes.Sum(f => f.ValorTotalLiquido);
                var hardSum = fretesAtuais.Itens.Sum(f => f.ValorTotalLiquido);

                // Compares the net total shown in the grid with the server's current total; a
                // mismatch needs explicit user confirmation, and the authorization then uses the
                // server values.
                if (hardSum != softSum)
                {
                    var msg = $"O valor foi recém alterado por outro usuário.\nValor antigo: {softSum:#,##0.00}\nValor atualizado: {hardSum:#,##0.00}\nContinuar com a autorização?";

                    if (!this.Confirma(msg))
                        return;
                }

                // The carrier's FormaDeCobranca comes from the client/supplier cache. First()
                // throws if the server returned no items, and that exception reaches the catch
                // below and is shown to the user.
                var transportadora = Cache.ClienteFornecedorCache.Consulta(fretesAtuais.Itens.First().IdTransportadora);
                if (transportadora == null)
                    throw new Exception("Transportadora não encontrada!");

                var primeiro = fretesAtuais.Itens.First();

                // A single installment due today for the full current net total; company, carrier
                // and names come from the first item, which validaSelecao made the same across the
                // selection.
                var autorizacao = new AutorizacaoDePagamentoDeServicosDTO()
                {
                    Data = DateTime.Today,
                    IdEmpresa = primeiro.IdEmpresa,
                    IdFornecedor = primeiro.IdTransportadora,
                    NomeDaEmpresa = primeiro.NomeDaEmpresa,
                    NomeDoFornecedor = primeiro.NomeDaTransportadora,
                    TipoDeServico = "Frete de Compra",
                    ValorAutorizado = fretesAtuais.Itens.Sum(f => f.ValorTotalLiquido),
                    IdsOrigens = fretesAtuais.Itens.Select(f => f.Id).ToList(),
                    NumeroDeParcelas = 1,
                    FormaDeCobranca = transportadora.FormaDeCobranca,
                    Parcelas = new List<AutorizacaoDePagamentoDeServicosDTO.Parcela>()
                    {
                        new AutorizacaoDePagamentoDeServicosDTO.Parcela()
                        {
                            NumeroParcela = 1,
                            DataVencimento = DateTime.Today,
                            Valor = fretesAtuais.Itens.Sum(f => f.ValorTotalLiquido)
                        }
                    }
                };

                var form = new AutorizacaoDePagamentoDeServicosView(autorizacao);

                form.ShowDialog();
                if (form.DialogResult != DialogResult.OK)
                    return;

                // Only after the dialog returns OK are the local selected items marked with the
                // authorization date and whatever Id the DTO holds after the dialog, so the grid
                // updates without a reload.
                foreach (var nota in fretes)
                {
                    nota.DataFechamento = autorizacao.Data;
                    nota.IdAutorizacaoDePagamento = autorizacao.Id;
                }
                filterManager.FilteredData.ResetBindings();
            }
            catch (Exception ex)
            {
                this.showMessage(ex);
            }
            finally
            {
                this.showDefaultCursor();
            }
        }

        private void btCancelarAutorizacao_Click(object sender, EventArgs e)
        {
            try
            {
                var fretes = grid.SelectedRows
                    .Cast<DataGridViewRow>()
                    .Select(row => row.DataBoundItem as FretesDeComprasDTO.Item)
                    .ToList();

                // The same guards as validaSelecao without the closing and accounting checks; the
                // list is built first but is only used once these pass.
                if (grid.SelectedRows.Count == 0)
                {
                    this.showInfo("Para esta operação selecione um ou mais fretes!");
                    return;
                }

                if (grid.Rows[grid.Rows.Count - 1].Selected)
                {
                    this.showMessage("Linha de sumário selecionada!");
                    return;
                }

                if (fretes.Where(nota => !nota.IdAutorizacaoDePagamento.HasValue).Any())
                {
                    this.showMessage("O pagamento não está autorizado!");
                    return;
                }

                // Every selected item must be authorized and all must share one authorization,
                // because the cancellation works on that whole authorization.
                if (fretes.Select(nota => nota.IdAutorizacaoDePagamento).Distinct().Count() > 1)
                {
                    this.showInfo("Para esta operação selecione apenas fretes da mesma autorização!");
                    return;
                }

                var idAut = fretes.First().IdAutorizacaoDePagamento.Value;
                var msg = $"A(s) conta(s) a pagar da autorização {idAut} serão excluídas. Confirma o cancelamento?";

                if (!this.Confirma(msg))
                    return;

                this.showWaitCursor();

                WebserviceClients.Services.Financeiro.CancelaAutorizacaoDePagamentoDeServicos(Login.SessionId, idAut);

                // Clears every loaded item carrying the cancelled authorization id, not just the
                // selected ones, because the cancellation covers all of them.
                foreach (var nota in filterManager.FilteredData)
                {
                    if (nota.IdAutorizacaoDePagamento == idAut)
                    {
                        nota.DataFechamento = null;
                        nota.IdAutorizacaoDePagamento = null;
                    }
                }
                filterManager.FilteredData.ResetBindings();
            }
            catch (Exception ex)
            {
                this.showMessage(ex);
            }
            finally
            {
                this.showDefaultCursor();
            }
        }

        /// <summary>
        /// Also reached from the F5 key handler, which passes a null EventArgs.
        /// </summary>
        private void btAtualizar_Click(object sender, EventArgs e)
        {
            Cache.Atualiza(new List<CacheBase>() { Cache.EmpresaCache, Cache.UnidadeDeNegocioCache });
            carregaFretes();
        }

        /// <summary>
        /// Sorts on the clicked column's DataPropertyName, so sorting depends on each column being
        /// bound to a property.
        /// </summary>
        private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.SortGrid<FretesDeComprasDTO.Item>(grid, grid.Columns[e.ColumnIndex].DataPropertyName, 1);
        }

        private void btFiltrar_DropDownOpening(object sender, EventArgs e)
        {
            // Image index 0 is the filter icon loaded into imageList; it marks each menu column
            // that currently has an active filter.
            foreach (ToolStripItem item in btFiltrar.DropDownItems)
                item.Image = filterManager.IsFiltered(item.Tag as string) ? imageList.Images[0] : null;
        }

        private void btFiltrar_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var opcoes = filterManager.GetOptions(e.ClickedItem.Tag as string);
            // The user edits a clone, so cancelling the dialog leaves the filter options
            // untouched; on OK the edited state is copied back into the original options object by
            // ref.
            var opcoesFiltradas = CloneObject<Domain.selectable.SelectableList>.Clone(opcoes);
            var seletor = new FSelecionaOpcoes(opcoesFiltradas);

            seletor.ShowDialog();
            if (seletor.DialogResult != DialogResult.OK)
                return;

            CloneObject<Domain.selectable.SelectableList>.Clone(opcoesFiltradas, ref opcoes);

            // After filters are applied, the grid is rebound, totals are recomputed over the
            // visible items, and the grid is sorted again.
            filterManager.ApplyFilters();
            grid.DataSource = filterManager.FilteredData;
            calculaSumario();
            this.SortGrid<FretesDeComprasDTO.Item>(grid, 1);
        }

        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Negative row indexes are header cells; only the last (summary) row gets the bold
            // font.
            if (e.RowIndex < 0)
                return;

            if (e.RowIndex == grid.Rows.Count - 1)
                e.CellStyle.Font = Fontes.Bold;
        }

        private void grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Every row but the last returns early. In the summary row, all cells except the total
            // columns are blanked, so empty fields such as Id 0 or a default date are not shown.
            // Column Name is used, which matches DataPropertyName for these columns.
            if (e.RowIndex < grid.Rows.Count - 1)
                return;

            var totalColumns = new string[]
                {
                    "PesoLiquido", "ValorTotalBruto",
                    "ValorPorTonelada", "PesoBaseDesconto",
                    "PrecoDesconto", "ValorDesconto",
                    "ValorTotalLiquido",
                };

            var column = grid.Columns[e.ColumnIndex];
            if (totalColumns.Contains(column.Name))
                return;

            e.Value = "";
        }
        private void cbListar_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Runs only on user changes to the combo; the list is reloaded for the new mode and
            // focus goes back to the grid.
            carregaFretes();
            grid.Focus();
        }

        private void mnExportarParaExcel_Click(object sender, EventArgs e)
        {
            try
            {
                // Exports the grid as shown, summary row included, with the form's caption as the
                // title.
                ExcelUtility.XlsViewer.View(grid, Context.NomeDoAplicativo, Text);
            }
            catch (Exception ex)
            {
                this.showMessage(ex);
            }
        }

        private void mnExportarParaPdf_Click(object sender, EventArgs e)
        {
            try
            {
                exportToPdf(grid, Text, null, Context.NomeDoAplicativo, true);
            }
            catch (Exception ex)
            {
                this.showMessage(ex);
            }
        }

        private void mnConsultarLancamentoContabil_Click(object sender, EventArgs e)
        {
            try
            {
                var indices = DataGridFacilities.SelectedIndexes(grid);
                // The upper bound Count - 2 leaves out the summary at Count - 1: with 10 freights
                // plus the summary, Count is 11 and the last valid index is 9. Only the first
                // selected index is used.
                ValidadorDeIndices.Valida(indices, filterManager.FilteredData.Count - 2, true);

                var item = filterManager.FilteredData[indices.First()];

                this.showWaitCursor();

                // The entry is looked up by the origin tag "FreteDeCompra" and the freight Id; a
                // null result is shown to the user as an error.
                var lancamento = WebserviceClients.Services.ContabilidadeGerencial.ConsultaLancamentoContabilPorOrigem(Login.SessionId, "FreteDeCompra", item.Id);

                if (lancamento == null)
                    throw new Exception("Lançamento não encontrado!");

                ApresentaLancamentoContabil(lancamento);
            }
            catch (Exception ex)
            {
                this.showMessage(ex);
            }
            finally
            {
                this.showDefaultCursor();
            }
        }

        private void mnSelecionarColunas_Click(object sender, EventArgs e)
        {
            // The column chooser is keyed by the form type name, the same key inicializa uses to
            // apply preferences; the grid is repainted only on OK.
            var frm = new FSelecionaColunas(GetType().Name, grid.Columns);
            if (frm.ShowDialog() != DialogResult.OK)
                return;

            grid.Refresh();
        }

        private void mnConsultarLog_Click(object sender, EventArgs e)
        {
            try
            {
                var indices = DataGridFacilities.SelectedIndexes(grid);
                // Same index rule as the accounting lookup, so the summary row cannot be chosen;
                // the log is queried by the first selected freight's Id.
                ValidadorDeIndices.Valida(indices, filterManager.FilteredData.Count - 2, true);

                var item = filterManager.FilteredData[indices.First()];

                var token = $"Conhecimento de transporte {item.Id}";

                ApresentaHistoricoDeTransacoes("CONHECIMENTOS DE TRANSPORTE", item.Id, token);
            }
            catch (Exception ex)
            {
                this.showMessage(ex);
            }
        }

        #endregion
    }
}
