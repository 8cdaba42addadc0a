/*
 * Lays out the form in code and leaves every decision to LancamentoDeContasAPagarViewModel, which
 * receives this form as ILancamentoDeContasAPagarView and calls back into it for forecast
 * selection, the barcode prompt and visibility refreshes. On Load the combos and grid are filled
 * first, then bindings are attached, then visibility and enabled states are applied. Read-only and
 * free-text fields travel through WinForms bindings. Combo choices, account codes and the
 * instalment count are pushed to the view model from commit or validation handlers and read back
 * from it. Grid actions pass a row index to the view model and repaint the grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.selectable;
using Facilities.classes;
using GRBase.generico;
using ValnoVia.Interfaces;
using ValnoVia.ViewModels;

namespace ValnoVia.Views
{
    /// <summary>
    /// Entry of purchase invoices in accounts payable: header, business unit, interest-provision accounts, tags, notes
    /// and the instalments (count, due dates by frequency, forecasts, boleto barcodes). Salvar posts through the view
    /// model, which closes the form with OK once the store has accepted it.
    /// </summary>
    public class LancamentoDeContasAPagarView : GenericFormModal, ILancamentoDeContasAPagarView
    {
        /// <summary>
        /// These exact strings go to GeraVencimentos as the chosen frequency, so the view model
        /// must recognise them; Mensal is preselected.
        /// </summary>
        private static readonly string[] frequencias = { "Diária", "Semanal", "Quinzenal", "Mensal", "Bimestral", "Trimestral", "Semestral", "Anual" };
        private readonly LancamentoDeContasAPagarViewModel viewModel;

        private TextBox txEmpresa;
        private TextBox txFornecedor;
        private TextBox txDataEmissao;
        private TextBox txNumeroDocumento;
        private ComboBox cbFormaDeCobranca;
        private Label lbMoeda;
        private ComboBox cbMoeda;
        private TextBox txValorTotal;
        private Label lbValorEmMoedaEstrangeira;
        private TextBox txValorEmMoedaEstrangeira;
        private Label lbUnidadeDeNegocio;
        private TextBox txUnidadeDeNegocio;
        private Button btSelecionaUnidadeDeNegocio;
        private Button btLimpaUnidadeDeNegocio;
        private TextBox txContaDeDebito;
        private TextBox txNomeDaContaDeDebito;
        private Button btSelecionaContaDeDebito;
        private TextBox txContaDeCredito;
        private TextBox txNomeDaContaDeCredito;
        private Button btSelecionaContaDeCredito;
        private Label lbTag1;
        private ComboBox cbTag1;
        private Label lbTag2;
        private ComboBox cbTag2;
        private TextBox txObservacoes;
        private TextBox txNumeroDeParcelas;
        private ComboBox cbFrequencia;
        private Button btGeraVencimentos;
        private Button btCodigoDeBarras;
        private Button btRemoveCodigoDeBarras;
        private DataGridView grid;
        private DataGridViewButtonColumn colPrevisao;
        private DataGridViewComboBoxColumn colFormaDeBaixa;
        private DataGridViewTextBoxColumn colCodigoDeBarras;
        private TextBox txValorPrincipal;
        private TextBox txJuros;
        private TextBox txValor;
        private Button btSalvar;
        private Button btCancelar;

        public LancamentoDeContasAPagarView(List<NotaFiscalDeCompraDTO> notas, LancamentoDeContasAPagarDTO lancamento) : base()
        {
            InitializeComponent();
            viewModel = new LancamentoDeContasAPagarViewModel(this, notas, lancamento);
        }

        public override void AtribuiDataSources()
        {
            // Forms of payment are added as plain items, not bound, so SelectedItem takes only
            // when the view model's value equals one of them; otherwise the combo starts empty.
            cbFormaDeCobranca.Items.AddRange(viewModel.FormasDeCobranca.Cast<object>().ToArray());
            cbFormaDeCobranca.SelectedItem = viewModel.FormaDeCobranca;
            cbMoeda.DisplayMember = "Nome";
            cbMoeda.ValueMember = "Id";
            // DisplayMember and ValueMember are set before DataSource, so the combo shows Nome and
            // reports Id, and SelectedValue can then pick the currency by id.
            cbMoeda.DataSource = viewModel.Moedas;
            cbMoeda.SelectedValue = viewModel.IdMoeda;
            if (viewModel.Tag1Visivel) cbTag1.Items.AddRange(viewModel.ValoresDaTag1.Cast<object>().ToArray());
            if (viewModel.Tag2Visivel) cbTag2.Items.AddRange(viewModel.ValoresDaTag2.Cast<object>().ToArray());
            // A null tag value becomes the empty string, which selects something only if the list
            // holds an empty entry; a hidden tag has no items and stays unselected.
            cbTag1.SelectedItem = viewModel.ValorDaTag1 ?? string.Empty;
            cbTag2.SelectedItem = viewModel.ValorDaTag2 ?? string.Empty;
            cbFrequencia.Items.AddRange(frequencias);
            cbFrequencia.SelectedItem = "Mensal";
            // Because AutoGenerateColumns is off, only the columns built in InitializeComponent
            // appear, and each reads the row property named by its DataPropertyName.
            grid.DataSource = viewModel.Parcelas;
        }

        public override void AtribuiDataBindings()
        {
            // With Never, a box only displays: changes in the view model still reach it, but
            // typing is never written back.
            liga(txEmpresa, nameof(viewModel.NomeDaEmpresa), DataSourceUpdateMode.Never);
            liga(txFornecedor, nameof(viewModel.NomeDoFornecedor), DataSourceUpdateMode.Never);
            // OnValidation writes the value back only when the box passes validation, either on
            // losing focus or through ValidateChildren.
            liga(txDataEmissao, nameof(viewModel.DataEmissao), DataSourceUpdateMode.OnValidation);
            liga(txNumeroDocumento, nameof(viewModel.NumeroDocumento), DataSourceUpdateMode.OnValidation);
            // With the #,##0.00 format, 1234.5 shows as 1,234.50, using the current culture's
            // separators.
            liga(txValorTotal, nameof(viewModel.ValorTotal), DataSourceUpdateMode.Never, "#,##0.00");
            liga(txValorEmMoedaEstrangeira, nameof(viewModel.ValorEmMoedaEstrangeira), DataSourceUpdateMode.Never, "#,##0.00");
            liga(txUnidadeDeNegocio, nameof(viewModel.NomeDaUnidadeDeNegocio), DataSourceUpdateMode.Never);
            liga(txNomeDaContaDeDebito, nameof(viewModel.NomeDaContaDeDebitoDaProvisaoDeJuros), DataSourceUpdateMode.Never);
            liga(txNomeDaContaDeCredito, nameof(viewModel.NomeDaContaDeCreditoDaProvisaoDeJuros), DataSourceUpdateMode.Never);
            liga(txObservacoes, nameof(viewModel.Observacoes), DataSourceUpdateMode.OnValidation);
            liga(txValorPrincipal, nameof(viewModel.ValorPrincipal), DataSourceUpdateMode.Never, "#,##0.00");
            liga(txJuros, nameof(viewModel.ValorDosJurosProvisionados), DataSourceUpdateMode.Never, "#,##0.00");
            liga(txValor, nameof(viewModel.Valor), DataSourceUpdateMode.Never, "#,##0.00");
            // Label texts are copied once rather than bound, so later changes in the view model do
            // not reach them.
            lbValorEmMoedaEstrangeira.Text = viewModel.RotuloValorMoedaEstrangeira;
            lbTag1.Text = viewModel.RotuloDaTag1;
            lbTag2.Text = viewModel.RotuloDaTag2;
            // Account codes are drawn by mostraCodigosDeContas instead of a binding. The
            // instalment count is copied here and written back in txNumeroDeParcelas_Validated.
            mostraCodigosDeContas();
            txNumeroDeParcelas.Text = viewModel.NumeroDeParcelas.ToString();
        }

        public override void AtribuiPermissoes()
        {
            // Each chained assignment gives a label and its controls the same flag, so they are
            // shown or hidden together.
            lbMoeda.Visible = cbMoeda.Visible = viewModel.IsMoedaVisivel;
            lbValorEmMoedaEstrangeira.Visible = txValorEmMoedaEstrangeira.Visible = viewModel.IsMoedaEstrangeira;
            lbUnidadeDeNegocio.Visible = txUnidadeDeNegocio.Visible = btSelecionaUnidadeDeNegocio.Visible = btLimpaUnidadeDeNegocio.Visible = viewModel.IsUnidadeDeNegocioVisivel;
            lbTag1.Visible = cbTag1.Visible = viewModel.Tag1Visivel;
            lbTag2.Visible = cbTag2.Visible = viewModel.Tag2Visivel;
            txObservacoes.ReadOnly = !viewModel.IsObservacoesHabilitadas;
            cbFormaDeCobranca.Enabled = viewModel.IsAlteracaoDaFormaDeCobrancaPermitida;
            colPrevisao.Visible = colFormaDeBaixa.Visible = viewModel.IsPrevisaoBaseVisivel;
            // Called again by the view model when the payment method changes: the barcode controls follow it.
            colCodigoDeBarras.Visible = btCodigoDeBarras.Visible = btRemoveCodigoDeBarras.Visible = viewModel.IsCodigoDeBarrasVisivel;
        }

        /// <summary>
        /// Each caption joins id, principal and settlement form; for example, id 12 with principal
        /// 1500 reads "12 - 1,500.00 (...)". The chosen proxy comes back through Objeto, or null
        /// when nothing is chosen.
        /// </summary>
        public PrevisaoDeContaAPagarProxy SelecionaPrevisao(List<PrevisaoDeContaAPagarProxy> previsoes)
        {
            var lista = new ExtendedSelectableList();
            foreach (var previsao in previsoes)
                lista.AddItem(new SelectableItem { Id = previsao.Id, Caption = $"{previsao.Id} - {previsao.ValorPrincipal:#,##0.00} ({previsao.FormaDeBaixa})", Objeto = previsao });
            return SelecionaItem("Seleção de previsão de conta a pagar", lista)?.Objeto as PrevisaoDeContaAPagarProxy;
        }

        /// <summary>
        /// Builds a temporary modal prompt owned by this form. Cancel, closing the prompt or a
        /// blank entry returns null; otherwise the trimmed text is returned. The text is read
        /// before the using block disposes the prompt.
        /// </summary>
        public string EditaCodigoDeBarras()
        {
            using (var dialogo = new Form())
            {
                var txCodigo = new TextBox { Location = new Point(12, 30), Width = 436 };
                var btOk = new Button { Text = "OK", Location = new Point(292, 62), Size = new Size(75, 25), DialogResult = DialogResult.OK };
                var btCancela = new Button { Text = "Cancelar", Location = new Point(373, 62), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
                dialogo.Controls.AddRange(new Control[] { new Label { Text = "Código de barras ou linha digitável do boleto:", Location = new Point(12, 10), AutoSize = true }, txCodigo, btOk, btCancela });
                dialogo.Text = "Código de barras";
                dialogo.ClientSize = new Size(460, 98);
                dialogo.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialogo.StartPosition = FormStartPosition.CenterParent;
                dialogo.MinimizeBox = dialogo.MaximizeBox = dialogo.ShowInTaskbar = false;
                dialogo.AcceptButton = btOk;
                dialogo.CancelButton = btCancela;
                if (dialogo.ShowDialog(this) != DialogResult.OK || string.IsNullOrWhiteSpace(txCodigo.Text)) return null;
                return txCodigo.Text.Trim();
            }
        }

        /// <summary>
        /// Every binding goes through here with formatting enabled, so a null value shows as an
        /// empty box; only the money fields pass a format.
        /// </summary>
        private void liga(Control controle, string propriedade, DataSourceUpdateMode modo, string formato = null)
        {
            controle.DataBindings.Add("Text", viewModel, propriedade, true, modo, string.Empty, formato);
        }

        private void mostraCodigosDeContas()
        {
            // A code of 0 means no account and is shown as an empty box, and codigo maps an empty
            // box back to 0, so the round trip is stable.
            txContaDeDebito.Text = viewModel.CodigoDaContaDeDebitoDaProvisaoDeJuros == 0 ? string.Empty : viewModel.CodigoDaContaDeDebitoDaProvisaoDeJuros.ToString();
            txContaDeCredito.Text = viewModel.CodigoDaContaDeCreditoDaProvisaoDeJuros == 0 ? string.Empty : viewModel.CodigoDaContaDeCreditoDaProvisaoDeJuros.ToString();
        }

        private static int codigo(TextBox texto)
        {
            // Empty or non-numeric text becomes 0; for example, "12a" gives 0, which the form
            // shows as no account.
            return int.TryParse(texto.Text.Trim(), out var valor) ? valor : 0;
        }

        private int linhaAtual()
        {
            // Returns -1 when the grid has no current row, and the barcode handlers pass that
            // value on unchanged.
            return grid.CurrentRow?.Index ?? -1;
        }

        private void view_Load(object sender, EventArgs e)
        {
            AtribuiDataSources();
            AtribuiDataBindings();
            AtribuiPermissoes();
        }

        private void cbFormaDeCobranca_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted fires only on a user choice, not on the SelectedItem
            // assignments in AtribuiDataSources, so loading the form never writes these values
            // back.
            viewModel.FormaDeCobranca = cbFormaDeCobranca.SelectedItem as string;
        }

        private void cbMoeda_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The pattern match skips a null or non-int SelectedValue, which leaves IdMoeda
            // unchanged.
            if (cbMoeda.SelectedValue is int idMoeda) viewModel.IdMoeda = idMoeda;
        }

        private void cbTag1_SelectionChangeCommitted(object sender, EventArgs e)
        {
            viewModel.ValorDaTag1 = cbTag1.SelectedItem as string;
        }

        private void cbTag2_SelectionChangeCommitted(object sender, EventArgs e)
        {
            viewModel.ValorDaTag2 = cbTag2.SelectedItem as string;
        }

        private void txContaDeDebito_Validated(object sender, EventArgs e)
        {
            // After the box passes validation, the parsed code goes to the view model and the box
            // is redrawn from it; typing "abc" sends 0, and the box then shows empty.
            viewModel.CodigoDaContaDeDebitoDaProvisaoDeJuros = codigo(txContaDeDebito);
            mostraCodigosDeContas();
        }

        private void txContaDeCredito_Validated(object sender, EventArgs e)
        {
            viewModel.CodigoDaContaDeCreditoDaProvisaoDeJuros = codigo(txContaDeCredito);
            mostraCodigosDeContas();
        }

        private void btSelecionaContaDeDebito_Click(object sender, EventArgs e)
        {
            // The view model runs the selection. Codes are redrawn here because they are not
            // bound, while account names follow through their bindings.
            viewModel.SelecionaContaDeDebitoDaProvisaoDeJuros();
            mostraCodigosDeContas();
        }

        private void btSelecionaContaDeCredito_Click(object sender, EventArgs e)
        {
            viewModel.SelecionaContaDeCreditoDaProvisaoDeJuros();
            mostraCodigosDeContas();
        }

        private void btSelecionaUnidadeDeNegocio_Click(object sender, EventArgs e)
        {
            viewModel.SelecionaUnidadeDeNegocio();
        }

        private void btLimpaUnidadeDeNegocio_Click(object sender, EventArgs e)
        {
            viewModel.LimpaUnidadeDeNegocio();
        }

        // The count re-splits the total (the rest on the last instalment); a count out of range is refused and shown back.
        private void txNumeroDeParcelas_Validated(object sender, EventArgs e)
        {
            try
            {
                // Non-numeric text is turned into an exception so that it reaches the same message
                // as a count the view model's setter refuses.
                if (!int.TryParse(txNumeroDeParcelas.Text.Trim(), out var numero)) throw new Exception("Número de parcelas inválido!");
                viewModel.NumeroDeParcelas = numero;
            }
            catch (Exception ex)
            {
                showMessage(ex);
            }
            // The box is always rewritten from the view model, so after a refused entry the last
            // accepted count reappears.
            txNumeroDeParcelas.Text = viewModel.NumeroDeParcelas.ToString();
        }

        private void btGeraVencimentos_Click(object sender, EventArgs e)
        {
            try
            {
                // The frequency is passed as its display text, for example Quinzenal, and
                // exceptions from the view model are shown as a message.
                viewModel.GeraVencimentos(cbFrequencia.SelectedItem as string);
            }
            catch (Exception ex)
            {
                showMessage(ex);
            }
        }

        private void btCodigoDeBarras_Click(object sender, EventArgs e)
        {
            // Refresh repaints the grid so the changed barcode status shows at once.
            viewModel.LancaCodigoDeBarras(linhaAtual());
            grid.Refresh();
        }

        private void btRemoveCodigoDeBarras_Click(object sender, EventArgs e)
        {
            viewModel.RemoveCodigoDeBarras(linhaAtual());
            grid.Refresh();
        }

        private void grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Button cells raise CellContentClick; header clicks (row -1) and clicks on other
            // columns are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex != colPrevisao.Index) return;
            viewModel.UtilizaPrevisao(e.RowIndex);
            grid.Refresh();
        }

        // The way a forecast is settled is chosen only once the instalment has one.
        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The grid row index is used directly as an index into viewModel.Parcelas.
            if (e.ColumnIndex == colFormaDeBaixa.Index && viewModel.Parcelas[e.RowIndex].Parcela.Previsao == null) e.Cancel = true;
        }

        private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // The message is the inner exception's, then the exception's own, then a generic text.
            // Handling this event replaces the grid's default error dialog.
            showMessage(e.Exception?.InnerException?.Message ?? e.Exception?.Message ?? "Valor inválido!");
            e.Cancel = true;
        }

        private void btSalvar_Click(object sender, EventArgs e)
        {
            // ValidateChildren runs the Validated handlers and OnValidation bindings of every box,
            // and EndEdit commits any cell still being edited, so values typed just before Salvar
            // are saved.
            ValidateChildren();
            grid.EndEdit();
            viewModel.SalvaLancamento();
        }

        private void btCancelar_Click(object sender, EventArgs e)
        {
            // Esc also reaches this handler, because btCancelar is the CancelButton.
            Fecha(false);
        }

        private static Label rotulo(string texto, int x, int y)
        {
            // Labels sit 3 pixels lower to line up with the box on the same row; for example, y 38
            // places the label at 41.
            return new Label { Text = texto, Location = new Point(x, y + 3), AutoSize = true };
        }

        private static TextBox texto(int x, int y, int largura, bool somenteLeitura = false, bool direita = false)
        {
            return new TextBox { Location = new Point(x, y), Width = largura, ReadOnly = somenteLeitura, TextAlign = direita ? HorizontalAlignment.Right : HorizontalAlignment.Left, BackColor = SystemColors.Window };
        }

        private static ComboBox lista(int x, int y, int largura)
        {
            // DropDownList blocks free typing, so SelectedItem is always one of the added entries
            // or null.
            return new ComboBox { Location = new Point(x, y), Width = largura, DropDownStyle = ComboBoxStyle.DropDownList };
        }

        private static Button botao(string texto, int x, int y, int largura, EventHandler clique)
        {
            var bt = new Button { Text = texto, Location = new Point(x, y), Size = new Size(largura, 23) };
            bt.Click += clique;
            return bt;
        }

        /// <summary>
        /// Positions are absolute on a 762 by 532 client area, with rows every 26 pixels (12, 38,
        /// 64, and so on). Controls used later are kept in fields, while static labels are created
        /// inline in AddRange. The two settlement choices are the only values the combo column
        /// accepts from the rows.
        /// </summary>
        private void InitializeComponent()
        {
            txEmpresa = texto(130, 12, 240, true);
            txFornecedor = texto(450, 12, 300, true);
            txDataEmissao = texto(130, 38, 80);
            txNumeroDocumento = texto(290, 38, 120);
            cbFormaDeCobranca = lista(560, 38, 190);
            cbFormaDeCobranca.SelectionChangeCommitted += cbFormaDeCobranca_SelectionChangeCommitted;
            lbMoeda = rotulo("Moeda:", 12, 64);
            cbMoeda = lista(130, 64, 150);
            cbMoeda.SelectionChangeCommitted += cbMoeda_SelectionChangeCommitted;
            txValorTotal = texto(370, 64, 110, true, true);
            lbValorEmMoedaEstrangeira = rotulo("Valor:", 500, 64);
            txValorEmMoedaEstrangeira = texto(600, 64, 110, true, true);
            lbUnidadeDeNegocio = rotulo("Unidade de negócio:", 12, 90);
            txUnidadeDeNegocio = texto(130, 90, 280, true);
            btSelecionaUnidadeDeNegocio = botao("...", 414, 89, 30, btSelecionaUnidadeDeNegocio_Click);
            btLimpaUnidadeDeNegocio = botao("X", 446, 89, 30, btLimpaUnidadeDeNegocio_Click);
            txContaDeDebito = texto(130, 116, 70);
            txContaDeDebito.Validated += txContaDeDebito_Validated;
            txNomeDaContaDeDebito = texto(204, 116, 300, true);
            btSelecionaContaDeDebito = botao("...", 508, 115, 30, btSelecionaContaDeDebito_Click);
            txContaDeCredito = texto(130, 142, 70);
            txContaDeCredito.Validated += txContaDeCredito_Validated;
            txNomeDaContaDeCredito = texto(204, 142, 300, true);
            btSelecionaContaDeCredito = botao("...", 508, 141, 30, btSelecionaContaDeCredito_Click);
            lbTag1 = rotulo("Tag1", 12, 168);
            cbTag1 = lista(138, 168, 192);
            cbTag1.SelectionChangeCommitted += cbTag1_SelectionChangeCommitted;
            lbTag2 = rotulo("Tag2", 400, 168);
            cbTag2 = lista(508, 168, 200);
            cbTag2.SelectionChangeCommitted += cbTag2_SelectionChangeCommitted;
            txObservacoes = texto(130, 194, 620);
            txObservacoes.Multiline = true;
            txObservacoes.Height = 40;
            txObservacoes.ScrollBars = ScrollBars.Vertical;
            txNumeroDeParcelas = texto(130, 244, 40, false, true);
            txNumeroDeParcelas.Validated += txNumeroDeParcelas_Validated;
            cbFrequencia = lista(260, 244, 100);
            btGeraVencimentos = botao("Gerar vencimentos", 364, 243, 120, btGeraVencimentos_Click);
            btCodigoDeBarras = botao("Código de barras", 510, 243, 115, btCodigoDeBarras_Click);
            btRemoveCodigoDeBarras = botao("Remover código", 630, 243, 120, btRemoveCodigoDeBarras_Click);

            grid = new DataGridView
            {
                Location = new Point(12, 272), Size = new Size(738, 180), AutoGenerateColumns = false, AllowUserToAddRows = false,
                AllowUserToDeleteRows = false, AllowUserToResizeRows = false, RowHeadersVisible = false, MultiSelect = false,
                BackgroundColor = Color.White, SelectionMode = DataGridViewSelectionMode.CellSelect, EditMode = DataGridViewEditMode.EditOnEnter
            };
            colPrevisao = new DataGridViewButtonColumn { DataPropertyName = "IdPrevisaoBase", Name = "IdPrevisaoBase", HeaderText = "Previsão", Width = 80 };
            colFormaDeBaixa = new DataGridViewComboBoxColumn { DataPropertyName = "FormaDeBaixaDaPrevisaoBase", Name = "FormaDeBaixaDaPrevisaoBase", HeaderText = "Baixa da previsão", Width = 120, DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing };
            colFormaDeBaixa.Items.AddRange("Atualizar o valor", "Excluir");
            colCodigoDeBarras = DataGridFacilities.Coluna("SituacaoDoCodigoDeBarras", "Cód. barras", null, DataGridViewContentAlignment.MiddleCenter, 70);
            var colVencimento = new DataGridViewTextBoxColumn { DataPropertyName = "VencimentoFormatado", Name = "VencimentoFormatado", HeaderText = "Vencimento", Width = 85 };
            colVencimento.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            var colPrincipal = new DataGridViewTextBoxColumn { DataPropertyName = "ValorPrincipal", Name = "ValorPrincipal", HeaderText = "Valor principal", Width = 100 };
            colPrincipal.DefaultCellStyle.Format = "#,##0.00";
            colPrincipal.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            var colJuros = new DataGridViewTextBoxColumn { DataPropertyName = "ValorDosJurosProvisionados", Name = "ValorDosJurosProvisionados", HeaderText = "Juros provisionados", Width = 100 };
            colJuros.DefaultCellStyle.Format = "#,##0.00";
            colJuros.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            grid.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("Numero", "Parcela", null, DataGridViewContentAlignment.MiddleCenter, 55),
                colVencimento, colPrincipal, colJuros,
                DataGridFacilities.Coluna("Valor", "Valor", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 0),
                colPrevisao, colFormaDeBaixa, colCodigoDeBarras });
            grid.CellContentClick += grid_CellContentClick;
            grid.CellBeginEdit += grid_CellBeginEdit;
            grid.DataError += grid_DataError;

            txValorPrincipal = texto(420, 460, 100, true, true);
            txJuros = texto(530, 460, 100, true, true);
            txValor = texto(640, 460, 110, true, true);
            btSalvar = botao("Salvar", 594, 496, 75, btSalvar_Click);
            btCancelar = botao("Cancelar", 675, 496, 75, btCancelar_Click);
            btCancelar.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] {
                rotulo("Empresa:", 12, 12), txEmpresa, rotulo("Fornecedor:", 380, 12), txFornecedor,
                rotulo("Data de emissão:", 12, 38), txDataEmissao, rotulo("Documento:", 220, 38), txNumeroDocumento,
                rotulo("Forma de cobrança:", 440, 38), cbFormaDeCobranca,
                lbMoeda, cbMoeda, rotulo("Valor total:", 300, 64), txValorTotal, lbValorEmMoedaEstrangeira, txValorEmMoedaEstrangeira,
                lbUnidadeDeNegocio, txUnidadeDeNegocio, btSelecionaUnidadeDeNegocio, btLimpaUnidadeDeNegocio,
                rotulo("Juros - débito:", 12, 116), txContaDeDebito, txNomeDaContaDeDebito, btSelecionaContaDeDebito,
                rotulo("Juros - crédito:", 12, 142), txContaDeCredito, txNomeDaContaDeCredito, btSelecionaContaDeCredito,
                lbTag1, cbTag1, lbTag2, cbTag2, rotulo("Observações:", 12, 194), txObservacoes,
                rotulo("Nº de parcelas:", 12, 244), txNumeroDeParcelas, rotulo("Vencimentos:", 180, 244), cbFrequencia,
                btGeraVencimentos, btCodigoDeBarras, btRemoveCodigoDeBarras, grid,
                rotulo("Totais:", 370, 460), txValorPrincipal, txJuros, txValor, btSalvar, btCancelar });
            AcceptButton = btSalvar;
            CancelButton = btCancelar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(762, 532);
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LancamentoDeContasAPagarView";
            ShowIcon = false;
            Text = "Lançamento em contas a pagar";
            Load += view_Load;
        }
    }
}
