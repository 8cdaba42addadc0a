/*
 * Shows a fixed-asset editor over the DTO it receives, prefilled from the invoice. The Load
 * handler copies the asset into the controls, several of which are read-only displays of invoice
 * data. Salvar checks the description and parses the acquisition value, writes the editable fields
 * back, keeps the current and market values in step, and posts the asset. The returned Id is
 * stored in the same DTO, and ItemDeNotaFiscalDeCompraView.EditaItemDeImobilizado reports OK to
 * its own caller.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DataTransfer.DTO;
using GRBase.generico;
using WebserviceClients.Rest;

namespace ValnoVia.Views
{
    // The fixed-asset editor the invoice item opens ("+" with destination "Imobilizado"): saves the asset, prefilled
    // from the invoice, and fills its Id.
    public class ItemDeImobilizadoView : GenericFormModal
    {
        private readonly ItemDeImobilizadoDTO bem;
        private TextBox txDescricao, txCodigoDeFrota, txEmpresa, txAdquirido, txQuantidade, txDataDeAquisicao, txValorDeAquisicao;
        private ComboBox cbUnidadeDeTrabalho, cbFrequencia, cbRelacaoDePosse;
        private CheckBox ckConsomeCombustivel;
        private Button btSalvar, btCancelar;

        public ItemDeImobilizadoView(ItemDeImobilizadoDTO bem) : base()
        {
            this.bem = bem;
            InitializeComponent();
        }

        private void view_Load(object sender, EventArgs e)
        {
            txDescricao.Text = bem.Descricao;
            txCodigoDeFrota.Text = bem.CodigoDeFrota;
            txEmpresa.Text = bem.NomeDaEmpresa;
            // The CPF/CNPJ is appended in parentheses only when present, so a seller without one
            // shows just the name.
            txAdquirido.Text = string.IsNullOrEmpty(bem.CpfCnpj) ? bem.Adquirido : $"{bem.Adquirido} ({bem.CpfCnpj})";
            // Up to four decimals are shown, followed by the unit; 1234.5 with unit UN shows as
            // 1,234.5 UN in a culture that groups with commas.
            txQuantidade.Text = $"{bem.Quantidade:#,##0.####} {bem.AbreviaturaDaUnidadeDeMedida}";
            txDataDeAquisicao.Text = bem.DataDeAquisicao.ToString("dd/MM/yyyy");
            // This text is parsed back with the current culture in btSalvar_Click, so the
            // displayed value round-trips.
            txValorDeAquisicao.Text = bem.ValorDeAquisicao.ToString("#,##0.00");
            // A null unit of work selects the blank option that combo adds first.
            cbUnidadeDeTrabalho.SelectedItem = bem.UnidadeDeTrabalho ?? "";
            cbFrequencia.SelectedItem = bem.FrequenciaDeDepreciacao;
            cbRelacaoDePosse.SelectedItem = bem.RelacaoDePosse;
            ckConsomeCombustivel.Checked = bem.ConsomeCombustivel;
        }

        private void btSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txDescricao.Text)) throw new Exception("Informe a descrição do bem!");
                // The same culture and number style that formatted the value at load are used to
                // parse it here.
                if (!decimal.TryParse(txValorDeAquisicao.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var valor)) throw new Exception("Valor de aquisição inválido!");
                showWaitCursor();
                bem.Descricao = txDescricao.Text.Trim();
                bem.CodigoDeFrota = string.IsNullOrWhiteSpace(txCodigoDeFrota.Text) ? null : txCodigoDeFrota.Text.Trim();
                // The blank option is saved as null rather than as an empty string.
                bem.UnidadeDeTrabalho = string.IsNullOrEmpty(cbUnidadeDeTrabalho.Text) ? null : cbUnidadeDeTrabalho.Text;
                bem.ConsomeCombustivel = ckConsomeCombustivel.Checked;
                bem.FrequenciaDeDepreciacao = cbFrequencia.Text;
                bem.RelacaoDePosse = cbRelacaoDePosse.Text;
                // A new asset is worth what it cost: the current and market values follow a changed acquisition value.
                if (bem.ValorAtual == bem.ValorDeAquisicao) bem.ValorAtual = valor;
                // These comparisons must run before ValorDeAquisicao is overwritten: with current
                // value 1000, cost 1000 and 1200 typed, the current value becomes 1200, while a
                // current value of 800 stays 800.
                if (bem.ValorDeMercado == bem.ValorDeAquisicao) bem.ValorDeMercado = valor;
                bem.ValorDeAquisicao = valor;
                // The returned Id is how the invoice item links to the new asset after OK.
                bem.Id = RestClient.Post<IdentificadorDTO>("ImobilizadoAPI/ItensDeImobilizado/Salva", bem).Id;
                Fecha(true);
            }
            catch (Exception ex) { showMessage(ex); }
            finally { showDefaultCursor(); }
        }

        private void InitializeComponent()
        {
            var pnl = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8), AutoSize = true };
            txDescricao = new TextBox { Name = "txDescricao", Width = 320, MaxLength = 120 };
            txCodigoDeFrota = new TextBox { Name = "txCodigoDeFrota", Width = 80 };
            txEmpresa = new TextBox { Width = 250, ReadOnly = true };
            txAdquirido = new TextBox { Width = 320, ReadOnly = true };
            txQuantidade = new TextBox { Width = 100, ReadOnly = true };
            txDataDeAquisicao = new TextBox { Width = 80, ReadOnly = true };
            txValorDeAquisicao = new TextBox { Name = "txValorDeAquisicao", Width = 100, TextAlign = HorizontalAlignment.Right };
            cbUnidadeDeTrabalho = combo("cbUnidadeDeTrabalho", "", "Hora", "Km");
            cbFrequencia = combo("cbFrequencia", "Anual", "Mensal");
            cbRelacaoDePosse = combo("cbRelacaoDePosse", "Próprio", "Terceiros", "Arrendado");
            ckConsomeCombustivel = new CheckBox { Name = "ckConsomeCombustivel", Text = "Consome combustível", AutoSize = true };
            foreach (var (rotulo, controle) in new (string, Control)[] { ("Descrição:", txDescricao), ("Código de frota:", txCodigoDeFrota), ("Empresa:", txEmpresa),
                ("Adquirido de:", txAdquirido), ("Quantidade:", txQuantidade), ("Aquisição:", txDataDeAquisicao), ("Valor de aquisição:", txValorDeAquisicao),
                ("Unidade de trabalho:", cbUnidadeDeTrabalho), ("", ckConsomeCombustivel), ("Depreciação:", cbFrequencia), ("Posse:", cbRelacaoDePosse) })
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
            ClientSize = new Size(460, 360);
            Controls.Add(pnl);
            Controls.Add(pnlBotoes);
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ItemDeImobilizadoView";
            ShowIcon = false;
            Text = "Inclusão de bem do imobilizado";
            Load += view_Load;
        }

        /// <summary>
        /// Builds a DropDownList, so only the listed strings can be chosen and Text is always one
        /// of them.
        /// </summary>
        private static ComboBox combo(string nome, params string[] opcoes)
        {
            var combo = new ComboBox { Name = nome, Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };
            combo.Items.AddRange(opcoes);
            return combo;
        }
    }
}
