/*
 * Edits a grain grading in place, choosing the farm and setting each variable's discount
 * percentage in a grid bound to the grading's own items. Every cell change reruns
 * ClassificacaoDeProdutoService over the table and the grading, and the grading's
 * QuantidadeDesconto is shown again afterwards. OK checks the percentages and the farm, copies the
 * farm into the grading, recalculates once more and closes with true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.Caches;
using GRBase.generico;
using GRGraos.Service;

namespace ValnoVia.Views
{
    // The grain-grading editor: farm and each variable's discount percentage; the discounted quantity is
    // recomputed by the table's rules as the percentages change. The grading is edited in place (the invoice saves it).
    public class ClassificacaoDoProdutoView : GenericFormModal
    {
        private readonly ClassificacaoDeProdutoDTO classificacao;
        private readonly TabelaDeClassificacaoDeGraosDTO tabela;
        private readonly bool isModoConsulta;
        private TextBox txCultura, txTabela, txDataEHora, txQuantidadeBase, txQuantidadeDesconto;
        private ComboBox cbFazenda;
        private DataGridView gridItens;
        private Button btOk, btCancelar;

        public ClassificacaoDoProdutoView(ClassificacaoDeProdutoDTO classificacao, TabelaDeClassificacaoDeGraosDTO tabela, bool isModoConsulta) : base()
        {
            this.classificacao = classificacao;
            this.tabela = tabela;
            this.isModoConsulta = isModoConsulta;
            InitializeComponent();
        }

        private void view_Load(object sender, EventArgs e)
        {
            // The blank first entry lets a grading without a farm show an empty choice; its Id is
            // left unset, which the OK check treats as no farm.
            cbFazenda.DataSource = new[] { new FazendaDTO { Nome = "" } }.Concat(CacheLocal.Fazendas.OrderBy(f => f.Nome)).ToList();
            cbFazenda.SelectedValue = classificacao.IdFazenda;
            txCultura.Text = classificacao.NomeDaCultura;
            txTabela.Text = classificacao.NomeDaTabela;
            txDataEHora.Text = classificacao.DataEHora.ToString("dd/MM/yyyy HH:mm");
            txQuantidadeBase.Text = $"{classificacao.QuantidadeBase:#,##0}";
            // The BindingList wraps classificacao.Itens, so edited percentages go straight into
            // the grading's items.
            gridItens.DataSource = new BindingList<ClassificacaoDeProdutoDTO.Item>(classificacao.Itens);
            // Runs at load so the displayed discount matches the current percentages before any
            // edit.
            calcula();
            if (!isModoConsulta) return;
            AplicaModoConsulta(this);
            btCancelar.Visible = true;
            btCancelar.Text = "Fechar";
        }

        private void calcula()
        {
            // Without a table nothing is recalculated, and the grading's current
            // QuantidadeDesconto is shown as it is.
            if (tabela != null) new ClassificacaoDeProdutoService(tabela, classificacao).CalculaDescontos();
            mostraDesconto();
        }

        private void mostraDesconto()
        {
            // A null discount is shown as 0, with thousands grouping and no decimals.
            txQuantidadeDesconto.Text = $"{classificacao.QuantidadeDesconto ?? 0:#,##0}";
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits the cell still being typed, so the range check and the final calculation
                // see its value.
                gridItens.EndEdit();
                // Both 0 and 100 are accepted; anything outside that range keeps the dialog open
                // with a message.
                if (classificacao.Itens.Any(i => i.PercentagemDesconto < 0 || i.PercentagemDesconto > 100)) throw new Exception("Percentagem de desconto deve estar entre 0 e 100!");
                var fazenda = cbFazenda.SelectedItem as FazendaDTO;
                if (fazenda == null || fazenda.Id == 0) throw new Exception("Fazenda não informada!");
                classificacao.IdFazenda = fazenda.Id;
                classificacao.NomeDaFazenda = fazenda.Nome;
                // Recalculates after the farm is stored, so the grading leaves the dialog with
                // discounts matching its final percentages.
                calcula();
                Fecha(true);
            }
            catch (Exception ex) { showMessage(ex); }
        }

        private void InitializeComponent()
        {
            var pnl = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 4, Padding = new Padding(8), Height = 90 };
            txCultura = new TextBox { Width = 140, ReadOnly = true };
            txTabela = new TextBox { Width = 140, ReadOnly = true };
            txDataEHora = new TextBox { Width = 110, ReadOnly = true };
            txQuantidadeBase = new TextBox { Width = 80, ReadOnly = true, TextAlign = HorizontalAlignment.Right };
            txQuantidadeDesconto = new TextBox { Name = "txQuantidadeDesconto", Width = 80, ReadOnly = true, TextAlign = HorizontalAlignment.Right };
            cbFazenda = new ComboBox { Name = "cbFazenda", Width = 140, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Nome", ValueMember = "Id" };
            foreach (var (rotulo, controle) in new (string, Control)[] { ("Cultura:", txCultura), ("Tabela:", txTabela), ("Fazenda:", cbFazenda), ("Data:", txDataEHora),
                ("Quantidade:", txQuantidadeBase), ("Desconto:", txQuantidadeDesconto) })
            {
                pnl.Controls.Add(new Label { Text = rotulo, AutoSize = true, Padding = new Padding(0, 5, 0, 0) });
                pnl.Controls.Add(controle);
            }
            gridItens = new DataGridView
            {
                Name = "gridItens", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                RowHeadersVisible = false, BackgroundColor = Color.White, EditMode = DataGridViewEditMode.EditOnEnter
            };
            var variavel = new DataGridViewTextBoxColumn { DataPropertyName = "NomeDaVariavel", HeaderText = "Variável", ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            var percentagem = new DataGridViewTextBoxColumn { Name = "PercentagemDesconto", DataPropertyName = "PercentagemDesconto", HeaderText = "% desconto", Width = 90 };
            percentagem.DefaultCellStyle.Format = "0.00##";
            percentagem.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            gridItens.Columns.AddRange(variavel, percentagem);
            gridItens.CellValueChanged += (s, e) => calcula();
            gridItens.DataError += (s, e) => { showMessage("Percentagem inválida!"); e.Cancel = true; };
            btOk = new Button { Name = "btOk", Text = "OK", Width = 80 };
            btOk.Click += btOk_Click;
            btCancelar = new Button { Text = "Cancelar", Width = 80, DialogResult = DialogResult.Cancel };
            var pnlBotoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            pnlBotoes.Controls.Add(btCancelar);
            pnlBotoes.Controls.Add(btOk);
            AcceptButton = btOk;
            CancelButton = btCancelar;
            ClientSize = new Size(470, 330);
            Controls.Add(gridItens);
            Controls.Add(pnl);
            Controls.Add(pnlBotoes);
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ClassificacaoDoProdutoView";
            ShowIcon = false;
            Text = "Classificação do produto";
            Load += view_Load;
        }
    }
}
