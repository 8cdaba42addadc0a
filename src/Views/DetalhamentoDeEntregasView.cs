/*
 * Shows the deliveries of one purchase-order item in a read-only grid titled with the item's stock
 * name. The view model's Entregas list feeds the grid directly, and rows of type Sumario are drawn
 * in bold.
 */
using System;
using System.Windows.Forms;
using Facilities.classes;
using GRBase.generico;
using ValnoVia.ViewModels;

namespace ValnoVia.Views
{
    public class DetalhamentoDeEntregasView : GenericFormModal
    {
        private readonly DetalhamentoDeEntregasViewModel viewModel;
        private DataGridView gridEntregas;

        public DetalhamentoDeEntregasView(int idItemDeOrdemDeCompra, string nomeDoItemDeEstoque) : base()
        {
            InitializeComponent();
            viewModel = new DetalhamentoDeEntregasViewModel(this, idItemDeOrdemDeCompra, nomeDoItemDeEstoque);
            Text = viewModel.NomeDoItemDeEstoque;
        }

        public override void AtribuiDataBindings()
        {
            gridEntregas.DataSource = viewModel.Entregas;
        }

        private void view_Load(object sender, EventArgs e)
        {
            AtribuiDataBindings();
        }

        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) Close();
        }

        private void gridEntregas_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells have a negative row index and would not map to an item in Entregas.
            if (e.RowIndex < 0) return;
            // The painted row index is used directly as an index into Entregas, so the grid must
            // stay unsorted and bound to that same list.
            if (viewModel.Entregas[e.RowIndex] is DetalhamentoDeEntregasViewModel.Sumario)
                e.CellStyle.Font = Fontes.Bold;
        }

        private void InitializeComponent()
        {
            gridEntregas = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)gridEntregas).BeginInit();
            SuspendLayout();
            gridEntregas.AllowUserToAddRows = false;
            gridEntregas.AllowUserToDeleteRows = false;
            gridEntregas.AllowUserToResizeRows = false;
            gridEntregas.AutoGenerateColumns = false;
            gridEntregas.BackgroundColor = System.Drawing.Color.White;
            gridEntregas.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
            gridEntregas.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            gridEntregas.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.WhiteSmoke;
            gridEntregas.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            gridEntregas.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("DataDaNotaFiscal", "Data", "dd/MM/yyyy", DataGridViewContentAlignment.MiddleCenter, 80),
                DataGridFacilities.Coluna("NumeroESerieDaNotaFiscal", "Nota fiscal", null, DataGridViewContentAlignment.MiddleCenter, 80),
                DataGridFacilities.Coluna("NomeDoLocalDeArmazenagem", "Local de armazenagem", null, DataGridViewContentAlignment.MiddleLeft, 0),
                DataGridFacilities.Coluna("Quantidade", "Quantidade", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 90),
                DataGridFacilities.Coluna("ValorUnitario", "Valor unitário", "#,##0.00##", DataGridViewContentAlignment.MiddleRight, 90),
                DataGridFacilities.Coluna("Valor", "Valor", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 90),
                DataGridFacilities.Coluna("ValorDesconto", "Desconto", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 80),
                DataGridFacilities.Coluna("ValorLiquido", "Valor líquido", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 90)});
            gridEntregas.Dock = DockStyle.Fill;
            gridEntregas.GridColor = System.Drawing.SystemColors.ControlLight;
            gridEntregas.Name = "gridEntregas";
            gridEntregas.ReadOnly = true;
            gridEntregas.RowHeadersVisible = false;
            gridEntregas.RowTemplate.Height = 18;
            gridEntregas.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridEntregas.CellPainting += gridEntregas_CellPainting;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(820, 300);
            Controls.Add(gridEntregas);
            Font = new System.Drawing.Font("Tahoma", 8.25F);
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DetalhamentoDeEntregasView";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Load += view_Load;
            KeyDown += view_KeyDown;
            ((System.ComponentModel.ISupportInitialize)gridEntregas).EndInit();
            ResumeLayout(false);
        }
    }
}
