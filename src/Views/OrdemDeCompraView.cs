/*
 * Shows a purchase order in a modal Windows Forms dialog: header fields, an item grid, the overall
 * discount and total, and toolbar actions. The constructor builds the controls and then creates
 * the view model, passing this form as its view, so the view model can open the selection and
 * item-editing dialogs through it. Load binds every display control one-way to the view model and
 * then adjusts the form for consultation mode. Button, key and grid events only forward to the
 * view model or close the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DataTransfer.DTO;
using Domain.selectable;
using Facilities.classes;
using GRBase.generico;
using GRBase.generico.Views;
using ValnoVia.Interfaces;
using ValnoVia.ViewModels;

namespace ValnoVia.Views
{
    public class OrdemDeCompraView : GenericFormModal, IOrdemDeCompraView
    {
        private readonly OrdemDeCompraViewModel viewModel;
        private ToolStrip toolBar;
        private ToolStripButton btEditarItem;
        private ToolStripButton btImprimir;
        private ToolStripButton btVerificacoesOrcamentarias;
        private TableLayoutPanel pnlCabecalho;
        private DataGridView gridItens;
        private Panel pnlRodape;
        private TextBox txDesconto;
        private TextBox txTotal;
        private Button btOk;
        private Button btFechar;

        public OrdemDeCompraView(OrdemDeCompraDTO ordem, bool isModoConsulta) : base()
        {
            InitializeComponent();
            // The caption is read from Titulo once, here; it is not bound, so later changes to
            // Titulo do not reach it.
            viewModel = new OrdemDeCompraViewModel(this, ordem, isModoConsulta);
            Text = viewModel.Titulo;
        }

        /// <summary>
        /// Each campo call adds a label and text box to the header grid, so calling this twice
        /// would duplicate controls and bindings. Example: Situação (column 0, row 2, span 1) and
        /// Prazo de entrega (column 2, row 2) put their boxes in columns 1 and 3 of the same row.
        /// </summary>
        public override void AtribuiDataBindings()
        {
            campo("Empresa:", nameof(viewModel.NomeDaEmpresa), 0, 0, 3);
            campo("Fornecedor:", nameof(viewModel.NomeDoFornecedor), 0, 1, 3);
            campo("Situação:", nameof(viewModel.SituacaoDaAprovacao), 0, 2, 1);
            campo("Prazo de entrega:", nameof(viewModel.PrazoDeEntrega), 2, 2, 1);
            campo("Entrega:", nameof(viewModel.EnderecoDeEntrega), 0, 3, 3);
            campo("Pagamento:", nameof(viewModel.CondicaoDePagamento), 0, 4, 3);
            campo("Observações:", nameof(viewModel.Observacoes), 0, 5, 3);
            // The footer boxes are read-only and never write back. The "#,##0.00" format follows
            // the current culture's separators.
            txDesconto.DataBindings.Add("Text", viewModel, nameof(viewModel.Desconto), true, DataSourceUpdateMode.Never, null, "#,##0.00");
            txTotal.DataBindings.Add("Text", viewModel, nameof(viewModel.Total), true, DataSourceUpdateMode.Never, null, "#,##0.00");
            // The grid's AutoGenerateColumns is false, so only the ten columns built in
            // InitializeComponent appear, matched to item properties by name.
            gridItens.DataSource = viewModel.Itens;
        }

        /// <summary>
        /// Only the OK button and the edit button's caption depend on the mode; the grid is
        /// read-only either way.
        /// </summary>
        public override void AplicaModoConsulta()
        {
            btOk.Visible = !viewModel.IsModoConsulta;
            btEditarItem.Text = viewModel.IsModoConsulta ? "Consultar item" : "Alterar item";
        }

        public ItemDeEstoqueDTO SelecionaItemDeEstoque(List<GrupoDeEstoqueDTO> grupos, List<ItemDeEstoqueDTO> itens)
        {
            return seleciona("Selecione o item de estoque", itens);
        }

        public void EnviaOrdemPorEmail(string nomeDoArquivoPdf, OrdemDeCompraDTO ordem)
        {
            throw new NotImplementedException();
        }

        public CulturaDTO SelecionaCultura(List<CulturaDTO> culturas)
        {
            return seleciona("Selecione a cultura", culturas);
        }

        public List<ClienteFornecedorDTO.ContaCorrenteDTO> SelecionaContasCorrentesDoFornecedor(string nomeDoFornecedor, List<ClienteFornecedorDTO.ContaCorrenteDTO> contasCorrentes)
        {
            throw new NotImplementedException();
        }

        public EmpresaDTO.Endereco SelecionaEnderecoDeEmpresa(List<EmpresaDTO.Endereco> enderecos)
        {
            throw new NotImplementedException();
        }

        public List<RequisicaoDeCompraDTO.Item> SelecionaItensDeRequisicaoDeCompra(int idEmpresa)
        {
            throw new NotImplementedException();
        }

        public bool EditaConversaoDeMoeda(DocumentoEmMoedaEstrangeiraDTO documento, string simboloDaMoeda, bool isModoConsulta)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns true only when the item dialog closes with OK; the dialog is disposed
        /// afterwards.
        /// </summary>
        public bool EditaItem(OrdemDeCompraDTO ordem, OrdemDeCompraDTO.Item item, bool isModoConsulta)
        {
            using (var view = new ItemDeOrdemDeCompraView(ordem, item, isModoConsulta))
                return view.ShowDialog(this) == DialogResult.OK;
        }

        public EmpenhoDTO SelecionaEmpenho(IEnumerable<EmpenhoDTO> empenhos)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shows the picker owned by this form. It returns null on cancel, when nothing is
        /// selected, or when the selected Objeto is not a T.
        /// </summary>
        private T seleciona<T>(string titulo, IEnumerable<T> itens) where T : class
        {
            using (var view = new SelecionaItemView(titulo, new ExtendedSelectableListFactory().Create(itens)))
                return view.ShowDialog(this) == DialogResult.OK ? view.ItemSelecionado?.Objeto as T : null;
        }

        /// <summary>
        /// The label goes in the given column and the text box in the next one. With four columns,
        /// a span of 3 from column 1 fills the rest of the row.
        /// </summary>
        private void campo(string rotulo, string propriedade, int coluna, int linha, int colunasOcupadas)
        {
            var texto = new TextBox { ReadOnly = true, Dock = DockStyle.Fill, BackColor = SystemColors.Window };
            texto.DataBindings.Add("Text", viewModel, propriedade, true, DataSourceUpdateMode.Never);
            pnlCabecalho.Controls.Add(new Label { Text = rotulo, AutoSize = true, Anchor = AnchorStyles.Left }, coluna, linha);
            pnlCabecalho.Controls.Add(texto, coluna + 1, linha);
            pnlCabecalho.SetColumnSpan(texto, colunasOcupadas);
        }

        /// <summary>
        /// Bindings are made before the mode is applied.
        /// </summary>
        private void view_Load(object sender, EventArgs e)
        {
            AtribuiDataBindings();
            AplicaModoConsulta();
        }

        /// <summary>
        /// KeyPreview is set, so Escape reaches the form even when a child control has focus.
        /// </summary>
        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) Close();
        }

        /// <summary>
        /// CurrentRow is null when the grid has no rows, so nothing is edited then.
        /// </summary>
        private void btEditarItem_Click(object sender, EventArgs e)
        {
            if (gridItens.CurrentRow != null) viewModel.EditaItem(gridItens.CurrentRow.Index);
        }

        private void gridItens_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the column header gives RowIndex -1 and is ignored.
            if (e.RowIndex >= 0) viewModel.EditaItem(e.RowIndex);
        }

        private void btImprimir_Click(object sender, EventArgs e)
        {
            viewModel.Imprime();
        }

        // WPF: its host is created here, when the user asks, so the form still opens where WPF does not load (Mono).
        private void btVerificacoesOrcamentarias_Click(object sender, EventArgs e)
        {
            // The window takes this form's font, and the WPF content is given the current culture
            // so its formatting matches the WinForms controls.
            using (var janela = new GenericFormModal { Text = "Verificações orçamentárias - " + viewModel.Titulo, ClientSize = new Size(760, 260), Font = Font, ShowIcon = false, MinimizeBox = false })
            {
                janela.Controls.Add(new System.Windows.Forms.Integration.ElementHost { Dock = DockStyle.Fill, Child = new UserControls.VerificacoesOrcamentariasDeOrdemDeCompraUserControl(viewModel)
                    { Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag) } });
                janela.ShowDialog(this);
            }
        }

        /// <summary>
        /// OK is hidden in consultation mode, so Finaliza runs only while editing; this handler
        /// does not close the form itself.
        /// </summary>
        private void btOk_Click(object sender, EventArgs e)
        {
            viewModel.Finaliza();
        }

        private void btFechar_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Docked controls are laid out in reverse order of addition, so the footer, toolbar and
        /// header claim their edges before the Fill grid takes the remaining space. The header
        /// height of 164 is six 26-pixel rows plus 8 pixels of vertical padding.
        /// </summary>
        private void InitializeComponent()
        {
            toolBar = new ToolStrip();
            btEditarItem = new ToolStripButton();
            btImprimir = new ToolStripButton();
            btVerificacoesOrcamentarias = new ToolStripButton();
            pnlCabecalho = new TableLayoutPanel();
            gridItens = new DataGridView();
            pnlRodape = new Panel();
            txDesconto = new TextBox();
            txTotal = new TextBox();
            btOk = new Button();
            btFechar = new Button();
            ((System.ComponentModel.ISupportInitialize)gridItens).BeginInit();
            toolBar.SuspendLayout();
            pnlRodape.SuspendLayout();
            SuspendLayout();
            toolBar.BackColor = Color.LightSteelBlue;
            toolBar.GripStyle = ToolStripGripStyle.Hidden;
            toolBar.Items.AddRange(new ToolStripItem[] { btEditarItem, btImprimir, btVerificacoesOrcamentarias });
            toolBar.Padding = new Padding(5, 5, 1, 5);
            toolBar.RenderMode = ToolStripRenderMode.System;
            btEditarItem.Text = "Consultar item";
            btEditarItem.Click += btEditarItem_Click;
            btImprimir.Text = "Imprimir";
            btImprimir.Click += btImprimir_Click;
            btVerificacoesOrcamentarias.Text = "Verificações orçamentárias";
            btVerificacoesOrcamentarias.Click += btVerificacoesOrcamentarias_Click;
            pnlCabecalho.ColumnCount = 4;
            pnlCabecalho.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95F));
            pnlCabecalho.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            pnlCabecalho.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 105F));
            pnlCabecalho.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            pnlCabecalho.RowCount = 6;
            for (var i = 0; i < 6; i++) pnlCabecalho.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Height = 164;
            pnlCabecalho.Padding = new Padding(6, 4, 6, 4);
            gridItens.AllowUserToAddRows = false;
            gridItens.AllowUserToDeleteRows = false;
            gridItens.AllowUserToResizeRows = false;
            gridItens.AutoGenerateColumns = false;
            gridItens.BackgroundColor = Color.White;
            gridItens.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
            gridItens.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            gridItens.ColumnHeadersDefaultCellStyle.BackColor = Color.WhiteSmoke;
            gridItens.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            gridItens.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("IdItemDeEstoque", "Código", "0000", DataGridViewContentAlignment.MiddleCenter, 60),
                DataGridFacilities.Coluna("NomeDoItem", "Descrição", null, DataGridViewContentAlignment.MiddleLeft, 0),
                DataGridFacilities.Coluna("AbreviaturaDaUnidade", "Unidade", null, DataGridViewContentAlignment.MiddleCenter, 60),
                DataGridFacilities.Coluna("Quantidade", "Quantidade", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 85),
                DataGridFacilities.Coluna("PrecoUnitario", "Preço unitário", "#,##0.00##", DataGridViewContentAlignment.MiddleRight, 85),
                DataGridFacilities.Coluna("ValorBruto", "Valor bruto", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 85),
                DataGridFacilities.Coluna("Desconto", "Desconto", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 75),
                DataGridFacilities.Coluna("ValorDaCompra", "Valor líquido", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 85),
                DataGridFacilities.Coluna("QuantidadeRecebida", "Quantidade recebida", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 85),
                DataGridFacilities.Coluna("SaldoAReceber", "Saldo a receber", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 85)});
            gridItens.Dock = DockStyle.Fill;
            gridItens.GridColor = SystemColors.ControlLight;
            gridItens.ReadOnly = true;
            gridItens.RowHeadersVisible = false;
            gridItens.RowTemplate.Height = 18;
            gridItens.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridItens.MultiSelect = false;
            gridItens.CellDoubleClick += gridItens_CellDoubleClick;
            pnlRodape.Dock = DockStyle.Bottom;
            pnlRodape.Size = new Size(896, 40);
            pnlRodape.Controls.Add(new Label { Text = "Desconto geral:", AutoSize = true, Location = new Point(10, 13) });
            txDesconto.ReadOnly = true;
            txDesconto.TextAlign = HorizontalAlignment.Right;
            txDesconto.SetBounds(105, 9, 100, 21);
            pnlRodape.Controls.Add(txDesconto);
            pnlRodape.Controls.Add(new Label { Text = "Total:", AutoSize = true, Location = new Point(220, 13) });
            txTotal.ReadOnly = true;
            txTotal.TextAlign = HorizontalAlignment.Right;
            txTotal.SetBounds(260, 9, 110, 21);
            pnlRodape.Controls.Add(txTotal);
            btOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btOk.SetBounds(720, 8, 80, 25);
            btOk.Text = "OK";
            btOk.Click += btOk_Click;
            pnlRodape.Controls.Add(btOk);
            btFechar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btFechar.SetBounds(806, 8, 80, 25);
            btFechar.Text = "Fechar";
            btFechar.Click += btFechar_Click;
            pnlRodape.Controls.Add(btFechar);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(896, 480);
            Controls.Add(gridItens);
            Controls.Add(pnlCabecalho);
            Controls.Add(toolBar);
            Controls.Add(pnlRodape);
            Font = new Font("Tahoma", 8.25F);
            KeyPreview = true;
            MinimizeBox = false;
            Name = "OrdemDeCompraView";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Load += view_Load;
            KeyDown += view_KeyDown;
            ((System.ComponentModel.ISupportInitialize)gridItens).EndInit();
            toolBar.ResumeLayout(false);
            toolBar.PerformLayout();
            pnlRodape.ResumeLayout(false);
            pnlRodape.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
