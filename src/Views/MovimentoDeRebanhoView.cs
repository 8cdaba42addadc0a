/*
 * Holds two modal forms used by the purchase-invoice screen. The editor copies a
 * MovimentoDeRebanhoDTO into its controls when it is built. On OK it checks date, description,
 * quantity and value in that order, writes them back into the same DTO, posts it and stores the
 * returned id. The selection form binds a list of movements to a read-only grid. OK or a
 * double-click on a row exposes the chosen movement through MovimentoSelecionado before closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.classes;
using GRBase.generico;
using Infra.TypeExtension;
using WebserviceClients.Rest;

namespace ValnoVia.Views
{
    /// <summary>
    /// Editor of a herd movement (date, nature, description, quantity, value, price unit); saves it
    /// on OK. In read-only mode it only shows it.
    /// </summary>
    public class MovimentoDeRebanhoView : GenericFormModal
    {
        private readonly MovimentoDeRebanhoDTO movimento;
        private readonly bool isModoConsulta;
        private TextBox tbData;
        private ComboBox cbNatureza;
        private TextBox tbDescricao;
        private TextBox tbQuantidade;
        private TextBox tbValor;
        private ComboBox cbUnidadeDoPreco;
        private Button btOk;
        private Button btCancelar;

        public MovimentoDeRebanhoView(MovimentoDeRebanhoDTO movimento, bool isModoConsulta) : base()
        {
            this.movimento = movimento;
            this.isModoConsulta = isModoConsulta;
            InitializeComponent();
            // An IdMovimento of 0 marks a movement not yet saved, so the title says inclusion;
            // otherwise the title shows the id.
            Text = movimento.IdMovimento == 0 ? "Inclusão de movimento de rebanho" : $"Movimento de rebanho {movimento.IdMovimento}";
            // DateTime.MinValue is the default of an unset date, so a new movement starts with
            // today's date.
            tbData.Text = movimento.Data == DateTime.MinValue ? DateTime.Today.ToString("dd/MM/yyyy") : movimento.Data.ToString("dd/MM/yyyy");
            cbNatureza.Text = movimento.Natureza ?? "Entrada";
            tbDescricao.Text = movimento.Descricao;
            // Quantity and value are formatted with the current culture, and the save path parses
            // them back with that same culture. For example, 1234.56789 shows as 1,234.5679 under
            // en-US, because at most four decimals are kept.
            tbQuantidade.Text = movimento.Quantidade.ToString("#,##0.####");
            tbValor.Text = movimento.Valor.ToString("#,##0.00");
            cbUnidadeDoPreco.Text = movimento.UnidadeDoPreco;
        }

        /// <summary>
        /// Runs from view_Load and does nothing outside read-only mode. In read-only mode it locks
        /// the controls through the base class and turns Cancelar into a visible Fechar button.
        /// </summary>
        public override void AplicaModoConsulta()
        {
            if (!isModoConsulta) return;
            AplicaModoConsulta(this);
            btCancelar.Visible = true;
            btCancelar.Text = "Fechar";
        }

        private void view_Load(object sender, EventArgs e)
        {
            AplicaModoConsulta();
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            try
            {
                var data = MyDate.ParseNull(tbData.Text);
                if (data == null)
                    throw new Exception("Data inválida!");
                if (string.IsNullOrWhiteSpace(tbDescricao.Text))
                    throw new Exception("Informe a descrição do movimento!");
                // NumberStyles.Number accepts the thousands separators the form itself wrote, so
                // "1,234.5" reads back as 1234.5. Quantity must be above zero, while a value of
                // zero is allowed.
                if (!decimal.TryParse(tbQuantidade.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var quantidade) || quantidade <= 0)
                    throw new Exception("Quantidade inválida!");
                if (!decimal.TryParse(tbValor.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var valor) || valor < 0)
                    throw new Exception("Valor inválido!");
                // Fields are copied only after every check has passed, so a rejected entry leaves
                // the caller's DTO unchanged.
                movimento.Data = data.Value;
                movimento.Natureza = cbNatureza.Text;
                movimento.Descricao = tbDescricao.Text.Trim();
                movimento.Quantidade = quantidade;
                movimento.Valor = valor;
                movimento.UnidadeDoPreco = cbUnidadeDoPreco.Text;
                showWaitCursor();
                // Only the Id of the returned identifier is kept; this is how a new movement
                // receives its number.
                movimento.IdMovimento = RestClient.Post<IdentificadorDTO>("PecuariaAPI/MovimentosDeRebanho/Salva", movimento).Id;
                showDefaultCursor();
                Fecha(true);
            }
            catch (Exception ex)
            {
                showDefaultCursor();
                showMessage(ex);
            }
        }

        private void InitializeComponent()
        {
            var painel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6) };
            painel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100));
            painel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            tbData = new TextBox { Width = 90, Name = "tbData" };
            cbNatureza = new ComboBox { Width = 120, DropDownStyle = ComboBoxStyle.DropDownList, Name = "cbNatureza" };
            cbNatureza.Items.AddRange(new object[] { "Entrada", "Saída" });
            tbDescricao = new TextBox { Dock = DockStyle.Fill, Name = "tbDescricao" };
            tbQuantidade = new TextBox { Width = 90, TextAlign = HorizontalAlignment.Right, Name = "tbQuantidade" };
            tbValor = new TextBox { Width = 90, TextAlign = HorizontalAlignment.Right, Name = "tbValor" };
            cbUnidadeDoPreco = new ComboBox { Width = 90, DropDownStyle = ComboBoxStyle.DropDownList, Name = "cbUnidadeDoPreco" };
            cbUnidadeDoPreco.Items.AddRange(new object[] { "Kg", "Arroba", "Cabeça" });
            var linha = 0;
            foreach (var (rotulo, controle) in new (string, Control)[] { ("Data:", tbData), ("Natureza:", cbNatureza), ("Descrição:", tbDescricao), ("Quantidade:", tbQuantidade), ("Valor:", tbValor), ("Unidade do preço:", cbUnidadeDoPreco) })
            {
                painel.Controls.Add(new Label { Text = rotulo, AutoSize = true, Anchor = AnchorStyles.Left }, 0, linha);
                painel.Controls.Add(controle, 1, linha++);
            }
            btOk = new Button { Text = "OK", Size = new Size(80, 25) };
            btOk.Click += btOk_Click;
            btCancelar = new Button { Text = "Cancelar", Size = new Size(80, 25), DialogResult = DialogResult.Cancel };
            var botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            botoes.Controls.AddRange(new Control[] { btCancelar, btOk });
            AcceptButton = btOk;
            CancelButton = btCancelar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(420, 230);
            Controls.Add(painel);
            Controls.Add(botoes);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MovimentoDeRebanhoView";
            ShowIcon = false;
            Load += view_Load;
        }
    }

    /// <summary>
    /// Picks one herd movement from the given list.
    /// </summary>
    public class SelecaoDeMovimentoDeRebanhoView : GenericFormModal
    {
        private DataGridView gridMovimentos;
        private Button btOk;

        public SelecaoDeMovimentoDeRebanhoView(List<MovimentosDeRebanhoDTO.Movimento> movimentos) : base()
        {
            InitializeComponent();
            // AutoGenerateColumns is off, so only the columns built in InitializeComponent show,
            // each bound by its property name.
            gridMovimentos.DataSource = movimentos;
        }

        public MovimentosDeRebanhoDTO.Movimento MovimentoSelecionado { get; private set; }

        private void btOk_Click(object sender, EventArgs e)
        {
            // CurrentRow is null when the list is empty, and the form then stays open with a
            // notice.
            if (gridMovimentos.CurrentRow == null)
            {
                showInfo("Selecione um movimento!");
                return;
            }
            // The grid is bound to a list of Movimento, so each row's DataBoundItem is the
            // movement itself.
            MovimentoSelecionado = (MovimentosDeRebanhoDTO.Movimento)gridMovimentos.CurrentRow.DataBoundItem;
            Fecha(true);
        }

        private void InitializeComponent()
        {
            gridMovimentos = new DataGridView
            {
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, AutoGenerateColumns = false, BackgroundColor = SystemColors.Window, MultiSelect = false,
                Dock = DockStyle.Fill, Name = "gridMovimentos", ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            gridMovimentos.RowTemplate.Height = 18;
            gridMovimentos.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("IdMovimento", "Movimento", "#", DataGridViewContentAlignment.MiddleCenter, 70),
                DataGridFacilities.Coluna("Data", "Data", "dd/MM/yyyy", DataGridViewContentAlignment.MiddleCenter, 80),
                DataGridFacilities.Coluna("Natureza", "Natureza", null, DataGridViewContentAlignment.MiddleCenter, 70),
                DataGridFacilities.Coluna("Descricao", "Descrição", null, DataGridViewContentAlignment.MiddleLeft, 0),
                DataGridFacilities.Coluna("Quantidade", "Quantidade", "#,##0.####", DataGridViewContentAlignment.MiddleRight, 80),
                DataGridFacilities.Coluna("Valor", "Valor", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 90)});
            gridMovimentos.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) btOk_Click(btOk, EventArgs.Empty); };
            btOk = new Button { Text = "OK", Size = new Size(80, 25) };
            btOk.Click += btOk_Click;
            var btCancelar = new Button { Text = "Cancelar", Size = new Size(80, 25), DialogResult = DialogResult.Cancel };
            var botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            botoes.Controls.AddRange(new Control[] { btCancelar, btOk });
            AcceptButton = btOk;
            CancelButton = btCancelar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(600, 260);
            Controls.Add(gridMovimentos);
            Controls.Add(botoes);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SelecaoDeMovimentoDeRebanhoView";
            ShowIcon = false;
            Text = "Selecione o movimento de rebanho";
        }
    }
}
