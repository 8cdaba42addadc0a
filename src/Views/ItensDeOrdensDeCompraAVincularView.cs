/*
 * Shows a read-only grid of purchase-order items for one supplier, with an optional stock item and
 * company, and passes the row the user picks to the view model. The caller reads the result from
 * ItemSelecionado after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.classes;
using GRBase.generico;
using ValnoVia.ViewModels;

namespace ValnoVia.Views
{
    // Picks one purchase-order item with a balance to receive; a double-click or OK applies the row.
    public class ItensDeOrdensDeCompraAVincularView : GenericFormModal
    {
        private readonly ItensDeOrdensDeCompraAVincularViewModel viewModel;
        private DataGridView gridItens;
        private Button btOk, btCancelar;

        public ItensDeOrdensDeCompraAVincularView(int idFornecedor, int? idItemDeEstoque, int? idEmpresa) : base()
        {
            InitializeComponent();
            viewModel = new ItensDeOrdensDeCompraAVincularViewModel(this, idFornecedor, idItemDeEstoque, idEmpresa);
        }

        /// <summary>
        /// This reflects whatever the view model holds after AplicaSelecao has been called from a
        /// double-click or OK.
        /// </summary>
        public ItensDeOrdensDeCompraAVincularDTO.Item ItemSelecionado => viewModel.ItemSelecionado;

        public override void AtribuiDataSources()
        {
            gridItens.DataSource = viewModel.Itens;
            // Columns are looked up by the names given in InitializeComponent, so renaming a
            // column there breaks these lines.
            gridItens.Columns["NumeroDoPedido"].Visible = viewModel.IsNumeroDoPedidoVisivel;
            gridItens.Columns["NomeDaMoeda"].Visible = viewModel.IsNomeDaMoedaVisivel;
        }

        private void view_Load(object sender, EventArgs e)
        {
            AtribuiDataSources();
        }

        private void gridItens_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the header row arrives with RowIndex -1 and is ignored.
            if (e.RowIndex >= 0) viewModel.AplicaSelecao(e.RowIndex);
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // With no current cell, -1 is passed and AplicaSelecao decides what an absent row
            // means.
            viewModel.AplicaSelecao(gridItens.CurrentCell?.RowIndex ?? -1);
        }

        private void InitializeComponent()
        {
            gridItens = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)gridItens).BeginInit();
            SuspendLayout();
            gridItens.AllowUserToAddRows = false;
            gridItens.AllowUserToDeleteRows = false;
            gridItens.AllowUserToResizeRows = false;
            gridItens.AutoGenerateColumns = false;
            gridItens.BackgroundColor = Color.White;
            gridItens.ColumnHeadersDefaultCellStyle.BackColor = Color.WhiteSmoke;
            gridItens.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("IdOrdem", "Ordem", null, DataGridViewContentAlignment.MiddleCenter, 60),
                DataGridFacilities.Coluna("NumeroDoPedido", "Pedido", null, DataGridViewContentAlignment.MiddleCenter, 80),
                DataGridFacilities.Coluna("NomeDoItem", "Item", null, DataGridViewContentAlignment.MiddleLeft, 0),
                DataGridFacilities.Coluna("NomeDaMoeda", "Moeda", null, DataGridViewContentAlignment.MiddleLeft, 90),
                DataGridFacilities.Coluna("ValorUnitarioMedio", "Valor unitário", "#,##0.00##", DataGridViewContentAlignment.MiddleRight, 90)});
            gridItens.Dock = DockStyle.Fill;
            gridItens.MultiSelect = false;
            gridItens.Name = "gridItens";
            gridItens.ReadOnly = true;
            gridItens.RowHeadersVisible = false;
            gridItens.RowTemplate.Height = 18;
            gridItens.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridItens.CellDoubleClick += gridItens_CellDoubleClick;
            btOk = new Button { Text = "OK", Width = 80 };
            btOk.Click += btOk_Click;
            btCancelar = new Button { Text = "Cancelar", Width = 80, DialogResult = DialogResult.Cancel };
            var pnlBotoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            pnlBotoes.Controls.Add(btCancelar);
            pnlBotoes.Controls.Add(btOk);
            AcceptButton = btOk;
            CancelButton = btCancelar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(620, 300);
            Controls.Add(gridItens);
            Controls.Add(pnlBotoes);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ItensDeOrdensDeCompraAVincularView";
            ShowIcon = false;
            Text = "Itens de ordens de compra com saldo a receber";
            Load += view_Load;
            ((System.ComponentModel.ISupportInitialize)gridItens).EndInit();
            ResumeLayout(false);
        }
    }
}
