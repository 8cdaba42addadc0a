/*
 * Shows a purchase order's service measurements in a modal Windows Forms dialog, using a read-only
 * grid and forwarding user actions to a MedicoesDeServicosViewModel. The constructor builds the
 * controls and then creates the view model with this form as its view. On Load, the grid is bound
 * to the view model's Medicoes list and the delete button is enabled from its permission flag. The
 * toolbar buttons, a double-click and the Delete key all pass the selected row indexes to the view
 * model. EditaMedicao opens one measurement in a child window and reports how it closed.
 */
using System;
using System.Windows.Forms;
using GRBase.generico;
using ValnoVia.ViewModels;
using ValnoVia.Interfaces;
using Facilities.classes;

namespace ValnoVia.Views
{
    public class MedicoesDeServicosView : GenericFormModal, IMedicoesDeServicosView
    {
        private readonly MedicoesDeServicosViewModel viewModel;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.BindingSource MedicaoBindingSource;
        private System.Windows.Forms.DataGridView gridMedicoes;
        private System.Windows.Forms.ToolStrip tsDireitaSuperior;
        private System.Windows.Forms.ToolStripButton btConsultar;
        private System.Windows.Forms.DataGridViewTextBoxColumn Id;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataDeRealizacao;
        private System.Windows.Forms.DataGridViewTextBoxColumn DiscriminacaoDoServico;
        private System.Windows.Forms.DataGridViewTextBoxColumn SituacaoDaAprovacao;
        private System.Windows.Forms.DataGridViewTextBoxColumn QuantidadeMedida;
        private System.Windows.Forms.DataGridViewTextBoxColumn AbreviaturaDaUnidadeDeMedida;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorTotal;
        private System.Windows.Forms.ToolStripButton btExcluir;

        public MedicoesDeServicosView(DataTransfer.DTO.OrdemDeCompraDTO ordem) : base()
        {
            InitializeComponent();
            viewModel = new MedicoesDeServicosViewModel(this, ordem);
        }
        
        public override void AtribuiDataBindings()
        {
            // This replaces the designer's BindingSource with the view model's list, so grid row
            // indexes match indexes into Medicoes, and CellPainting relies on that; the columns
            // are not sortable, which keeps the two in step.
            gridMedicoes.DataSource = viewModel.Medicoes;
        }

        public override void AtribuiPermissoes()
        {
            btExcluir.Enabled = viewModel.IsExclusaoPermitida;
        }

        public bool EditaMedicao(DataTransfer.DTO.MedicaoDeServicoDTO medicao)
        {
            var view = new MedicaoDeServicoView(medicao, true);
            // The child is a WPF window, so its owner is set through the form's native handle to
            // keep it above this form.
            new System.Windows.Interop.WindowInteropHelper(view).Owner = this.Handle;
            view.ShowDialog();
            // DialogResult is a nullable bool; closing without setting it gives null, which
            // becomes false here.
            return view.DialogResult.GetValueOrDefault();
        }

        #region Eventos

        private void view_Load(Object sender, EventArgs e)
        {
            this.AtribuiDataBindings();
            this.AtribuiPermissoes();
        }

        private void view_KeyDown(Object sender, KeyEventArgs e)
        {
            // KeyPreview is true, so the form receives these keys even while the grid has focus.
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    Close();
                    break;
                case Keys.Delete:
                    viewModel.ExcluiMedicoes(DataGridFacilities.SelectedIndexes(gridMedicoes));
                    break;
            }
        }

        private void btExcluir_Click(Object sender, EventArgs e)
        {
            viewModel.ExcluiMedicoes(DataGridFacilities.SelectedIndexes(gridMedicoes));
        }

        private void btConsultar_Click(Object sender, EventArgs e)
        {
            viewModel.ConsultaMedicao(DataGridFacilities.SelectedIndexes(gridMedicoes));
        }

        private void gridMedicoes_CellDoubleClick(Object sender, DataGridViewCellEventArgs e)
        {
            viewModel.ConsultaMedicao(DataGridFacilities.SelectedIndexes(gridMedicoes));
        }

        private void gridMedicoes_CellPainting(Object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells arrive with row index -1 and must not index Medicoes.
            if (e.RowIndex < 0)
                return;

            var item = viewModel.Medicoes[e.RowIndex];

            // Only the first matching case styles the row; for example, a pending row whose Id is
            // null is drawn bold, not red.
            if (item.Id == null)
            {
                e.CellStyle.Font = Fontes.Bold;
            }
            else if (item.IsPendente)
            {
                e.CellStyle.ForeColor = System.Drawing.Color.Red;
            }
            else if (item.IsIndeferida)
            {
                e.CellStyle.ForeColor = System.Drawing.Color.Silver;
            }
            else if (item.IsCancelada)
            {
                e.CellStyle.ForeColor = System.Drawing.Color.Gray;
            }
        }

