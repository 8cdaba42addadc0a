/*
 * Edits one purchase-invoice item through ItemDeNotaFiscalDeCompraViewModel. The view model holds
 * the item state and calls back into this form through IItemDeNotaFiscalDeCompraView to open the
 * stock-item, fixed-asset, lot and product-grading dialogs. InitializeComponent builds the rows of
 * both tabs. On Load the data sources and bindings are attached, the fiscal tab is dropped when
 * the view model hides it, row visibility is computed and query mode is applied. Every button runs
 * its command through executa, and every notified property change refreshes the row states. OK
 * validates the controls so their bindings push the typed text before Salva.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using GRBase.components;
using GRBase.generico;
using ValnoVia.Interfaces;
using ValnoVia.ViewModels;
using static ValnoVia.Views.CamposDeDialogo;

namespace ValnoVia.Views
{
    // The editor of one purchase-invoice item: product, quantities and values, destination (storage place, lot,
    // fixed asset), grading discounts, accounting split and, on a second page, the fiscal data.
    public class ItemDeNotaFiscalDeCompraView : GenericFormModal, IItemDeNotaFiscalDeCompraView
    {
        /// <summary>
        /// Created in the constructor after InitializeComponent, so every control exists before the
        /// view model is handed this form.
        /// </summary>
        private readonly ItemDeNotaFiscalDeCompraViewModel viewModel;
        private TabControl tabs;
        private TabPage tabItem, tabFiscal;
        private FlowLayoutPanel pnlCampos, pnlFiscal;
        /// <summary>
        /// Each is a whole row returned by linha, holding a label and its controls, and
        /// atualizaEstados shows or hides it as a unit.
        /// </summary>
        private Panel lnDestino, lnMesDeReferencia, lnDescontos, lnLocalDeOrigem, lnLocal, lnLote, lnImobilizado, lnEspecialidade, lnContabilizacao, lnImovelRural;
        private LookupTextBox lookupItemDeEstoque, lookupUnidade, lookupLocalDeOrigem, lookupLocal, lookupImobilizado;
        private TextBox txEspecificacoes, txValorLiquido, txQuantidadeDescontos, txQuantidadeLiquida, txLote, txContabilizacao, txImovelRural,
            txCfopSaida, txCfopEntrada, txDescricaoCfop, txCstIcmsOrigem, txCstIcmsDestino, txCstPis, txCstCofins;
        private NumericTextBox txMes, txAno, txQuantidade, txValorUnitario, txValor, txValorIpi, txValorIcmsSt, txValorFrete, txValorSeguro, txValorOutrasDespesas, txValorDesconto, txLeituraHorimetro;
        /// <summary>
        /// Keyed by view-model property name: ValorBc and Aliquota plus the tax suffix, and the tax
        /// value property. The same key both creates the control and names its binding.
        /// </summary>
        private readonly Dictionary<string, NumericTextBox> impostos = new Dictionary<string, NumericTextBox>();
        private ComboBox cbDestino, cbEspecialidade;
        private Label lbCfop, lbHorimetro;
        private Button btIncluirItemDeEstoque, btIncluirUnidade, btVincularClassificacao, btIncluirClassificacao, btAlterarClassificacao, btDesvincularClassificacao,
            btSelecionarLote, btIncluirLote, btIncluirImobilizado, btClassificar, btSelecionarImovel, btDesvincularImovel, btOk, btCancelar;

        public ItemDeNotaFiscalDeCompraView(NotaFiscalDeCompraDTO nota, NotaFiscalDeCompraDTO.ItemDTO item, bool modoConsulta) : base()
        {
            InitializeComponent();
            viewModel = new ItemDeNotaFiscalDeCompraViewModel(this, nota, item, modoConsulta);
            // Any notified property re-reads the visibility and enable flags; values that change
            // without notice are handled by executa.
            viewModel.PropertyChanged += (s, e) => atualizaEstados();
        }

        public bool EditaItemDeImobilizado(ItemDeImobilizadoDTO bem)
        {
            // True only when the asset editor closes with OK, by which point it has saved the
            // asset and filled its Id.
            using (var view = new ItemDeImobilizadoView(bem))
                return view.ShowDialog(this) == DialogResult.OK;
        }

        public int EditaItemDeEstoque(ItemDeEstoqueDTO itemDeEstoque)
        {
            using (var view = new ItemDeEstoqueView(itemDeEstoque))
                return view.ShowDialog(this) == DialogResult.OK ? itemDeEstoque.Id : 0;
        }

        public bool EditaClassificacaoDoProduto(ClassificacaoDeProdutoDTO classificacao, bool isModoConsulta)
        {
            // The table can be null, either when no tables are loaded or when none matches, and is
            // passed on as is.
            var tabela = viewModel.TabelasDeClassificacao?.FirstOrDefault(t => t.Id == classificacao.IdTabela);
            using (var view = new ClassificacaoDoProdutoView(classificacao, tabela, isModoConsulta))
                return view.ShowDialog(this) == DialogResult.OK && !isModoConsulta;
        }

        public ClassificacoesDeProdutosDTO.Item SelecionaClassificacaoDeProduto(ClassificacoesDeProdutosDTO classificacoes)
        {
            using (var view = new SelecaoDeClassificacaoDeProdutoView(classificacoes))
                return view.ShowDialog(this) == DialogResult.OK ? view.ClassificacaoSelecionada : null;
        }

        public LoteDeEstoqueDTO SelecionaLoteDeEstoque(ItemDeEstoqueDTO itemDeEstoque)
        {
            using (var view = new SelecaoDeLoteDeEstoqueView(itemDeEstoque))
                return view.ShowDialog(this) == DialogResult.OK ? view.LoteSelecionado : null;
        }

        public bool EditaLoteDeEstoque(LoteDeEstoqueDTO lote, bool isModoConsulta)
        {
            using (var view = new LoteDeEstoqueView(lote, isModoConsulta))
                return view.ShowDialog(this) == DialogResult.OK && !isModoConsulta;
        }

        public override void AtribuiDataSources()
        {
            // The origin and destination lookups share one list of storage places.
            lookupItemDeEstoque.DataSource = viewModel.ItensDeEstoque;
            lookupUnidade.DataSource = viewModel.UnidadesDeMedida;
            lookupLocalDeOrigem.DataSource = viewModel.LocaisDeArmazenagem;
            lookupLocal.DataSource = viewModel.LocaisDeArmazenagem;
            lookupImobilizado.DataSource = viewModel.ItensDeImobilizado;
            cbDestino.DataSource = viewModel.Destinos;
            cbEspecialidade.DataSource = viewModel.Especialidades;
        }

        public override void AtribuiDataBindings()
        {
            // Each lookup writes its Id as soon as it changes and shows the matching description
            // read-only.
            ligaLookup(lookupItemDeEstoque, nameof(viewModel.IdItemDeEstoque), nameof(viewModel.NomeDoItemDeEstoque));
            ligaLookup(lookupUnidade, nameof(viewModel.IdUnidadeDeMedida), nameof(viewModel.AbreviaturaDaUnidade));
            ligaLookup(lookupLocalDeOrigem, nameof(viewModel.IdLocalDeArmazenagemDeOrigem), nameof(viewModel.NomeDoLocalDeArmazenagemDeOrigem));
            ligaLookup(lookupLocal, nameof(viewModel.IdLocalDeArmazenagem), nameof(viewModel.NomeDoLocalDeArmazenagem));
            ligaLookup(lookupImobilizado, nameof(viewModel.IdItemDeImobilizado), nameof(viewModel.DescricaoDoItemDeImobilizado));
            cbDestino.DataBindings.Add("SelectedItem", viewModel, nameof(viewModel.Destino), true, DataSourceUpdateMode.OnPropertyChanged);
            cbEspecialidade.DataBindings.Add("SelectedItem", viewModel, nameof(viewModel.Especialidade), true, DataSourceUpdateMode.OnPropertyChanged);
            // A combo box has no SelectedItemChanged event: the choice is written as soon as the user makes it.
            cbDestino.SelectionChangeCommitted += (s, e) => cbDestino.DataBindings[0].WriteValue();
            cbEspecialidade.SelectionChangeCommitted += (s, e) => cbEspecialidade.DataBindings[0].WriteValue();
            liga(txEspecificacoes, nameof(viewModel.Especificacoes), null);
            // Month and year use the format "0", so they show without decimals or grouping.
            liga(txMes, nameof(viewModel.MesDeReferencia), "0");
            liga(txAno, nameof(viewModel.AnoDeReferencia), "0");
            liga(txQuantidade, nameof(viewModel.Quantidade), "0.00##");
            liga(txValorUnitario, nameof(viewModel.ValorUnitario), "0.00##");
            liga(txValor, nameof(viewModel.Valor), "0.00");
            liga(txValorIpi, nameof(viewModel.ValorIpi), "0.00");
            liga(txValorIcmsSt, nameof(viewModel.ValorIcmsSt), "0.00");
            liga(txValorFrete, nameof(viewModel.ValorFrete), "0.00");
            liga(txValorSeguro, nameof(viewModel.ValorSeguro), "0.00");
            liga(txValorOutrasDespesas, nameof(viewModel.ValorOutrasDespesas), "0.00");
            liga(txValorDesconto, nameof(viewModel.ValorDesconto), "0.00");
            liga(txValorLiquido, nameof(viewModel.ValorLiquido), "#,##0.00");
            liga(txQuantidadeDescontos, nameof(viewModel.QuantidadeDescontos), "#,##0.00##");
            liga(txQuantidadeLiquida, nameof(viewModel.QuantidadeLiquida), "#,##0.00##");
            liga(txLote, nameof(viewModel.DescricaoDoLote), null);
            liga(txLeituraHorimetro, nameof(viewModel.LeituraHorimetro), "0.##");
            // The format "0" shows the CFOP as a plain number without separators.
            liga(txCfopSaida, nameof(viewModel.CfopSaida), "0", "");
            liga(txCfopEntrada, nameof(viewModel.CfopEntrada), "0", "");
            liga(txDescricaoCfop, nameof(viewModel.DescricaoCfopEntrada), null);
            liga(txCstIcmsOrigem, nameof(viewModel.CstIcmsOrigem), null);
            liga(txCstIcmsDestino, nameof(viewModel.CstIcmsDestino), null);
            liga(txCstPis, nameof(viewModel.CstPis), null);
            liga(txCstCofins, nameof(viewModel.CstCofins), null);
            foreach (var imposto in impostos)
                liga(imposto.Value, imposto.Key, imposto.Key.StartsWith("Aliquota") ? "0.00##" : "0.00");
            // Read from the nested classification view model and never written back, since the
            // property is changed only through the select and unlink buttons.
            txImovelRural.DataBindings.Add("Text", viewModel.ClassificacaoViewModel, "NomeDoImovelRural", true, DataSourceUpdateMode.Never);
            // Set once here and not bound, so the label keeps this text for the life of the form.
            lbCfop.Text = viewModel.RotuloCfop;
        }

        public override void AplicaModoConsulta()
        {
            // Nothing is locked when editing; the rest runs only in query mode.
            if (!viewModel.IsModoConsulta) return;
            AplicaModoConsulta(this);
            // After the general lockdown the close button and the accounting-split button are
            // shown again, so the user can still close the form and view the split.
            btCancelar.Visible = true;
            btCancelar.Text = "Fechar";
            btClassificar.Visible = true;
            btAlterarClassificacao.Visible = viewModel.IsAlteracaoDeClassificacaoDeProdutoVisivel;
        }

        // An empty box stands for null only in the nullable fields (nulo = "").
        private void liga(Control controle, string propriedade, string formato, object nulo = null)
        {
            // Read-only boxes never write back; the others write when they validate, which is on
            // leaving the control or in ValidateChildren on OK.
            var atualizacao = controle is TextBox texto && texto.ReadOnly ? DataSourceUpdateMode.Never : DataSourceUpdateMode.OnValidation;
            controle.DataBindings.Add("Text", viewModel, propriedade, true, atualizacao, nulo, formato);
        }

        private void ligaLookup(LookupTextBox lookup, string propriedadeDoId, string propriedadeDaDescricao)
        {
            lookup.DataBindings.Add("SelectedId", viewModel, propriedadeDoId, true, DataSourceUpdateMode.OnPropertyChanged);
            lookup.TextBox.DataBindings.Add("Text", viewModel, propriedadeDaDescricao, true, DataSourceUpdateMode.Never);
        }

        // The flags are plain getters, so they are re-read after every change the view model notifies.
        private void atualizaEstados()
        {
            lnDestino.Visible = viewModel.IsDestinoVisivel;
            lnMesDeReferencia.Visible = viewModel.IsMesDeReferenciaVisivel;
            lnDescontos.Visible = viewModel.IsPanelDeDescontosVisivel;
            lnLocalDeOrigem.Visible = viewModel.IsLocalDeArmazenagemDeOrigemVisivel;
            lnLocal.Visible = viewModel.IsLocalDeArmazenagemVisivel;
            lnLote.Visible = viewModel.IsLoteVisivel;
            // The asset row stays visible when only inclusion is allowed, so the "+" button can be
            // reached even while the lookup is disabled.
            lnImobilizado.Visible = viewModel.IsItemDeImobilizadoVisivel || viewModel.IsInclusaoDeItemDeImobilizadoVisivel;
            lnEspecialidade.Visible = viewModel.IsEspecialidadeVisivel || viewModel.IsLeituraHorimetroVisivel;
            cbEspecialidade.Visible = viewModel.IsEspecialidadeVisivel;
            // The chained assignment shows or hides the hour-meter label and box together.
            lbHorimetro.Visible = txLeituraHorimetro.Visible = viewModel.IsLeituraHorimetroVisivel;
            lnContabilizacao.Visible = viewModel.IsContaContabilVisivel;
            lnImovelRural.Visible = viewModel.IsImovelRuralVisivel;
            // A missing accounting split counts as no lines, so the summary below still renders.
            var linhas = viewModel.Item.ClassificacaoContabil?.Itens ?? new List<ClassificacaoContabilDTO.Item>();
            var conta = viewModel.ClassificacaoViewModel.Linhas.FirstOrDefault()?.NomeDaContaContabil;
            // One account named Insumos with 3 lines summing 1500.5 shows as "Insumos e mais 2 -
            // 1,500.50"; with no lines it shows "(sem conta) - 0.00".
            txContabilizacao.Text = $"{conta ?? "(sem conta)"}{(linhas.Count > 1 ? $" e mais {linhas.Count - 1}" : "")} - {linhas.Sum(l => l.Valor):#,##0.00}";
            // In query mode the editing controls keep the state AplicaModoConsulta gave them.
            if (viewModel.IsModoConsulta) return;
            lookupItemDeEstoque.Enabled = viewModel.IsEdicaoDeItemDeEstoqueHabilitada;
            lookupImobilizado.Enabled = viewModel.IsItemDeImobilizadoVisivel;
            btIncluirItemDeEstoque.Enabled = viewModel.IsInclusaoDeItemDeEstoqueHabilitada;
            btIncluirUnidade.Enabled = viewModel.IsInclusaoDeUnidadeDeMedidaHabilitada;
            btIncluirImobilizado.Visible = viewModel.IsInclusaoDeItemDeImobilizadoVisivel;
            btVincularClassificacao.Visible = viewModel.IsVinculacaoDeClassificacaoDeProdutoVisivel;
            btIncluirClassificacao.Visible = viewModel.IsInclusaoDeClassificacaoDeProdutoVisivel;
            btAlterarClassificacao.Visible = viewModel.IsAlteracaoDeClassificacaoDeProdutoVisivel;
            btDesvincularClassificacao.Visible = viewModel.IsDesvinculacaoDeClassificacaoDeProdutoVisivel;
        }

        // Several setters and commands change values without notifying them: every binding is re-read afterwards.
        private void executa(Action acao)
        {
            // Errors are shown and swallowed so the form stays open; the cursor is reset whether
            // or not the command succeeded.
            try { acao(); }
            catch (Exception ex) { showMessage(ex); }
            finally { showDefaultCursor(); }
            // Runs after a failed command too, so any values it changed before throwing are still
            // shown.
            ReleLigacoes();
            atualizaEstados();
        }


        private void classifica()
        {
            // Passes the query flag so the split opens read-only in query mode.
            EdicaoDaClassificacaoContabil.Edita(this, viewModel.ClassificacaoViewModel, viewModel.IsModoConsulta);
        }

        private void view_Load(object sender, EventArgs e)
        {
            // Sources are assigned before bindings so the bound values can be matched against the
            // filled lists.
            AtribuiDataSources();
            AtribuiDataBindings();
            // A removed tab stays out for the life of the form; its controls stay bound but cannot
            // be seen.
            if (!viewModel.IsPanelDadosFiscaisVisivel) tabs.TabPages.Remove(tabFiscal);
            // States are computed after binding, and query mode is applied last so its lockdown
            // wins.
            atualizaEstados();
            AplicaModoConsulta();
        }

        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see Escape before the focused control does.
            if (e.KeyCode == Keys.Escape) Close();
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // If any bound control fails validation, Salva is not called and the form stays open.
            if (ValidateChildren()) viewModel.Salva();
        }

        private void InitializeComponent()
        {
            tabs = new TabControl { Dock = DockStyle.Fill };
            tabItem = new TabPage("Item");
            tabFiscal = new TabPage("Dados fiscais");
            pnlCampos = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(6) };
            pnlFiscal = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(6) };
            tabItem.Controls.Add(pnlCampos);
            tabFiscal.Controls.Add(pnlFiscal);
            tabs.TabPages.Add(tabItem);
            tabs.TabPages.Add(tabFiscal);

            lookupItemDeEstoque = lookup("lookupItemDeEstoque", 330);
            btIncluirItemDeEstoque = botao("+", (s, e) => executa(viewModel.IncluiItemDeEstoque));
            txEspecificacoes = texto(400, false);
            txEspecificacoes.Multiline = true;
            txEspecificacoes.Height = 36;
            cbDestino = new ComboBox { Name = "cbDestino", DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
            txMes = numero("txMes", 0, 40);
            txAno = numero("txAno", 0, 50);
            txQuantidade = numero("txQuantidade", 4, 100);
            lookupUnidade = lookup("lookupUnidade", 80);
            btIncluirUnidade = botao("+", (s, e) => executa(viewModel.IncluiUnidadeDeMedida));
            txValorUnitario = numero("txValorUnitario", 4, 100);
            txValor = numero("txValor", 2, 100);
            txValorIpi = numero("txValorIpi", 2, 80);
            txValorIcmsSt = numero("txValorIcmsSt", 2, 80);
            txValorFrete = numero("txValorFrete", 2, 80);
            txValorSeguro = numero("txValorSeguro", 2, 80);
            txValorOutrasDespesas = numero("txValorOutrasDespesas", 2, 80);
            txValorDesconto = numero("txValorDesconto", 2, 80);
            txValorLiquido = texto(100, true);
            txValorLiquido.TextAlign = HorizontalAlignment.Right;
            txQuantidadeDescontos = texto(80, true);
            txQuantidadeLiquida = texto(80, true);
            btVincularClassificacao = botao("Vincular", (s, e) => executa(viewModel.VinculaClassificacaoDoProduto), 60);
            btIncluirClassificacao = botao("Incluir", (s, e) => executa(viewModel.IncluiClassificacaoDoProduto), 60);
            btAlterarClassificacao = botao("Alterar", (s, e) => executa(viewModel.AlteraClassificacaoDoProduto), 60);
            btDesvincularClassificacao = botao("x", (s, e) => executa(viewModel.DesvinculaClassificacaoDoProduto));
            lookupLocalDeOrigem = lookup("lookupLocalDeOrigem", 300);
            lookupLocal = lookup("lookupLocal", 300);
            txLote = texto(250, true);
            btSelecionarLote = botao("...", (s, e) => executa(viewModel.SelecionaLoteDeEstoque));
            btIncluirLote = botao("+", (s, e) => executa(viewModel.IncluiLoteDeEstoque));
            lookupImobilizado = lookup("lookupImobilizado", 300);
            lookupImobilizado.IsIdVisible = true;
            btIncluirImobilizado = botao("+", (s, e) => executa(viewModel.IncluiItemDeImobilizado));
            cbEspecialidade = new ComboBox { Name = "cbEspecialidade", DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
            lbHorimetro = rotulo("Horímetro:");
            txLeituraHorimetro = numero("txLeituraHorimetro", 2, 80);
            txContabilizacao = texto(300, true);
            btClassificar = botao("...", (s, e) => executa(classifica));
            txImovelRural = texto(300, true);
            btSelecionarImovel = botao("...", (s, e) => executa(viewModel.SelecionaImovelRural));
            btDesvincularImovel = botao("x", (s, e) => executa(viewModel.DesvinculaImovelRural));

            linha(pnlCampos, "Produto:", lookupItemDeEstoque, btIncluirItemDeEstoque);
            linha(pnlCampos, "Especificações:", txEspecificacoes);
            lnDestino = linha(pnlCampos, "Destino:", cbDestino);
            lnMesDeReferencia = linha(pnlCampos, "Mês/ano de referência:", txMes, txAno);
            linha(pnlCampos, "Quantidade:", txQuantidade, rotulo("Unidade:"), lookupUnidade, btIncluirUnidade);
            linha(pnlCampos, "Valor unitário:", txValorUnitario, rotulo("Valor:"), txValor);
            linha(pnlCampos, "IPI:", txValorIpi, rotulo("ICMS ST:"), txValorIcmsSt);
            linha(pnlCampos, "Frete:", txValorFrete, rotulo("Seguro:"), txValorSeguro, rotulo("Outras:"), txValorOutrasDespesas);
            linha(pnlCampos, "Desconto:", txValorDesconto, rotulo("Valor líquido:"), txValorLiquido);
            lnDescontos = linha(pnlCampos, "Descontos:", txQuantidadeDescontos, rotulo("Líquida:"), txQuantidadeLiquida,
                btVincularClassificacao, btIncluirClassificacao, btAlterarClassificacao, btDesvincularClassificacao);
            lnLocalDeOrigem = linha(pnlCampos, "Local de origem:", lookupLocalDeOrigem);
            lnLocal = linha(pnlCampos, "Local de armazenagem:", lookupLocal);
            lnLote = linha(pnlCampos, "Lote:", txLote, btSelecionarLote, btIncluirLote);
            lnImobilizado = linha(pnlCampos, "Imobilizado:", lookupImobilizado, btIncluirImobilizado);
            lnEspecialidade = linha(pnlCampos, "Especialidade:", cbEspecialidade, lbHorimetro, txLeituraHorimetro);
            lnContabilizacao = linha(pnlCampos, "Contabilização:", txContabilizacao, btClassificar);
            lnImovelRural = linha(pnlCampos, "Imóvel rural:", txImovelRural, btSelecionarImovel, btDesvincularImovel);

            txCfopSaida = texto(60, false);
            txCfopEntrada = texto(60, false);
            txDescricaoCfop = texto(250, true);
            txCstIcmsOrigem = texto(50, false);
            txCstIcmsDestino = texto(50, false);
            txCstPis = texto(50, false);
            txCstCofins = texto(50, false);
            linha(pnlFiscal, "CFOP de origem:", txCfopSaida, botao("...", (s, e) => executa(viewModel.SelecionaCfopSaida)));
            lbCfop = (Label)linha(pnlFiscal, "CFOP:", txCfopEntrada, botao("...", (s, e) => executa(viewModel.SelecionaCfopEntrada)), txDescricaoCfop).Controls[0];
            linha(pnlFiscal, "CST ICMS origem:", txCstIcmsOrigem, botao("...", (s, e) => executa(viewModel.SelecionaCstIcmsOrigem)),
                rotulo("Destino:"), txCstIcmsDestino, botao("...", (s, e) => executa(viewModel.SelecionaCstIcmsDestino)));
            linha(pnlFiscal, "CST PIS:", txCstPis, botao("...", (s, e) => executa(viewModel.SelecionaCstPis)),
                rotulo("CST COFINS:"), txCstCofins, botao("...", (s, e) => executa(viewModel.SelecionaCstCofins)));
            foreach (var (titulo, sufixo, valor) in new[] { ("ICMS", "Icms", "ValorIcms"), ("ICMS ST", "IcmsSt", "ValorIcmsStReadonly"), ("PIS", "Pis", "ValorPis"),
                ("PIS ST", "PisSt", "ValorPisSt"), ("COFINS", "Cofins", "ValorCofins"), ("COFINS ST", "CofinsSt", "ValorCofinsSt") })
            {
                var bc = impostos["ValorBc" + sufixo] = numero("txValorBc" + sufixo, 2, 90);
                var aliquota = impostos["Aliquota" + sufixo] = numero("txAliquota" + sufixo, 4, 60);
                var imposto = impostos[valor] = numero("tx" + valor, 2, 90);
                imposto.ReadOnly = valor == "ValorIcmsStReadonly";
                linha(pnlFiscal, "BC " + titulo + ":", bc, rotulo("Alíquota:"), aliquota, rotulo("Valor:"), imposto);
            }

            btOk = new Button { Name = "btOk", Text = "OK", Width = 80 };
            btOk.Click += btOk_Click;
            btCancelar = new Button { Name = "btCancelar", Text = "Cancelar", Width = 80, DialogResult = DialogResult.Cancel };
            var pnlBotoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            pnlBotoes.Controls.Add(btCancelar);
            pnlBotoes.Controls.Add(btOk);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btCancelar;
            ClientSize = new Size(620, 560);
            Controls.Add(tabs);
            Controls.Add(pnlBotoes);
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ItemDeNotaFiscalDeCompraView";
            ShowIcon = false;
            Text = "Item da nota fiscal de entrada";
            Load += view_Load;
            KeyDown += view_KeyDown;
        }

        /// <summary>
        /// IsNullableId allows a lookup to be cleared so its bound Id becomes null.
        /// </summary>
        private static LookupTextBox lookup(string nome, int largura)
        {
            return new LookupTextBox { Name = nome, Width = largura, IsNullableId = true };
        }

        /// <summary>
        /// The returned panel has the row's label as its first control, which is how
        /// InitializeComponent gets lbCfop.
        /// </summary>
        private Panel linha(FlowLayoutPanel painel, string rotulo, params Control[] controles) => CamposDeDialogo.linha(painel, 600, 145, Font, rotulo, controles);
    }
}
