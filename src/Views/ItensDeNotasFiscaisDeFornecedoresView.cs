/*
 * Lists the items of suppliers' invoices in a grid bound to the view model's Itens list, with a
 * toolbar for period, refresh, column filter and free-text search. Every toolbar or grid action is
 * forwarded to ItensDeNotasFiscaisDeFornecedoresViewModel, and the form only keeps the header
 * glyphs, the period caption and the totals-row look in step. The totals row is identified only by
 * being the last row, so the painting and formatting handlers depend on the view model keeping it
 * there.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.classes;
using GRBase.generico;
using ValnoVia.Interfaces;
using ValnoVia.ViewModels;

namespace ValnoVia.Views
{
    // The items of the suppliers' invoices entered in the period, with the totals row (vm.Total) last; a double click
    // opens the item's invoice in the 041 editor.
    public class ItensDeNotasFiscaisDeFornecedoresView : GenericFormChild, IItensDeNotaFiscalDeFornecedoresView
    {
        /// <summary>
        /// These must match the grid columns' DataPropertyName values; any column not listed is
        /// blanked on the totals row.
        /// </summary>
        private static readonly string[] colunasTotalizadas = { "ValorBruto", "ValorAcrescimosEDescontos", "ValorRateioFrete", "ValorFinalLiquido" };
        private readonly ItensDeNotasFiscaisDeFornecedoresViewModel viewModel;

        public ItensDeNotasFiscaisDeFornecedoresView()
        {
            InitializeComponent();
            viewModel = new ItensDeNotasFiscaisDeFornecedoresViewModel(this);
            // Only the period description is observed; list changes reach the grid through its
            // data source.
            viewModel.PropertyChanged += (s, e) => { if (e.PropertyName == "DescricaoDoPeriodo") atualizaPeriodo(); };
        }

        public bool ApresentaNota(NotaFiscalDeCompraDTO nota, bool modoConsulta)
        {
            using (var view = new NotaFiscalDeCompraView(nota, modoConsulta))
            {
                // Shown modally without an owner; DialogResult is read before the using block
                // disposes the form.
                view.ShowDialog();
                return view.DialogResult == DialogResult.OK;
            }
        }

        private void atualizaPeriodo()
        {
            btPeriodo.Text = "Período: " + viewModel.DescricaoDoPeriodo;
        }

        // The search is cleared through the box, so the view model rebuilds its totals row before a reload or a filter.
        private void limpaBusca()
        {
            tbBusca.Text = string.Empty;
        }

        #region Eventos

        private void view_Load(object sender, EventArgs e)
        {
            // The view model's constructor does not load: the list is read here, once the grid is bound to it.
            grid.DataSource = viewModel.Itens;
            // The business-unit column is hidden or shown once, at load.
            NomeDaUnidadeDeNegocio.Visible = viewModel.UnidadeDeNegocioVisivel;
            // One filter entry per column, hidden ones included: "Data_de_emissão" becomes "Data
            // de emissão", and the Tag holds the property name used by FiltroAtivado and
            // FiltraItens.
            foreach (DataGridViewColumn coluna in grid.Columns)
                btFiltrar.DropDownItems.Add(coluna.HeaderText.Replace('_', ' ')).Tag = coluna.DataPropertyName;
            DataGridFacilities.WrapColumnHeaders(grid);
            // Sets the period caption before the first load, since no PropertyChanged has fired
            // yet.
            atualizaPeriodo();
            viewModel.CarregaItens();
        }

        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
                btAtualizar_Click(btAtualizar, null);
        }

        private void btAtualizar_Click(object sender, EventArgs e)
        {
            limpaBusca();
            viewModel.CarregaItens();
        }

        private void btPeriodo_Click(object sender, EventArgs e)
        {
            limpaBusca();
            viewModel.SelecionaPeriodo();
        }

        private void tbBusca_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke, so the view model re-filters as the user types.
            viewModel.TextoParaBusca = tbBusca.Text;
        }

        private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The list sorts itself keeping the totals row last; the same column again reverses the order.
            var coluna = grid.Columns[e.ColumnIndex];
            // The direction is taken from the glyph before the loop resets it: None or Descending
            // gives Ascending, and Ascending gives Descending.
            var ordem = coluna.HeaderCell.SortGlyphDirection == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            viewModel.OrdenaItens(coluna.DataPropertyName);
            foreach (DataGridViewColumn outra in grid.Columns)
                outra.HeaderCell.SortGlyphDirection = outra == coluna ? ordem : SortOrder.None;
        }

        private void btFiltrar_DropDownOpening(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in btFiltrar.DropDownItems.OfType<ToolStripMenuItem>())
                item.Checked = viewModel.FiltroAtivado(item.Tag as string);
        }

        private void btFiltrar_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The menu is closed before the reload so it does not stay open over the updated grid.
            btFiltrar.HideDropDown();
            limpaBusca();
            viewModel.FiltraItens(e.ClickedItem.Tag as string);
        }

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row -1 is the header; every other row, the totals row included, is passed to the
            // view model by index.
            if (e.RowIndex >= 0)
                viewModel.AcessaNota(e.RowIndex);
        }

        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Row -1 is the header, so only the last data row, the totals row, is painted bold.
            if (e.RowIndex >= 0 && e.RowIndex == grid.Rows.Count - 1)
                e.CellStyle.Font = Fontes.Bold;
        }

        private void grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // On the totals row only the summed columns show values.
            if (e.RowIndex < grid.Rows.Count - 1 || colunasTotalizadas.Contains(grid.Columns[e.ColumnIndex].DataPropertyName))
                return;
            // FormattingApplied stops the grid from applying the column format to the emptied
            // value.
            e.Value = "";
            e.FormattingApplied = true;
        }

        #endregion

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Disposed in Dispose together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ToolStrip toolBar;
        private ToolStripButton btPeriodo;
        private ToolStripButton btAtualizar;
        private ToolStripDropDownButton btFiltrar;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripLabel lbBusca;
        private ToolStripTextBox tbBusca;
        private DataGridView grid;
        /// <summary>
        /// Kept as a field so view_Load can set its visibility.
        /// </summary>
        private DataGridViewTextBoxColumn NomeDaUnidadeDeNegocio;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private static DataGridViewTextBoxColumn coluna(string propriedade, string titulo, string formato, int largura)
        {
            // A null format aligns left, a numeric pattern starting with "#" aligns right, and
            // anything else, such as "dd/MM/yyyy", is centred.
            var alinhamento = formato == null ? DataGridViewContentAlignment.MiddleLeft
                : formato.StartsWith("#") ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleCenter;
            var coluna = DataGridFacilities.Coluna(propriedade, titulo, formato, alinhamento, largura);
            // Programmatic mode keeps the grid from sorting by itself, so header clicks only raise
            // ColumnHeaderMouseClick for the view model to sort.
            coluna.SortMode = DataGridViewColumnSortMode.Programmatic;
            return coluna;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolBar = new ToolStrip();
            this.btPeriodo = new ToolStripButton();
            this.btAtualizar = new ToolStripButton();
            this.btFiltrar = new ToolStripDropDownButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.lbBusca = new ToolStripLabel();
            this.tbBusca = new ToolStripTextBox();
            this.grid = new DataGridView();
            this.NomeDaUnidadeDeNegocio = coluna("NomeDaUnidadeDeNegocio", "Unidade_de_negócio", null, 120);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.toolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolBar
            // 
            this.toolBar.AutoSize = false;
            this.toolBar.BackColor = System.Drawing.Color.LightSteelBlue;
            this.toolBar.GripStyle = ToolStripGripStyle.Hidden;
            this.toolBar.Items.AddRange(new ToolStripItem[] { this.btPeriodo, this.btAtualizar, this.btFiltrar, this.toolStripSeparator1, this.lbBusca, this.tbBusca });
            this.toolBar.Name = "toolBar";
            this.toolBar.Size = new System.Drawing.Size(1030, 50);
            // 
            // btPeriodo
            // 
            this.btPeriodo.Name = "btPeriodo";
            this.btPeriodo.Text = "Período";
            this.btPeriodo.ToolTipText = "Alterar o período (data de entrada)";
            this.btPeriodo.Click += new EventHandler(this.btPeriodo_Click);
            // 
            // btAtualizar
            // 
            this.btAtualizar.Name = "btAtualizar";
            this.btAtualizar.Text = "Atualizar";
            this.btAtualizar.ToolTipText = "Atualizar (F5)";
            this.btAtualizar.Click += new EventHandler(this.btAtualizar_Click);
            // 
            // btFiltrar
            // 
            this.btFiltrar.Name = "btFiltrar";
            this.btFiltrar.Text = "Filtrar";
            this.btFiltrar.DropDownOpening += new EventHandler(this.btFiltrar_DropDownOpening);
            this.btFiltrar.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.btFiltrar_DropDownItemClicked);
            // 
            // lbBusca, tbBusca
            // 
            this.lbBusca.Name = "lbBusca";
            this.lbBusca.Text = "Procurar:";
            this.tbBusca.Name = "tbBusca";
            this.tbBusca.TextBox.MinimumSize = new System.Drawing.Size(200, 0); // Mono lays a tool-strip box out at its preferred width, 0 when empty
            this.tbBusca.Size = new System.Drawing.Size(200, 25);
            this.tbBusca.TextChanged += new EventHandler(this.tbBusca_TextChanged);
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToOrderColumns = true;
            this.grid.AllowUserToResizeRows = false;
            this.grid.AutoGenerateColumns = false;
            this.grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grid.BorderStyle = BorderStyle.Fixed3D;
            this.grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
            this.grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.grid.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            this.grid.ColumnHeadersHeight = 45;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.Columns.AddRange(new DataGridViewColumn[] {
                coluna("IdNota", "Nota", "#", 55),
                coluna("NumeroNotaFiscal", "Nº_da_nota", "#", 70),
                coluna("DataDeEmissao", "Data_de_emissão", "dd/MM/yyyy", 75),
                coluna("DataDeEntrada", "Data_de_entrada", "dd/MM/yyyy", 75),
                coluna("NomeDaEmpresa", "Empresa", null, 180),
                coluna("NomeDoFornecedor", "Fornecedor", null, 200),
                coluna("SiglaDoEstadoDeOrigem", "UF", null, 35),
                coluna("NomeDoItemDeEstoque", "Item", null, 200),
                coluna("NomeDoGrupoDeEstoque", "Grupo", null, 130),
                coluna("Especificacoes", "Especificações", null, 150),
                coluna("Destino", "Destino", null, 80),
                coluna("AbreviaturaDaUnidadeDeMedida", "Un.", null, 40),
                coluna("Quantidade", "Quantidade", "#,##0.####", 80),
                coluna("ValorUnitario", "Valor_unitário_(R$)", "#,##0.00####", 85),
                coluna("ValorBruto", "Valor_bruto_(R$)", "#,##0.00", 90),
                coluna("ValorAcrescimosEDescontos", "Acréscimos_e_descontos_(R$)", "#,##0.00", 90),
                coluna("ValorRateioFrete", "Rateio_do_frete_(R$)", "#,##0.00", 85),
                coluna("ValorFinalLiquido", "Valor_líquido_(R$)", "#,##0.00", 90),
                coluna("NomeDoLocalDeArmazenagem", "Local_de_armazenagem", null, 150),
                this.NomeDaUnidadeDeNegocio,
                coluna("CodigoDeFrota", "Frota", null, 60),
                coluna("DescricaoDoImobilizado", "Imobilizado", null, 150),
                coluna("NomeDaContaDeDebito", "Conta_de_débito", null, 220),
                coluna("NomeDoCentroDeCusto", "Centro_de_custo", null, 130),
                coluna("IdOrdemDeCompra", "Ordem_de_compra", "#", 70)});
            this.grid.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
            this.grid.Dock = DockStyle.Fill;
            this.grid.GridColor = System.Drawing.SystemColors.ControlLight;
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.RowHeadersVisible = false;
            this.grid.RowTemplate.Height = 18;
            this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grid.ShowCellToolTips = false;
            this.grid.ShowEditingIcon = false;
            this.grid.StandardTab = true;
            this.grid.TabIndex = 0;
            this.grid.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.grid_ColumnHeaderMouseClick);
            this.grid.CellDoubleClick += new DataGridViewCellEventHandler(this.grid_CellDoubleClick);
            this.grid.CellPainting += new DataGridViewCellPaintingEventHandler(this.grid_CellPainting);
            this.grid.CellFormatting += new DataGridViewCellFormattingEventHandler(this.grid_CellFormatting);
            // 
            // ItensDeNotasFiscaisDeFornecedoresView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1030, 450);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.toolBar);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "ItensDeNotasFiscaisDeFornecedoresView";
            this.Text = "Itens de notas fiscais de fornecedores";
            this.Load += new EventHandler(this.view_Load);
            this.KeyDown += new KeyEventHandler(this.view_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.toolBar.ResumeLayout(false);
            this.toolBar.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
