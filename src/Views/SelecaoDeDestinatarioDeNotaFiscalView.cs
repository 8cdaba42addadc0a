/*
 * Shows the recipient CNPJ/CPF and state registration read from the NF-e, and lists the companies
 * given to the constructor. The current row becomes the selected company when OK or a double-click
 * closes the dialog. A double-click runs the same path as OK, so an empty grid gives the same
 * warning either way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.classes;
using GRBase.generico;
using Infra.TypeExtension;

namespace ValnoVia.Views
{
    /// <summary>
    /// Picks the receiving company of an imported NF-e: shows the recipient as the XML names it
    /// (CNPJ/CPF and state registration) and lists the companies offered.
    /// </summary>
    public class SelecaoDeDestinatarioDeNotaFiscalView : GenericFormModal
    {
        private readonly List<EmpresaDTO> empresas;
        private readonly DestinatarioDeNotaFiscalDTO destinatario;
        private DataGridView gridEmpresas;
        private Label lbDestinatario;
        private Button btOk;
        private Button btCancelar;

        public SelecaoDeDestinatarioDeNotaFiscalView(List<EmpresaDTO> empresas, DestinatarioDeNotaFiscalDTO destinatario) : base()
        {
            this.empresas = empresas;
            this.destinatario = destinatario;
            InitializeComponent();
        }

        public EmpresaDTO DestinatarioSelecionado { get; private set; }

        private void view_Load(object sender, EventArgs e)
        {
            // A null destinatario leaves both values blank, because the ?. chain yields null.
            lbDestinatario.Text = $"Destinatário na nota: CNPJ/CPF {destinatario?.CnpjCpf.FormataCnpjCpf()}   Inscrição estadual {destinatario?.InscricaoEstadual}";
            gridEmpresas.DataSource = empresas;
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // CurrentRow is null when the list is empty.
            if (gridEmpresas.CurrentRow == null)
            {
                showInfo("Selecione a empresa destinatária!");
                return;
            }
            // DataBoundItem is the EmpresaDTO from the list bound at Load.
            DestinatarioSelecionado = (EmpresaDTO)gridEmpresas.CurrentRow.DataBoundItem;
            Fecha(true);
        }

        private void gridEmpresas_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header double-clicks (row -1) are ignored.
            if (e.RowIndex >= 0) btOk_Click(btOk, EventArgs.Empty);
        }

        /// <summary>
        /// The grid is added before the label and the button panel, so those dock first and the
        /// grid fills the space that remains.
        /// </summary>
        private void InitializeComponent()
        {
            lbDestinatario = new Label { Dock = DockStyle.Top, Height = 28, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(6, 0, 0, 0) };
            gridEmpresas = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)gridEmpresas).BeginInit();
            SuspendLayout();
            gridEmpresas.AllowUserToAddRows = false;
            gridEmpresas.AllowUserToDeleteRows = false;
            gridEmpresas.AllowUserToResizeRows = false;
            gridEmpresas.AutoGenerateColumns = false;
            gridEmpresas.BackgroundColor = SystemColors.Window;
            gridEmpresas.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("Nome", "Empresa", null, DataGridViewContentAlignment.MiddleLeft, 0),
                DataGridFacilities.Coluna("RazaoSocial", "Razão social", null, DataGridViewContentAlignment.MiddleLeft, 220),
                DataGridFacilities.Coluna("CnpjCpf", "CNPJ/CPF", null, DataGridViewContentAlignment.MiddleCenter, 130)});
            gridEmpresas.Dock = DockStyle.Fill;
            gridEmpresas.MultiSelect = false;
            gridEmpresas.Name = "gridEmpresas";
            gridEmpresas.ReadOnly = true;
            gridEmpresas.RowHeadersVisible = false;
            gridEmpresas.RowTemplate.Height = 18;
            gridEmpresas.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridEmpresas.CellDoubleClick += gridEmpresas_CellDoubleClick;
            btOk = new Button { Text = "OK", Size = new Size(80, 25) };
            btOk.Click += btOk_Click;
            btCancelar = new Button { Text = "Cancelar", Size = new Size(80, 25), DialogResult = DialogResult.Cancel };
            var botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            botoes.Controls.AddRange(new Control[] { btCancelar, btOk });
            AcceptButton = btOk;
            CancelButton = btCancelar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(640, 280);
            Controls.Add(gridEmpresas);
            Controls.Add(lbDestinatario);
            Controls.Add(botoes);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SelecaoDeDestinatarioDeNotaFiscalView";
            ShowIcon = false;
            Text = "Selecione a empresa destinatária da nota";
            Load += view_Load;
            ((System.ComponentModel.ISupportInitialize)gridEmpresas).EndInit();
            ResumeLayout(false);
        }
    }
}
