/*
 * Lists purchase-order items from a web service for a period and two balance filters, with a
 * totals row appended at the end. Load runs inicializa and then carregaDados. carregaDados wraps
 * the response in a FilterManager and binds its FilteredData to the grid, then calculaTotais adds
 * or refreshes the single IsTotal row. The Filtrar menu items carry each column's DataPropertyName
 * in Tag, which is the key the FilterManager uses. The grid's formatting and painting handlers
 * blank some cells of the totals row and draw it in bold; the other toolbar actions export, sort,
 * pick columns or open the selected order.
 */
using Domain.service;
using ExcelUtility;
using Facilities.classes;
using GRBase.generico;
using GRBase.selecao;
using PdfUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WebserviceClients.Rest;

namespace ValnoVia {
    public partial class FRelatorioDeItensDeOrdensDeCompra : GenericFormChild {
        /// <summary>
        /// Replaced on every load, which drops any column filters chosen before.
        /// </summary>
        private FilterManager<DataTransfer.DTO.ItensDeOrdensDeCompraDTO.Item> filterManager;
        /// <summary>
        /// Bold font for the totals row, created on first paint and then reused.
        /// </summary>
        private System.Drawing.Font fonteDoTotal;

        public FRelatorioDeItensDeOrdensDeCompra() {
            InitializeComponent();
        }

        private void inicializa() {
            try {
                // Saved column preferences are applied before the filter menu is built, so hidden
                // columns get no filter entry. Columns shown later through Selecionar colunas stay
                // without one.
                PreferenciasDeColunasCache.AplicaPreferencias(this.GetType().Name, grid.Columns);

                grid.Columns["NomeDoAnoAgricola"].Visible = Facilities.Caches.Cache.ParametroDeSistemaCache.IsVerticalAgricola;
                // The dates default to one month ago through today but start unchecked, so the
                // first load sends no date limits.
                tbDataInicial.Value = DateTime.Today.AddMonths(-1);
                tbDataInicial.Checked = false;
                tbDataFinal.Value = DateTime.Today;
                tbDataFinal.Checked = false;

                foreach (DataGridViewColumn column in grid.Columns) {
                    if (!column.Visible)
                        continue;

                    ToolStripItem item = btFiltrar.DropDownItems.Add(column.HeaderText);
                    item.Tag = column.DataPropertyName;
                }
            } catch (Exception ex) {
                showMessage(ex);
            } finally {
                showDefaultCursor();
            }
        }

        private bool validaFiltros() {
            // The 365-day check compares the picker values even when their boxes are unchecked.
            // Example: initial 01/01 and final 01/03 of the next year are 424 days apart, so the
            // load is refused.
            if (tbDataInicial.Checked && tbDataFinal.Checked && tbDataInicial.Value > tbDataFinal.Value) {
                addMessage("A data inicial não pode ser superior a data final!");
            } else if (tbDataFinal.Value > tbDataInicial.Value.AddDays(365)) {
                addMessage("O período informado não pode ultrapassar 365 dias!");
            }

            if (hasMessages()) {
                showMessages();
                return false;
            }

            return true;
        }

        private void carregaDados() {
            try {
                showWaitCursor();
                // Each date is sent with its Checked flag, so the service gets both the value and
                // whether to use it.
                var response = WebserviceClients.Services.Compras.ListaItensDeOrdemDeCompra(Login.SessionId, this.tbDataInicial.Checked, this.tbDataInicial.Value, this.tbDataFinal.Checked, this.tbDataFinal.Value, this.chkComSaldo.Checked, this.chkSemSaldo.Checked);

                this.filterManager = new FilterManager<DataTransfer.DTO.ItensDeOrdensDeCompraDTO.Item>(response.Itens);
                this.grid.DataSource = this.filterManager.FilteredData;
                calculaTotais();
            } catch (Exception ex) {
                showMessage(ex);
            } finally {
                showDefaultCursor();
            }
        }

