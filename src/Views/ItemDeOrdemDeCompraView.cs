/*
 * Shows and edits one line of a purchase order in a modal dialog whose fields are bound to an
 * ItemDeOrdemDeCompraViewModel, which also gets this form back as its view interface. The form
 * builds its rows in code, and the view model drives it through PropertyChanged, which re-reads
 * which rows are shown and which fields are editable. On Load the steps run in a fixed order:
 * combo sources, bindings, states, then consultation mode. The view model calls back into the form
 * to run the pickers and the origins grid, and each returns null or false when the user cancels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DataTransfer.DTO;
using Domain.selectable;
using GRBase.generico;
using GRBase.generico.Views;
using ValnoVia.Interfaces;
using ValnoVia.ViewModels;
using static ValnoVia.Views.CamposDeDialogo;

namespace ValnoVia.Views
{
    public class ItemDeOrdemDeCompraView : GenericFormModal, IItemDeOrdemDeCompraView
    {
        /// <summary>
        /// Created after InitializeComponent, so the button lambdas read it only when clicked,
        /// never during construction.
        /// </summary>
        private readonly ItemDeOrdemDeCompraViewModel viewModel;
        private FlowLayoutPanel pnlCampos;
        /// <summary>
        /// These rows are the only ones atualizaEstados shows or hides; rows built without a field
        /// stay visible at all times.
        /// </summary>
        private Panel lnItemDeEstoque, lnOperacaoAgricola, lnCultura, lnPrioridade, lnOrigens, lnValorUnitarioMedio, lnValorNaoReembolsavel, lnImobilizado;
        private TextBox txNomeDoItem, txNomeDaOperacaoAgricola, txNomeDaCultura, txQuantidade, txUnidade, txPrecoUnitario, txValorBruto, txDesconto, txValorRateioDesconto,
            txValorDaCompra, txValorUnitarioMedio, txValorNaoReembolsavel, txReferencia, txReferenciaAlternativa, txAplicacao, txEspecificacao, txCodigoDeFrota, txDescricaoDeItemDeImobilizado;
        private ComboBox cbDestino, cbPrioridade;
        private Button btSelecionarItemDeEstoque, btSelecionarOperacaoAgricola, btSelecionarCultura, btSelecionarUnidade, btEditarOrigens, btSelecionarImobilizado, btRemoverImobilizado, btOk, btCancelar;

        public ItemDeOrdemDeCompraView(OrdemDeCompraDTO ordem, OrdemDeCompraDTO.Item item, bool isModoConsulta) : base()
        {
            InitializeComponent();
            // The view model receives this form through IItemDeOrdemDeCompraView and calls back
            // into the Seleciona/EditaOrigens methods below.
            viewModel = new ItemDeOrdemDeCompraViewModel(this, ordem, item, isModoConsulta);
            viewModel.PropertyChanged += (s, e) => atualizaEstados();
        }

        public override void AtribuiDataSources()
        {
            // The lists are set before AtribuiDataBindings runs, so the SelectedItem bindings can
            // find the view model's current value among the combo items.
            cbDestino.DataSource = viewModel.Destinos;
            cbPrioridade.DataSource = viewModel.NiveisDePrioridade;
        }

        public override void AtribuiDataBindings()
        {
            liga(txNomeDoItem, "Text", nameof(viewModel.NomeDoItem), null);
            liga(txNomeDaOperacaoAgricola, "Text", nameof(viewModel.NomeDaOperacaoAgricola), null);
            liga(txNomeDaCultura, "Text", nameof(viewModel.NomeDaCultura), null);
            liga(cbDestino, "SelectedItem", nameof(viewModel.Destino), null);
            liga(cbPrioridade, "SelectedItem", nameof(viewModel.Prioridade), null);
            liga(txQuantidade, "Text", nameof(viewModel.Quantidade), "#,##0.00##");
            liga(txUnidade, "Text", nameof(viewModel.AbreviaturaDaUnidade), null);
            liga(txPrecoUnitario, "Text", nameof(viewModel.PrecoUnitario), "#,##0.00##");
            liga(txValorBruto, "Text", nameof(viewModel.ValorBruto), "#,##0.00");
            liga(txDesconto, "Text", nameof(viewModel.Desconto), "#,##0.00");
            liga(txValorRateioDesconto, "Text", nameof(viewModel.ValorRateioDesconto), "#,##0.00");
            liga(txValorDaCompra, "Text", nameof(viewModel.ValorDaCompra), "#,##0.00");
            liga(txValorUnitarioMedio, "Text", nameof(viewModel.ValorUnitarioMedio), "#,##0.0000");
            liga(txValorNaoReembolsavel, "Text", nameof(viewModel.ValorNaoReembolsavel), "#,##0.00");
            liga(txReferencia, "Text", nameof(viewModel.Referencia), null);
            liga(txReferenciaAlternativa, "Text", nameof(viewModel.ReferenciaAlternativa), null);
            liga(txAplicacao, "Text", nameof(viewModel.Aplicacao), null);
            liga(txEspecificacao, "Text", nameof(viewModel.Especificacao), null);
            liga(txCodigoDeFrota, "Text", nameof(viewModel.CodigoDeFrota), null);
            liga(txDescricaoDeItemDeImobilizado, "Text", nameof(viewModel.DescricaoDeItemDeImobilizado), null);
        }

        public override void AplicaModoConsulta()
        {
            // In edit mode nothing is changed here; the editable state comes only from
            // atualizaEstados.
            if (!viewModel.IsModoConsulta) return;
            AplicaModoConsulta(this);
            // After the generic read-only pass, Cancelar is shown as "Fechar" and the origins
            // button stays usable so the origins can still be viewed read-only.
            btCancelar.Visible = true;
            btCancelar.Text = "Fechar";
            btEditarOrigens.Visible = true;
        }

        public ItemDeEstoqueDTO SelecionaItemDeEstoque(List<GrupoDeEstoqueDTO> grupos, List<ItemDeEstoqueDTO> itens)
        {
            // Only the item list is offered; the result is null when the picker is cancelled.
            return seleciona("Selecione o item de estoque", itens);
        }

        public ItemDeImobilizadoDTO SelecionaItemDoImobilizado(List<ItemDeImobilizadoDTO> itensDoImobilizado)
        {
            return seleciona("Selecione o item do imobilizado", itensDoImobilizado);
        }

        public bool EditaOrigens(string nomeDoItem, string abreviaturaDaUnidade, List<OrdemDeCompraDTO.OrigemDeItem> origens, bool isModoConsulta)
        {
            // Builds a throwaway dialog with a single Quantidade column over the given origins and
            // disposes it on return.
            using (var form = new Form { Text = nomeDoItem, ClientSize = new Size(320, 240), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowIcon = false, ShowInTaskbar = false, Font = Font })
            {
                var grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, ReadOnly = isModoConsulta, BackgroundColor = Color.White };
                var quantidade = new DataGridViewTextBoxColumn { DataPropertyName = "Quantidade", HeaderText = "Quantidade (" + abreviaturaDaUnidade + ")", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
                quantidade.DefaultCellStyle.Format = "#,##0.00##";
                quantidade.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                grid.Columns.Add(quantidade);
                // BindingList wraps the passed list without copying it, so edits in the grid land
                // directly in the caller's origens.
                grid.DataSource = new BindingList<OrdemDeCompraDTO.OrigemDeItem>(origens);
                // RightToLeft flow puts the first button added (cancelar) at the far right and OK
                // to its left.
                var botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
                var cancelar = new Button { Text = isModoConsulta ? "Fechar" : "Cancelar", DialogResult = DialogResult.Cancel };
                botoes.Controls.Add(cancelar);
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Visible = !isModoConsulta };
                botoes.Controls.Add(ok);
                form.CancelButton = cancelar;
                form.Controls.Add(grid);
                form.Controls.Add(botoes);
                // Returns true only for OK outside consultation mode; in that mode OK is hidden
                // and the grid is read-only, so the result is always false.
                return form.ShowDialog(this) == DialogResult.OK && !isModoConsulta;
            }
        }

        public OperacaoAgricolaDTO SelecionaOperacaoAgricola(List<OperacaoAgricolaDTO> operacoes)
        {
            return seleciona("Selecione a operação agrícola", operacoes);
        }

        public CulturaDTO SelecionaCultura(List<CulturaDTO> culturas)
        {
            return seleciona("Selecione a cultura", culturas);
        }

        private T seleciona<T>(string titulo, IEnumerable<T> itens) where T : class
        {
            // The items are wrapped by ExtendedSelectableListFactory, and the chosen entry's
            // Objeto is cast back to T; cancelling, selecting nothing or getting a different type
            // all yield null.
            using (var view = new SelecionaItemView(titulo, new ExtendedSelectableListFactory().Create(itens)))
                return view.ShowDialog(this) == DialogResult.OK ? view.ItemSelecionado?.Objeto as T : null;
        }

        private void liga(Control controle, string propriedadeDoControle, string propriedade, string formato)
        {
            // ReadOnly is read when the binding is created, which view_Load does before
            // atualizaEstados changes it. The write-back mode is therefore fixed by the ReadOnly
            // state set in InitializeComponent. Read-only boxes never write back; the rest write
            // when they validate.
            var atualizacao = controle is TextBox texto && texto.ReadOnly ? DataSourceUpdateMode.Never : DataSourceUpdateMode.OnValidation;
            // Formatting is enabled with the given format, so "#,##0.00##" shows 1234.5 as
            // 1,234.50 and 0.12345 as 0.1235, using the current culture's separators.
            controle.DataBindings.Add(propriedadeDoControle, viewModel, propriedade, true, atualizacao, null, formato);
        }

        // The flags are plain getters, so they are re-read after every change the view model notifies.
        private void atualizaEstados()
        {
            lnItemDeEstoque.Visible = viewModel.IsItemDeEstoqueVisivel;
            lnOperacaoAgricola.Visible = viewModel.IsOperacaoAgricolaVisivel;
            lnCultura.Visible = viewModel.IsCulturaVisivel;
            lnPrioridade.Visible = viewModel.IsPrioridadeVisivel;
            lnOrigens.Visible = viewModel.IsEdicaoDeOrigensVisivel;
            lnValorUnitarioMedio.Visible = viewModel.IsValorUnitarioMedioVisivel;
            lnValorNaoReembolsavel.Visible = viewModel.IsValorNaoReembolsavelVisivel;
            lnImobilizado.Visible = viewModel.IsImobilizadoVisivel;
            // In consultation mode AplicaModoConsulta has already locked the fields, so only
            // visibility keeps tracking the view model.
            if (viewModel.IsModoConsulta) return;
            txNomeDoItem.ReadOnly = !viewModel.IsNomeDoItemHabilitado;
            btSelecionarItemDeEstoque.Enabled = viewModel.IsItemDeEstoqueHabilitado;
            txQuantidade.ReadOnly = !viewModel.IsQuantidadeHabilitada;
            cbDestino.Enabled = viewModel.IsDestinoHabilitado;
            // One flag governs all four requisition fields together.
            txReferencia.ReadOnly = txReferenciaAlternativa.ReadOnly = txAplicacao.ReadOnly = txEspecificacao.ReadOnly = !viewModel.IsDadosDaRequisicaoHabilitados;
        }

        private void view_Load(object sender, EventArgs e)
        {
            // Sources come first, then bindings, then states, then consultation mode, so the
            // read-only pass sees the final controls.
            AtribuiDataSources();
            AtribuiDataBindings();
            atualizaEstados();
            AplicaModoConsulta();
        }

        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Escape closes the form even while a child control has focus.
            if (e.KeyCode == Keys.Escape) Close();
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // ValidateChildren pushes pending text-box edits into the view model, because bindings
            // update on validation; Salva runs only if every child validates. btOk has no
            // DialogResult, so a click alone does not close the form.
            if (ValidateChildren()) viewModel.Salva();
        }

        /// <summary>
        /// Each linha call appends a row to pnlCampos, so the order of the calls is the
        /// top-to-bottom order of the rows.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCampos = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(8) };
            txNomeDoItem = texto(330, false);
            btSelecionarItemDeEstoque = botao("...", (s, e) => viewModel.SelecionaItemDeEstoque());
            txNomeDaOperacaoAgricola = texto(330, true);
            btSelecionarOperacaoAgricola = botao("...", (s, e) => viewModel.SelecionaOperacaoAgricola());
            txNomeDaCultura = texto(330, true);
            btSelecionarCultura = botao("...", (s, e) => viewModel.SelecionaCultura());
            cbDestino = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
            cbPrioridade = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
            txQuantidade = texto(100, false);
            txUnidade = texto(50, true);
            btSelecionarUnidade = botao("...", (s, e) => viewModel.SelecionaUnidadeDeMedida());
            btEditarOrigens = botao("Requisições de origem", (s, e) => viewModel.EditaOrigens());
            btEditarOrigens.Width = 150;
            txPrecoUnitario = texto(100, false);
            txValorBruto = texto(100, false);
            txDesconto = texto(100, false);
            txValorRateioDesconto = texto(100, true);
            txValorDaCompra = texto(100, true);
            txValorUnitarioMedio = texto(100, true);
            txValorNaoReembolsavel = texto(100, true);
            txReferencia = texto(200, false);
            txReferenciaAlternativa = texto(200, false);
            txAplicacao = texto(370, false);
            txEspecificacao = texto(370, false);
            txEspecificacao.Multiline = true;
            txEspecificacao.Height = 48;
            txCodigoDeFrota = texto(80, false);
            txDescricaoDeItemDeImobilizado = texto(210, true);
            btSelecionarImobilizado = botao("...", (s, e) => viewModel.SelecionaItemDoImobilizado());
            btRemoverImobilizado = botao("x", (s, e) => viewModel.RemoveItemDoImobilizado());
            lnItemDeEstoque = linha("Produto:", txNomeDoItem, btSelecionarItemDeEstoque);
            lnOperacaoAgricola = linha("Operação agrícola:", txNomeDaOperacaoAgricola, btSelecionarOperacaoAgricola);
            lnCultura = linha("Cultura:", txNomeDaCultura, btSelecionarCultura);
            linha("Destino:", cbDestino);
            lnPrioridade = linha("Prioridade:", cbPrioridade);
            linha("Quantidade:", txQuantidade, txUnidade, btSelecionarUnidade);
            lnOrigens = linha("", btEditarOrigens);
            linha("Preço unitário:", txPrecoUnitario);
            linha("Valor bruto:", txValorBruto);
            linha("Desconto:", txDesconto);
            linha("Rateio do desconto:", txValorRateioDesconto);
            linha("Valor da compra:", txValorDaCompra);
            lnValorUnitarioMedio = linha("Valor unitário médio:", txValorUnitarioMedio);
            lnValorNaoReembolsavel = linha("Valor não reembolsável:", txValorNaoReembolsavel);
            linha("Referência:", txReferencia);
            linha("Ref. alternativa:", txReferenciaAlternativa);
            linha("Aplicação:", txAplicacao);
            linha("Especificação:", txEspecificacao);
            lnImobilizado = linha("Imobilizado:", txCodigoDeFrota, txDescricaoDeItemDeImobilizado, btSelecionarImobilizado, btRemoverImobilizado);
            btOk = new Button { Text = "OK", Width = 80 };
            btOk.Click += btOk_Click;
            btCancelar = new Button { Text = "Cancelar", Width = 80, DialogResult = DialogResult.Cancel };
            var pnlBotoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            pnlBotoes.Controls.Add(btCancelar);
            pnlBotoes.Controls.Add(btOk);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btCancelar;
            ClientSize = new Size(540, 520);
            Controls.Add(pnlCampos);
            Controls.Add(pnlBotoes);
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ItemDeOrdemDeCompraView";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Item da ordem de compra";
            Load += view_Load;
            KeyDown += view_KeyDown;
        }

        /// <summary>
        /// Adds the label and controls as one row of pnlCampos and returns that row's panel.
        /// </summary>
        private Panel linha(string rotulo, params Control[] controles) => CamposDeDialogo.linha(pnlCampos, 500, 130, Font, rotulo, controles);
    }
}
