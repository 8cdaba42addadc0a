/*
 * Edits an invoice's tax withholdings in place. The grid is bound to a BindingList that wraps the
 * DTO's own item list, so an edited percentage or value changes the DTO's items at once, whether
 * OK or Cancel closes the form. OK writes back only the base and the total. A change to the base
 * recomputes every tax that has a percentage. A new percentage recomputes only its own row. The
 * total label is refreshed after either change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.classes;
using GRBase.generico;

namespace ValnoVia.Views
{
    /// <summary>
    /// Edits the invoice's tax withholdings in place: one base for all taxes (the suggested base, products less item
    /// discounts, when none is set yet), each tax's percentage giving its value (the value can be typed too), and the total.
    /// Read-only mode only shows them.
    /// </summary>
    public class RetencoesDeImpostosCompraView : GenericFormModal
    {
        private readonly NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO retencoes;
        private readonly bool modoConsulta;
        /// <summary>
        /// Wraps retencoes.Itens instead of copying it, so these are the DTO's own RetencaoDTO
        /// objects.
        /// </summary>
        private readonly BindingList<NotaFiscalDeCompraDTO.RetencaoDTO> itens;
        /// <summary>
        /// Holds the base last used for computing. It starts at the stored base, not the suggested
        /// one. When the suggested base is shown (stored 0, suggested 1000), the first validation
        /// sees 1000 ≠ 0 and fills in the values from the percentages.
        /// </summary>
        private decimal baseCalculada;
        private Label lbBase;
        private TextBox tbBaseDeCalculo;
        private DataGridView gridRetencoes;
        private Label lbRotuloTotal;
        private Label lbValorTotal;
        private Button btOk;
        private Button btCancelar;

        public RetencoesDeImpostosCompraView(NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO retencoes, decimal provavelValorDaBaseDeCalculo, bool modoConsulta) : base()
        {
            InitializeComponent();
            this.retencoes = retencoes;
            this.modoConsulta = modoConsulta;
            // The list is created before it is wrapped, so the BindingList and the DTO share the
            // same list.
            if (retencoes.Itens == null) retencoes.Itens = new List<NotaFiscalDeCompraDTO.RetencaoDTO>();
            itens = new BindingList<NotaFiscalDeCompraDTO.RetencaoDTO>(retencoes.Itens);
            // The suggested base is used only when editing and no base is stored. Read-only mode
            // shows the stored base even when it is 0.
            var valorDaBase = retencoes.ValorDaBaseDeCalculo == 0 && !modoConsulta ? provavelValorDaBaseDeCalculo : retencoes.ValorDaBaseDeCalculo;
            tbBaseDeCalculo.Text = valorDaBase.ToString("#,##0.00");
            baseCalculada = retencoes.ValorDaBaseDeCalculo;
        }

        public override void AtribuiDataSources()
        {
            gridRetencoes.DataSource = itens;
        }

        public override void AplicaModoConsulta()
        {
            AplicaModoConsulta(this);
            btCancelar.Visible = true;
            btCancelar.Text = "Fechar";
            // In read-only mode, the Cancel button is shown as Fechar and becomes the Enter-key
            // target.
            AcceptButton = btCancelar;
        }

        /// <summary>
        /// Text that fails to parse with the current culture counts as a base of 0.
        /// </summary>
        private decimal valorDaBase => decimal.TryParse(tbBaseDeCalculo.Text, out var valor) ? valor : 0;

        private void atualizaTotal()
        {
            lbValorTotal.Text = itens.Sum(r => r.Valor).ToString("#,##0.00");
        }

        private void calcula(NotaFiscalDeCompraDTO.RetencaoDTO retencao)
        {
            // Example: a base of 333.33 at 1.5% gives 4.99995, which rounds to 5.00.
            retencao.Valor = decimal.Round(valorDaBase * retencao.Percentagem / 100, 2);
        }

        private void view_Load(object sender, EventArgs e)
        {
            // The data source is bound before read-only mode is applied, and the total is computed
            // last, from the bound items.
            AtribuiDataSources();
            if (modoConsulta) AplicaModoConsulta();
            atualizaTotal();
        }

        private void tbBaseDeCalculo_Validated(object sender, EventArgs e)
        {
            // A changed base recomputes the taxes that have a percentage.
            tbBaseDeCalculo.Text = valorDaBase.ToString("#,##0.00");
            // The text is rewritten before the comparison. Returning when the base is unchanged
            // keeps values typed directly from being overwritten.
            if (valorDaBase == baseCalculada) return;
            baseCalculada = valorDaBase;
            // Rows with a 0 percentage keep whatever value was typed.
            foreach (var retencao in itens.Where(r => r.Percentagem != 0)) calcula(retencao);
            // Refreshes the grid so the values that calcula set are shown.
            itens.ResetBindings();
            atualizaTotal();
        }

        private void gridRetencoes_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A row index of -1 is the header, which has no item.
            if (e.RowIndex < 0) return;
            // A new percentage sets the tax's value from the base; a value typed directly is kept as typed.
            if (gridRetencoes.Columns[e.ColumnIndex].DataPropertyName == "Percentagem")
            {
                // The grid is bound to itens and cannot add rows, so a grid row index is also an
                // index into itens.
                calcula(itens[e.RowIndex]);
                gridRetencoes.InvalidateRow(e.RowIndex);
            }
            atualizaTotal();
        }

        private void gridRetencoes_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            showMessage("Valor inválido!");
            // Cancelling the error keeps the cell in edit until a valid value is entered.
            e.Cancel = true;
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited so that its CellValueChanged runs before the
            // checks below.
            gridRetencoes.EndEdit();
            // Pressing Enter triggers OK without leaving the text box, so Validated may not have
            // run. This call applies a changed base first.
            tbBaseDeCalculo_Validated(tbBaseDeCalculo, EventArgs.Empty);
            // Nothing is written to retencoes when this check fails. Edits already made to the
            // rows stay in place.
            if (itens.Any(r => r.Percentagem < 0 || r.Valor < 0))
            {
                showMessage("Percentagens e valores das retenções não podem ser negativos!");
                return;
            }
            retencoes.ValorDaBaseDeCalculo = valorDaBase;
            retencoes.ValorTotal = itens.Sum(r => r.Valor);
            Fecha(true);
        }

        private void btCancelar_Click(object sender, EventArgs e)
        {
            Fecha(false);
        }

        private void InitializeComponent()
        {
            lbBase = new Label();
            tbBaseDeCalculo = new TextBox();
            gridRetencoes = new DataGridView();
            lbRotuloTotal = new Label();
            lbValorTotal = new Label();
            btOk = new Button();
            btCancelar = new Button();
            ((ISupportInitialize)gridRetencoes).BeginInit();
            SuspendLayout();
            lbBase.AutoSize = true;
            lbBase.Location = new Point(12, 15);
            lbBase.Name = "lbBase";
            lbBase.Text = "Base de cálculo:";
            tbBaseDeCalculo.Location = new Point(120, 12);
            tbBaseDeCalculo.Name = "tbBaseDeCalculo";
            tbBaseDeCalculo.Size = new Size(110, 21);
            tbBaseDeCalculo.TextAlign = HorizontalAlignment.Right;
            tbBaseDeCalculo.Validated += tbBaseDeCalculo_Validated;
            var imposto = DataGridFacilities.Coluna("NomeDoImposto", "Imposto", null, DataGridViewContentAlignment.MiddleLeft, 0);
            var percentagem = DataGridFacilities.Coluna("Percentagem", "%", "#,##0.00##", DataGridViewContentAlignment.MiddleRight, 70);
            percentagem.ReadOnly = false;
            var valor = DataGridFacilities.Coluna("Valor", "Valor", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 100);
            valor.ReadOnly = false;
            gridRetencoes.AllowUserToAddRows = false;
            gridRetencoes.AllowUserToDeleteRows = false;
            gridRetencoes.AllowUserToResizeRows = false;
            gridRetencoes.AutoGenerateColumns = false;
            gridRetencoes.BackgroundColor = Color.White;
            gridRetencoes.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            gridRetencoes.Columns.AddRange(new DataGridViewColumn[] { imposto, percentagem, valor });
            gridRetencoes.GridColor = SystemColors.ControlLight;
            gridRetencoes.Location = new Point(12, 42);
            gridRetencoes.Name = "gridRetencoes";
            gridRetencoes.RowHeadersVisible = false;
            gridRetencoes.RowTemplate.Height = 20;
            gridRetencoes.Size = new Size(330, 150);
            gridRetencoes.CellValueChanged += gridRetencoes_CellValueChanged;
            gridRetencoes.DataError += gridRetencoes_DataError;
            lbRotuloTotal.AutoSize = true;
            lbRotuloTotal.Location = new Point(180, 202);
            lbRotuloTotal.Name = "lbRotuloTotal";
            lbRotuloTotal.Text = "Total retido:";
            lbValorTotal.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            lbValorTotal.Location = new Point(252, 202);
            lbValorTotal.Name = "lbValorTotal";
            lbValorTotal.Size = new Size(90, 14);
            lbValorTotal.TextAlign = ContentAlignment.TopRight;
            btOk.Location = new Point(166, 228);
            btOk.Name = "btOk";
            btOk.Size = new Size(85, 25);
            btOk.Text = "OK";
            btOk.Click += btOk_Click;
            btCancelar.Location = new Point(257, 228);
            btCancelar.Name = "btCancelar";
            btCancelar.Size = new Size(85, 25);
            btCancelar.Text = "Cancelar";
            btCancelar.Click += btCancelar_Click;
            AcceptButton = btOk;
            CancelButton = btCancelar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(354, 264);
            Controls.AddRange(new Control[] { lbBase, tbBaseDeCalculo, gridRetencoes, lbRotuloTotal, lbValorTotal, btOk, btCancelar });
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RetencoesDeImpostosCompraView";
            ShowIcon = false;
            Text = "Retenções de impostos";
            Load += view_Load;
            ((ISupportInitialize)gridRetencoes).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