        private void calculaTotais() {
            // Reuses an existing totals row if FilteredData still holds one, so repeated calls
            // never add a second.
            var linha = filterManager.FilteredData.Where(item => item.IsTotal).FirstOrDefault();
            if (linha == null) {
                linha = new DataTransfer.DTO.ItensDeOrdensDeCompraDTO.Item() {
                    IsTotal = true,
                };
                filterManager.FilteredData.Add(linha);
            }

            var itens = filterManager.FilteredData.Where(item => !item.IsTotal).ToList();
            // If the items use more than one unit, the quantities are not summed and are shown as
            // 0. Example: kg and L items give 0, while two kg items of 5 and 3 give 8. Money
            // columns are always summed.
            var multiplasUnidadesDeMedida = itens.Select(item => item.AbreviaturaDaUnidadeDeMedida).Distinct().Count() > 1;

            linha.QuantidadePedida = multiplasUnidadesDeMedida ? 0 : itens.Sum(item => item.QuantidadePedida);
            linha.QuantidadeRecebida = multiplasUnidadesDeMedida ? 0 : itens.Sum(item => item.QuantidadeRecebida);

            linha.ValorBruto = itens.Sum(item => item.ValorBruto);
            linha.ValorDoDesconto = itens.Sum(item => item.ValorDoDesconto);
            linha.ValorLiquido = itens.Sum(item => item.ValorLiquido);
            linha.ValorDaMercadoriaRecebida = itens.Sum(item => item.ValorDaMercadoriaRecebida);

            // Tells the binding that the totals row changed, so the grid redraws it with the new
            // sums.
            filterManager.FilteredData.ResetItem(filterManager.FilteredData.IndexOf(linha));
        }

        /// <summary>
        /// The keys are padded with spaces so the labels line up in the PDF header. An unchecked
        /// date is described as Qualquer.
        /// </summary>
        private Dictionary<string, string> DescricaoDosFiltros() {
            return new Dictionary<string, string>
                        {
                            { "Data inicial:           ", tbDataInicial.Checked ? tbDataInicial.Value.ToString("dd/MM/yyyy") : "Qualquer" },
                            { "Data final:             ", tbDataFinal.Checked ? tbDataFinal.Value.ToString("dd/MM/yyyy") : "Qualquer" },
                            { "Com saldo a receber:    ", chkComSaldo.Checked ? "Sim" : "Não" },
                            { "Totalmente recebidas:   ", chkSemSaldo.Checked ? "Sim" : "Não" },
                        };
        }

        #region Eventos

        private void FRelatorioDeItensDeOrdensDeCompra_Load(object sender, EventArgs e) {
            inicializa();
            carregaDados();
        }

        private void FRelatorioDeItensDeOrdensDeCompra_KeyDown(object sender, KeyEventArgs e) {
            // F5 reloads through the same handler as the Atualizar button.
            if (e.KeyCode == Keys.F5) btAtualizar_Click(btAtualizar, null);
            if (e.KeyCode == Keys.Escape) Close();
        }

        private void mnExportarParaExcel_Click(object sender, EventArgs e) {
            showWaitCursor();
            // Exports the grid as currently shown, with the application name and the form title.
            XlsViewer.View(grid, Presentation.Infra.Context.Context.NomeDoAplicativo, this.Text);
            showDefaultCursor();
        }

        private void mnExportarParaPdf_Click(object sender, EventArgs e) {
            try {
                using (var configura = new FConfiguraImpressao()) {
                    if (configura.ShowDialog() != DialogResult.OK) return;

                    showWaitCursor();
                    int papel = configura.cbPapel.SelectedIndex;
                    // Landscape only when the orientation text is exactly Paisagem; the paper is
                    // passed as the combo's index.
                    bool paisagem = configura.cbOrientacao.Text == "Paisagem";

                    var conteudo = PdfBuilder.Build(papel, grid, Text, DescricaoDosFiltros(), Presentation.Infra.Context.Context.NomeDoAplicativo, paisagem, false);
                    var filePath = FileWriter.Write(conteudo);

                    PdfViewer.View(filePath);
                }
            } catch (Exception ex) {
                showMessage(ex);
            } finally {
                showDefaultCursor();
            }
        }

        /// <summary>
        /// Reloads without validaFiltros, unlike OK, so the period limits are not checked here.
        /// </summary>
        private void btAtualizar_Click(object sender, EventArgs e) {
            carregaDados();
        }