        #endregion

        #region Código gerado pelo Windows Form Designer

        protected override void Dispose(bool disposing)
        {
            // The container owns MedicaoBindingSource, so disposing it also releases that source.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MedicoesDeServicosView));
            this.gridMedicoes = new System.Windows.Forms.DataGridView();
            this.Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataDeRealizacao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DiscriminacaoDoServico = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SituacaoDaAprovacao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QuantidadeMedida = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AbreviaturaDaUnidadeDeMedida = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MedicaoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tsDireitaSuperior = new System.Windows.Forms.ToolStrip();
            this.btConsultar = new System.Windows.Forms.ToolStripButton();
            this.btExcluir = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridMedicoes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MedicaoBindingSource)).BeginInit();
            this.tsDireitaSuperior.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridMedicoes
            // 
            this.gridMedicoes.AllowUserToAddRows = false;
            this.gridMedicoes.AllowUserToDeleteRows = false;
            this.gridMedicoes.AllowUserToResizeColumns = false;
            this.gridMedicoes.AllowUserToResizeRows = false;
            this.gridMedicoes.AutoGenerateColumns = false;
            this.gridMedicoes.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridMedicoes.BackgroundColor = System.Drawing.Color.White;
            this.gridMedicoes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gridMedicoes.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            this.gridMedicoes.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridMedicoes.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.gridMedicoes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridMedicoes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Id,
            this.DataDeRealizacao,
            this.DiscriminacaoDoServico,
            this.SituacaoDaAprovacao,
            this.QuantidadeMedida,
            this.AbreviaturaDaUnidadeDeMedida,
            this.ValorTotal});
            this.gridMedicoes.DataSource = this.MedicaoBindingSource;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridMedicoes.DefaultCellStyle = dataGridViewCellStyle4;
            this.gridMedicoes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridMedicoes.GridColor = System.Drawing.SystemColors.ControlLight;
            this.gridMedicoes.Location = new System.Drawing.Point(0, 38);
            this.gridMedicoes.Name = "gridMedicoes";
            this.gridMedicoes.ReadOnly = true;
            this.gridMedicoes.RowHeadersVisible = false;
            this.gridMedicoes.RowHeadersWidth = 16;
            this.gridMedicoes.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gridMedicoes.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridMedicoes.RowTemplate.Height = 18;
            this.gridMedicoes.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.gridMedicoes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridMedicoes.ShowCellToolTips = false;
            this.gridMedicoes.ShowEditingIcon = false;
            this.gridMedicoes.Size = new System.Drawing.Size(984, 362);
            this.gridMedicoes.TabIndex = 0;
            this.gridMedicoes.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMedicoes_CellDoubleClick);
            this.gridMedicoes.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.gridMedicoes_CellPainting);
            // 
            // Id
            // 
            this.Id.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Id.DataPropertyName = "Id";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.Format = "#";
            this.Id.DefaultCellStyle = dataGridViewCellStyle5;
            this.Id.HeaderText = "Id";
            this.Id.Name = "Id";
            this.Id.ReadOnly = true;
            this.Id.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Id.Width = 70;
            // 
            // DataDeRealizacao
            // 
            this.DataDeRealizacao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.DataDeRealizacao.DataPropertyName = "DataDeRealizacao";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.Format = "dd/MM/yyyy";
            this.DataDeRealizacao.DefaultCellStyle = dataGridViewCellStyle6;
            this.DataDeRealizacao.HeaderText = "Data";
            this.DataDeRealizacao.MinimumWidth = 80;
            this.DataDeRealizacao.Name = "DataDeRealizacao";
            this.DataDeRealizacao.ReadOnly = true;
            this.DataDeRealizacao.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.DataDeRealizacao.Width = 80;
            // 
            // DiscriminacaoDoServico
            // 
            this.DiscriminacaoDoServico.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.DiscriminacaoDoServico.DataPropertyName = "DiscriminacaoDoServico";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.DiscriminacaoDoServico.DefaultCellStyle = dataGridViewCellStyle7;
            this.DiscriminacaoDoServico.HeaderText = "Discriminação";
            this.DiscriminacaoDoServico.MinimumWidth = 6;
            this.DiscriminacaoDoServico.Name = "DiscriminacaoDoServico";
            this.DiscriminacaoDoServico.ReadOnly = true;
            this.DiscriminacaoDoServico.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // SituacaoDaAprovacao
            // 
            this.SituacaoDaAprovacao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.SituacaoDaAprovacao.DataPropertyName = "SituacaoDaAprovacao";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.SituacaoDaAprovacao.DefaultCellStyle = dataGridViewCellStyle9;
            this.SituacaoDaAprovacao.HeaderText = "Situação";
            this.SituacaoDaAprovacao.Name = "SituacaoDaAprovacao";
            this.SituacaoDaAprovacao.ReadOnly = true;
            this.SituacaoDaAprovacao.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.SituacaoDaAprovacao.Width = 54;
            // 
            // QuantidadeMedida
            // 
            this.QuantidadeMedida.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.QuantidadeMedida.DataPropertyName = "QuantidadeMedida";
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle10.Format = "#,##0.00";
            this.QuantidadeMedida.DefaultCellStyle = dataGridViewCellStyle10;
            this.QuantidadeMedida.HeaderText = "Quantidade Medida";
            this.QuantidadeMedida.MinimumWidth = 6;
            this.QuantidadeMedida.Name = "QuantidadeMedida";
            this.QuantidadeMedida.ReadOnly = true;
            this.QuantidadeMedida.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.QuantidadeMedida.Width = 96;
            // 
            // AbreviaturaDaUnidadeDeMedida
            // 
            this.AbreviaturaDaUnidadeDeMedida.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.AbreviaturaDaUnidadeDeMedida.DataPropertyName = "AbreviaturaDaUnidadeDeMedida";
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.AbreviaturaDaUnidadeDeMedida.DefaultCellStyle = dataGridViewCellStyle12;
            this.AbreviaturaDaUnidadeDeMedida.HeaderText = "Unidade";
            this.AbreviaturaDaUnidadeDeMedida.Name = "AbreviaturaDaUnidadeDeMedida";
            this.AbreviaturaDaUnidadeDeMedida.ReadOnly = true;
            this.AbreviaturaDaUnidadeDeMedida.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.AbreviaturaDaUnidadeDeMedida.Width = 52;
            // 
            // ValorTotal
            // 
            this.ValorTotal.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ValorTotal.DataPropertyName = "ValorTotal";
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle14.Format = "#,##0.00";
            this.ValorTotal.DefaultCellStyle = dataGridViewCellStyle14;
            this.ValorTotal.HeaderText = "Valor Total";
            this.ValorTotal.MinimumWidth = 100;
            this.ValorTotal.Name = "ValorTotal";
            this.ValorTotal.ReadOnly = true;
            this.ValorTotal.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // MedicaoBindingSource
            // 
            this.MedicaoBindingSource.DataSource = typeof(ValnoVia.ViewModels.MedicoesDeServicosViewModel.MedicaoVM);
            // 
            // tsDireitaSuperior
            // 
            this.tsDireitaSuperior.BackColor = System.Drawing.Color.LightSteelBlue;
            this.tsDireitaSuperior.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsDireitaSuperior.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.tsDireitaSuperior.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btExcluir,
            this.btConsultar});
            this.tsDireitaSuperior.Location = new System.Drawing.Point(0, 0);
            this.tsDireitaSuperior.MinimumSize = new System.Drawing.Size(0, 38);
            this.tsDireitaSuperior.Name = "tsDireitaSuperior";
            this.tsDireitaSuperior.Padding = new System.Windows.Forms.Padding(5, 5, 1, 5);
            this.tsDireitaSuperior.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.tsDireitaSuperior.Size = new System.Drawing.Size(984, 38);
            this.tsDireitaSuperior.TabIndex = 1;
            // 
            // btConsultar
            // 
            this.btConsultar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btConsultar.Image = ((System.Drawing.Image)(resources.GetObject("btConsultar.Image")));
            this.btConsultar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btConsultar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btConsultar.Name = "btConsultar";
            this.btConsultar.Size = new System.Drawing.Size(23, 25);
            this.btConsultar.Text = "Consultar";
            this.btConsultar.Click += new System.EventHandler(this.btConsultar_Click);
            // 
            // btExcluir
            // 
            this.btExcluir.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btExcluir.Image = global::ValnoVia.Properties.Resources.page_white_delete;
            this.btExcluir.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btExcluir.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btExcluir.Name = "btExcluir";
            this.btExcluir.Size = new System.Drawing.Size(23, 25);
            this.btExcluir.Text = "Excluir (Del)";
            this.btExcluir.Click += new System.EventHandler(this.btExcluir_Click);
            // 
            // MedicoesDeServicosView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 400);
            this.Controls.Add(this.gridMedicoes);
            this.Controls.Add(this.tsDireitaSuperior);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MedicoesDeServicosView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "012 - Consulta de medições";
            this.Load += new System.EventHandler(this.view_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.view_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.gridMedicoes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MedicaoBindingSource)).EndInit();
            this.tsDireitaSuperior.ResumeLayout(false);
            this.tsDireitaSuperior.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
