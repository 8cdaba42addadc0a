/*
 * Shows a stock-item editor for the DTO it receives. The Load handler fills the group, unit and
 * crop lists from the caches and copies the DTO into the controls. Salvar validates the name,
 * group and unit, writes every control back into the same DTO and posts it. The Id returned by the
 * save is stored on that DTO, so the caller reads it after OK.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.Caches;
using GRBase.generico;
using WebserviceClients.Rest;

namespace ValnoVia.Views
{
    // The stock-item editor the invoice item opens ("+"): saves the new item and fills its Id, unit and group.
    public class ItemDeEstoqueView : GenericFormModal
    {
        private readonly ItemDeEstoqueDTO item;
        private TextBox txNome, txCodigo, txNcm, txCest, txGtin;
        private ComboBox cbGrupo, cbUnidade, cbCultura;
        private CheckBox ckLote, ckCombustivel;
        private Button btSalvar, btCancelar;

        public ItemDeEstoqueView(ItemDeEstoqueDTO item) : base()
        {
            this.item = item;
            InitializeComponent();
        }

        /// <summary>
        /// Runs on Load, after InitializeComponent has created the controls the lists are assigned
        /// to.
        /// </summary>
        private void view_Load(object sender, EventArgs e)
        {
            cbGrupo.DataSource = Cache.GrupoDeEstoqueCache.GruposAtivos.OrderBy(g => g.Nome).ToList();
            cbUnidade.DataSource = Cache.UnidadeDeMedidaCache.UnidadesAtivas.OrderBy(u => u.Abreviatura).ToList();
            // A blank crop is prepended so the item can have no crop; its Id is left unset.
            cbCultura.DataSource = new[] { new CulturaDTO { Nome = "" } }.Concat(CacheLocal.Culturas.OrderBy(c => c.Nome)).ToList();
            txNome.Text = item.Nome;
            txCodigo.Text = item.Codigo;
            txNcm.Text = item.CodigoNcm;
            txCest.Text = item.Cest;
            txGtin.Text = item.GTIN;
            // A null group is passed as -1 so that no listed group is chosen for it; Salvar then
            // refuses to save until one is picked.
            cbGrupo.SelectedValue = item.IdGrupo ?? -1;
            cbUnidade.SelectedValue = item.IdUnidade;
            cbCultura.SelectedValue = item.IdCultura ?? 0;
            ckLote.Checked = item.ControlarEstoquePorLote;
            ckCombustivel.Checked = item.Tipo == Constants.VO.TipoDeEstoqueVO.Combustivel;
        }

        private void btSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txNome.Text)) throw new Exception("Informe o nome do item!");
                // The type pattern rejects both an empty selection and any item that is not a
                // group.
                if (!(cbGrupo.SelectedItem is GrupoDeEstoqueDTO grupo)) throw new Exception("Informe o grupo de estoque!");
                if (!(cbUnidade.SelectedItem is UnidadeDeMedidaDTO unidade)) throw new Exception("Informe a unidade de medida!");
                showWaitCursor();
                item.Nome = txNome.Text.Trim();
                // An empty code is stored as null, while NCM, CEST and GTIN are stored as trimmed
                // strings that may be empty.
                item.Codigo = string.IsNullOrWhiteSpace(txCodigo.Text) ? null : txCodigo.Text.Trim();
                item.CodigoNcm = txNcm.Text.Trim();
                item.Cest = txCest.Text.Trim();
                item.GTIN = txGtin.Text.Trim();
                item.IdGrupo = grupo.Id;
                item.Grupo = grupo;
                item.IdUnidade = unidade.Id;
                item.Unidade = unidade;
                // Selecting the blank crop gives Id 0 and stores null; selecting a crop with Id 7
                // stores 7.
                item.IdCultura = (cbCultura.SelectedItem as CulturaDTO)?.Id is int idCultura && idCultura != 0 ? idCultura : (int?)null;
                item.ControlarEstoquePorLote = ckLote.Checked;
                // Unchecking the box sets Tipo to null, whatever type the item had before.
                item.Tipo = ckCombustivel.Checked ? Constants.VO.TipoDeEstoqueVO.Combustivel : null;
                // This Id is what ItemDeNotaFiscalDeCompraView.EditaItemDeEstoque returns to its
                // caller after OK.
                item.Id = RestClient.Post<IdentificadorDTO>("EstoquesAPI/ItensDeEstoque/Salva", item).Id;
                Fecha(true);
            }
            catch (Exception ex) { showMessage(ex); }
            finally { showDefaultCursor(); }
        }

        private void InitializeComponent()
        {
            var pnl = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8), AutoSize = true };
            txNome = new TextBox { Name = "txNome", Width = 320 };
            txCodigo = new TextBox { Name = "txCodigo", Width = 120 };
            cbGrupo = new ComboBox { Name = "cbGrupo", Width = 250, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Nome", ValueMember = "Id" };
            cbUnidade = new ComboBox { Name = "cbUnidade", Width = 80, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Abreviatura", ValueMember = "Id" };
            cbCultura = new ComboBox { Name = "cbCultura", Width = 200, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Nome", ValueMember = "Id" };
            txNcm = new TextBox { Name = "txNcm", Width = 100 };
            txCest = new TextBox { Name = "txCest", Width = 100 };
            txGtin = new TextBox { Name = "txGtin", Width = 140 };
            ckLote = new CheckBox { Name = "ckLote", Text = "Controlar estoque por lote", AutoSize = true };
            ckCombustivel = new CheckBox { Name = "ckCombustivel", Text = "Combustível", AutoSize = true };
            foreach (var (rotulo, controle) in new (string, Control)[] { ("Nome:", txNome), ("Código:", txCodigo), ("Grupo:", cbGrupo), ("Unidade:", cbUnidade),
                ("Cultura:", cbCultura), ("NCM:", txNcm), ("CEST:", txCest), ("GTIN:", txGtin), ("", ckLote), ("", ckCombustivel) })
            {
                pnl.Controls.Add(new Label { Text = rotulo, AutoSize = true, Padding = new Padding(0, 5, 0, 0) });
                pnl.Controls.Add(controle);
            }
            btSalvar = new Button { Name = "btSalvar", Text = "Salvar", Width = 80 };
            btSalvar.Click += btSalvar_Click;
            btCancelar = new Button { Text = "Cancelar", Width = 80, DialogResult = DialogResult.Cancel };
            var pnlBotoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            pnlBotoes.Controls.Add(btCancelar);
            pnlBotoes.Controls.Add(btSalvar);
            AcceptButton = btSalvar;
            CancelButton = btCancelar;
            ClientSize = new Size(440, 330);
            Controls.Add(pnl);
            Controls.Add(pnlBotoes);
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ItemDeEstoqueView";
            ShowIcon = false;
            Text = "Inclusão de item de estoque";
            Load += view_Load;
        }
    }
}