        private void grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e) {
            if (e.RowIndex < 0) return;
            if (!((DataTransfer.DTO.ItensDeOrdensDeCompraDTO.Item)grid.Rows[e.RowIndex].DataBoundItem).IsTotal) return;

            var column = grid.Columns[e.ColumnIndex];
            // On the totals row, the order, unit-price and date columns show empty text; the other
            // columns show the row's values.
            if (column.DataPropertyName == "IdOrdem" || column.DataPropertyName == "PrecoUnitario" || column.DataPropertyName == "DataDeElaboracao") {
                e.Value = "";
            }
        }

        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
            if (e.RowIndex < 0) return;
            if (!((DataTransfer.DTO.ItensDeOrdensDeCompraDTO.Item)grid.Rows[e.RowIndex].DataBoundItem).IsTotal) return;
            // The totals row is drawn in bold with the grid's default font name and size, one font for every paint.
            e.CellStyle.Font = fonteDoTotal ?? (fonteDoTotal = new System.Drawing.Font(grid.DefaultCellStyle.Font.Name, grid.DefaultCellStyle.Font.Size, System.Drawing.FontStyle.Bold));
        }

        private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            // Sorts by the clicked column's DataPropertyName rather than by its Name.
            SortGrid<DataTransfer.DTO.ItensDeOrdensDeCompraDTO.Item>(grid, grid.Columns[e.ColumnIndex].DataPropertyName, 1);
        }

        private void btFiltrar_DropDownOpening(object sender, EventArgs e) {
            foreach (ToolStripItem item in btFiltrar.DropDownItems)
                item.Image = filterManager.IsFiltered(item.Tag as string) ? imageList.Images[0] : null;
        }

        private void btFiltrar_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            var originalOptions = filterManager.GetOptions(e.ClickedItem.Tag as string);
            // The dialog edits a clone, so a cancelled dialog leaves the active filter options
            // untouched.
            var editableOptions = CloneObject<Domain.selectable.SelectableList>.Clone(originalOptions);
            var form = new FSelecionaOpcoes(editableOptions);
            form.ShowDialog();
            form.Dispose();
            if (form.DialogResult != DialogResult.OK) return;
            // On OK the edits are copied back into the original options, then filters are
            // reapplied, the grid is rebound and sorted, and totals are recomputed over the
            // filtered rows only.
            CloneObject<Domain.selectable.SelectableList>.Clone(editableOptions, ref originalOptions);
            filterManager.ApplyFilters();
            grid.DataSource = filterManager.FilteredData;
            SortGrid<DataTransfer.DTO.ItensDeOrdensDeCompraDTO.Item>(grid, 1);
            calculaTotais();
        }

        private void btSelecionarColunas_Click(object sender, EventArgs e) {
            using (var form = new FSelecionaColunas(this.GetType().Name, grid.Columns)) {
                if (form.ShowDialog() != DialogResult.OK) return;
            }
            // Repaints the grid after the dialog, which was given the grid's columns and the
            // form's type name.
            grid.Refresh();
        }

        private void btOk_Click(object sender, EventArgs e) {
            if (!validaFiltros()) return;
            carregaDados();
        }

        private void btConsultarOrdem_Click(object sender, EventArgs e) {
            try {
                // With no selected row, or the totals row selected, nothing is fetched or opened.
                if (grid.SelectedRows.Count == 0) return;
                var linha = (DataTransfer.DTO.ItensDeOrdensDeCompraDTO.Item)grid.SelectedRows[0].DataBoundItem;
                if (linha.IsTotal) return;

                showWaitCursor();
                // Fetches the full order by the row's IdOrdem. The wait cursor is reset before the
                // modal view opens.
                var ordemDeCompra = RestClient.Get<DataTransfer.DTO.OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", linha.IdOrdem);
                showDefaultCursor();

                var view = new ValnoVia.Views.OrdemDeCompraView(ordemDeCompra, true);
                // The view is owned by this form and disposed once its modal dialog closes.
                view.Owner = this;
                view.ShowDialog();
                view.Dispose();
            } catch (Exception ex) {
                showMessage(ex);
            } finally {
                showDefaultCursor();
            }
        }

        private void btConsultarEntregas_Click(object sender, EventArgs e) {
            if (grid.SelectedRows.Count == 0) return;
            var linha = (DataTransfer.DTO.ItensDeOrdensDeCompraDTO.Item)grid.SelectedRows[0].DataBoundItem;
            // Rows without an IdItemDeOrdem open nothing. This handler has no try/catch, unlike
            // the order lookup.
            if (!linha.IdItemDeOrdem.HasValue) return;
            var view = new ValnoVia.Views.DetalhamentoDeEntregasView(linha.IdItemDeOrdem.Value, linha.NomeDoItem);
            view.ShowDialog();
            view.Dispose();
        }

        #endregion

    }
}
