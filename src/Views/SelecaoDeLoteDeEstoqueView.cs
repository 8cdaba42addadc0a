/*
 * Loads the stock item's lots from the server when the form loads, and shows their number and
 * expiry date. A double-click or OK passes a row index into the same list, stores that lot and
 * closes with true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.classes;
using GRBase.generico;
using WebserviceClients.Rest;

namespace ValnoVia.Views
{
    // Picks one of the stock item's lots; a double-click or OK applies the row.
    public class SelecaoDeLoteDeEstoqueView : GenericFormModal
    {
        private readonly ItemDeEstoqueDTO itemDeEstoque;
        private List<LoteDeEstoqueDTO> lotes = new List<LoteDeEstoqueDTO>();
        private DataGridView gridLotes;
        private Button btOk, btCancelar;

        public SelecaoDeLoteDeEstoqueView(ItemDeEstoqueDTO itemDeEstoque) : base()
        {
            // itemDeEstoque must be stored before InitializeComponent, which reads its Nome for
            // the title.
            this.itemDeEstoque = itemDeEstoque;
            InitializeComponent();
        }

        public LoteDeEstoqueDTO LoteSelecionado { get; private set; }

        private void view_Load(object sender, EventArgs e)
        {
            try
            {
                showWaitCursor();
                // A failed request keeps the empty list, so no row can be selected.
                lotes = RestClient.Get<List<LoteDeEstoqueDTO>>("EstoquesAPI/LotesDeEstoque", itemDeEstoque.Id);
                gridLotes.DataSource = lotes;
            }
            catch (Exception ex) { showMessage(ex); }
            finally { showDefaultCursor(); }
        }

        private void seleciona(int indice)
        {
            // -1 comes from a header double-click or from OK with no current cell.
            if (indice < 0 || indice >= lotes.Count) return;
            LoteSelecionado = lotes[indice];
            Fecha(true);
        }

        private void InitializeComponent()
        {
            gridLotes = new DataGridView
            {
                Name = "gridLotes", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true,
                RowHeadersVisible = false, MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = Color.White
            };
            gridLotes.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("Numero", "Lote", null, DataGridViewContentAlignment.MiddleLeft, 0),
                DataGridFacilities.Coluna("DataDeValidade", "Validade", "dd/MM/yyyy", DataGridViewContentAlignment.MiddleCenter, 90)});
            gridLotes.CellDoubleClick += (s, e) => seleciona(e.RowIndex);
            btOk = new Button { Name = "btOk", Text = "OK", Width = 80 };
            btOk.Click += (s, e) => seleciona(gridLotes.CurrentCell?.RowIndex ?? -1);
            btCancelar = new Button { Text = "Cancelar", Width = 80, DialogResult = DialogResult.Cancel };
            var pnlBotoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            pnlBotoes.Controls.Add(btCancelar);
            pnlBotoes.Controls.Add(btOk);
            AcceptButton = btOk;
            CancelButton = btCancelar;
            ClientSize = new Size(360, 260);
            Controls.Add(gridLotes);
            Controls.Add(pnlBotoes);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SelecaoDeLoteDeEstoqueView";
            ShowIcon = false;
            Text = "Lotes de " + itemDeEstoque.Nome;
            Load += view_Load;
        }
    }
}
