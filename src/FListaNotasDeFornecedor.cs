/*
 * A modal form with a read-only grid that binds to the view model's Notas on Load, through
 * AtribuiDataSources. Its only action is closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Facilities.classes;
using GRBase.generico;

namespace ValnoVia
{
    /// <summary>
    /// Read-only list of the supplier's invoices with a number similar to the one typed in the invoice editor,
    /// so the user sees a possible duplicate before saving.
    /// </summary>
    public class FListaNotasDeFornecedor : GenericFormModal
    {
        private readonly FListaNotasDeFornecedorVM vm;
        private DataGridView gridNotas;
        private Button btFechar;
        private Panel panelBotoes;

        public FListaNotasDeFornecedor(FListaNotasDeFornecedorVM vm) : base()
        {
            InitializeComponent();
            // vm is assigned after InitializeComponent, which is fine because the grid is bound
            // only on Load.
            this.vm = vm;
        }

        public override void AtribuiDataSources()
        {
            gridNotas.DataSource = vm.Notas;
        }

        private void view_Load(object sender, EventArgs e)
        {
            AtribuiDataSources();
        }

        private void btFechar_Click(object sender, EventArgs e)
        {
            // The same button is both AcceptButton and CancelButton, so Enter and Esc both close
            // the form.
            Fecha(false);
        }

        private void InitializeComponent()
        {
            gridNotas = new DataGridView();
            panelBotoes = new Panel();
            btFechar = new Button();
            ((System.ComponentModel.ISupportInitialize)gridNotas).BeginInit();
            panelBotoes.SuspendLayout();
            SuspendLayout();
            gridNotas.AllowUserToAddRows = false;
            gridNotas.AllowUserToDeleteRows = false;
            gridNotas.AllowUserToResizeRows = false;
            gridNotas.AutoGenerateColumns = false;
            gridNotas.BackgroundColor = Color.White;
            gridNotas.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
            gridNotas.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            gridNotas.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            gridNotas.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("NumeroNotaFiscal", "Número", "#,##0", DataGridViewContentAlignment.MiddleRight, 80),
                DataGridFacilities.Coluna("SerieNotaFiscal", "Série", null, DataGridViewContentAlignment.MiddleCenter, 50),
                DataGridFacilities.Coluna("DataDeEmissao", "Emissão", "dd/MM/yyyy", DataGridViewContentAlignment.MiddleCenter, 80),
                DataGridFacilities.Coluna("DataDeEntrada", "Entrada", "dd/MM/yyyy", DataGridViewContentAlignment.MiddleCenter, 80),
                DataGridFacilities.Coluna("ValorLiquido", "Valor líquido", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 0)});
            gridNotas.Dock = DockStyle.Fill;
            gridNotas.GridColor = SystemColors.ControlLight;
            gridNotas.Name = "gridNotas";
            gridNotas.ReadOnly = true;
            gridNotas.RowHeadersVisible = false;
            gridNotas.RowTemplate.Height = 18;
            gridNotas.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            btFechar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btFechar.Location = new Point(332, 5);
            btFechar.Name = "btFechar";
            btFechar.Size = new Size(85, 25);
            btFechar.Text = "Fechar";
            btFechar.Click += btFechar_Click;
            panelBotoes.Controls.Add(btFechar);
            panelBotoes.Dock = DockStyle.Bottom;
            panelBotoes.Height = 36;
            panelBotoes.Name = "panelBotoes";
            AcceptButton = btFechar;
            CancelButton = btFechar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(424, 220);
            Controls.Add(gridNotas);
            Controls.Add(panelBotoes);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FListaNotasDeFornecedor";
            ShowIcon = false;
            Text = "Notas do fornecedor com números semelhantes";
            Load += view_Load;
            ((System.ComponentModel.ISupportInitialize)gridNotas).EndInit();
            panelBotoes.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
