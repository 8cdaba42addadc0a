/*
 * A toolbar-and-grid window over ComprasFrotasViewModel. Period, refresh, search, filter and sort
 * actions are forwarded to the view model, and its state is mirrored back: the period text through
 * PropertyChanged, the filter checks when the menu opens, and the sort glyphs after a header
 * click. The grid binds to the view model's Detalhes list, and its last row is painted bold.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Facilities.classes;
using GRBase.generico;
using ValnoVia.ViewModels;

namespace ValnoVia.Views
{
    // Fleet purchases of the period: one row per fleet purchase order, with the totals row (Rodape) last.
    public class ComprasFrotasView : GenericFormChild
    {
        private readonly ComprasFrotasViewModel viewModel;

        public ComprasFrotasView()
        {
            InitializeComponent();
            // The view model receives this form, so it is created only after InitializeComponent
            // has built the controls.
            viewModel = new ComprasFrotasViewModel(this);
            // Only later changes of the period arrive here; the initial text is set in view_Load.
            viewModel.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(ComprasFrotasViewModel.DescricaoDoPeriodo)) atualizaPeriodo(); };
        }

        private void atualizaPeriodo()
        {
            btPeriodo.Text = "Período: " + viewModel.DescricaoDoPeriodo;
        }

        #region Eventos

        private void view_Load(object sender, EventArgs e)
        {
            // The columns bind by DataPropertyName to the view model's rows; the filter menu keeps each column's property in Tag.
            grid.DataSource = viewModel.Detalhes;
            foreach (DataGridViewColumn coluna in grid.Columns)
                btFiltrar.DropDownItems.Add(coluna.HeaderText.Replace('_', ' ')).Tag = coluna.DataPropertyName;
            // Runs after the columns have been read for the menu, so the labels come from the
            // header text as written.
            DataGridFacilities.WrapColumnHeaders(grid);
            atualizaPeriodo();
        }

        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 reaches the form from any control because KeyPreview is set.
            if (e.KeyCode == Keys.F5)
                btAtualizar_Click(btAtualizar, null);
        }

        private void btAtualizar_Click(object sender, EventArgs e)
        {
            viewModel.AtualizaView();
        }

        private void btPeriodo_Click(object sender, EventArgs e)
        {
            viewModel.AlteraPeriodo();
        }

        private void tbBusca_TextChanged(object sender, EventArgs e)
        {
            viewModel.TextoBusca = tbBusca.Text;
        }

        private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The view model sorts its list keeping the totals row last; the same column again reverses the order.
            var coluna = grid.Columns[e.ColumnIndex];
            // The direction is worked out from the glyph before it changes. A column showing none
            // or descending becomes ascending, so the first click shows ascending and the second
            // shows descending.
            var ordem = coluna.HeaderCell.SortGlyphDirection == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            viewModel.Ordena(coluna.DataPropertyName);
            // Only the clicked column keeps a glyph; all others are reset to none.
            foreach (DataGridViewColumn outra in grid.Columns)
                outra.HeaderCell.SortGlyphDirection = outra == coluna ? ordem : SortOrder.None;
        }

        private void btFiltrar_DropDownOpening(object sender, EventArgs e)
        {
            // The checks are rebuilt from the view model each time the menu opens, so they follow
            // any filter change made elsewhere.
            foreach (ToolStripMenuItem item in btFiltrar.DropDownItems.OfType<ToolStripMenuItem>())
                item.Checked = viewModel.FiltroAtivado(item.Tag as string);
        }

        private void btFiltrar_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The menu is closed before filtering begins.
            btFiltrar.HideDropDown();
            viewModel.Filtra(e.ClickedItem.Tag as string);
            if (tbBusca.Text.Length > 0)
            {
                // Filtering drops the search (the view model clears its text), so the box follows.
                tbBusca.TextChanged -= tbBusca_TextChanged;
                tbBusca.Text = string.Empty;
                tbBusca.TextChanged += tbBusca_TextChanged;
            }
        }

        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // RowIndex is -1 for header cells, so only the last data row, the totals row, is bold.
            if (e.RowIndex >= 0 && e.RowIndex == grid.Rows.Count - 1)
                e.CellStyle.Font = Fontes.Bold;
        }

        #endregion

        #region Código gerado pelo Windows Form Designer

        private System.ComponentModel.IContainer components = null;
        private ToolStrip toolBar;
        private ToolStripButton btPeriodo;
        private ToolStripButton btAtualizar;
        private ToolStripDropDownButton btFiltrar;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripLabel lbBusca;
        private ToolStripTextBox tbBusca;
        private DataGridView grid;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Formats starting with "#" are right-aligned, other formats such as dates are centred,
        /// and columns with no format are left-aligned.
        /// </summary>
        private static DataGridViewTextBoxColumn coluna(string propriedade, string titulo, string formato, int largura)
        {
            var alinhamento = formato == null ? DataGridViewContentAlignment.MiddleLeft
                : formato.StartsWith("#") ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleCenter;
            var coluna = DataGridFacilities.Coluna(propriedade, titulo, formato, alinhamento, largura);
            // Programmatic mode stops the grid from sorting by itself on a header click; sorting
            // comes only from the view model, while the glyph can still be set in code.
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
            this.btPeriodo.ToolTipText = "Alterar o período";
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
                coluna("IdOrdemDeCompra", "Ordem_de_compra", "#", 70),
                coluna("DataDeElaboracao", "Data_de_elaboração", "dd/MM/yyyy", 80),
                coluna("NumeroDaOS", "Nº_da_OS", null, 70),
                coluna("Situacao", "Situação", null, 120),
                coluna("NumeroDoOrcamento", "Nº_do_orçamento", null, 80),
                coluna("NomeDoCliente", "Cliente", null, 180),
                coluna("NomeDoFornecedor", "Fornecedor", null, 220),
                coluna("FormaDeLancamentoDosRebates", "Lançamento_dos_rebates", null, 100),
                coluna("ValorBrutoDosMateriais", "Materiais_Bruto_(R$)", "#,##0.00", 90),
                coluna("ValorRebateDosMateriais", "Materiais_Rebate_(R$)", "#,##0.00", 90),
                coluna("PercentagemRebateDosMateriais", "Materiais_Rebate_(%)", "#,##0.00", 70),
                coluna("ValorLiquidoDosMateriais", "Materiais_Líquido_(R$)", "#,##0.00", 90),
                coluna("ValorBrutoDosServicos", "Serviços_Bruto_(R$)", "#,##0.00", 90),
                coluna("ValorRebateDosServicos", "Serviços_Rebate_(R$)", "#,##0.00", 90),
                coluna("PercentagemRebateDosServicos", "Serviços_Rebate_(%)", "#,##0.00", 70),
                coluna("ValorLiquidoDosServicos", "Serviços_Líquido_(R$)", "#,##0.00", 90),
                coluna("ValorBrutoTotal", "Total_Bruto_(R$)", "#,##0.00", 90),
                coluna("ValorRebateTotal", "Total_Rebate_(R$)", "#,##0.00", 90),
                coluna("PercentagemRebateTotal", "Total_Rebate_(%)", "#,##0.00", 70),
                coluna("ValorLiquidoTotal", "Total_Líquido_(R$)", "#,##0.00", 90)});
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
            this.grid.CellPainting += new DataGridViewCellPaintingEventHandler(this.grid_CellPainting);
            // 
            // ComprasFrotasView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1030, 420);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.toolBar);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "ComprasFrotasView";
            this.Text = "Compras frotas";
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
