/*
 * Edits a freight bill through a view model, using a form built entirely in code. On Load, the
 * view assigns the lookup and autocomplete sources, binds each control to a view-model property,
 * sets row visibility and the accounting summary, and then applies read-only mode. Every
 * toolbar-style button runs through executa, which shows any exception, restores the cursor,
 * re-reads the bindings and recomputes the visible rows. The view model calls back through
 * IConhecimentoDeTransporteView, for example to let the user pick a purchase-order item.
 */
using System;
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
    // The freight bill (CT-e) editor: document, carrier, weights and values, order link, accounting split and rural property.
    public class ConhecimentoDeTransporteView : GenericFormModal, IConhecimentoDeTransporteView
    {
        private readonly ConhecimentoDeTransporteViewModel viewModel;
        /// <summary>
        /// Kept so atualizaEstados can read the accounting split and classified value straight from
        /// the DTO.
        /// </summary>
        private readonly ConhecimentoDeTransporteDTO conhecimento;
        private FlowLayoutPanel pnlCampos;
        private Panel lnAnoAgricola, lnSincronizacao, lnContabilizacao, lnImovelRural;
        private DateTextBox tbDataDeEmissao, tbDataDeEntrada;
        private LookupTextBox lookupAnoAgricola, lookupTransportadora;
        private TextBox txSerie, txMotorista, txPlaca1, txPlaca2, txTipoDeSincronizacao, txOrdemDeCompra, txContabilizacao, txImovelRural, txObservacoes, txDataDeFechamento;
        private NumericTextBox txNumero, txPesoBruto, txTara, txPesoLiquido, txValorPorTonelada, txValorTotalBruto, txPesoBaseDesconto, txPrecoDesconto, txValorDesconto, txValorTotalLiquido;
        private Label lbOrdemDeCompra, lbImovelRural;
        private Button btImportarPesos, btSelecionarOrdem, btDesvincularOrdem, btClassificar, btDividirDebito, btSelecionarImovel, btDesvincularImovel, btSalvar, btCancelar;

        public ConhecimentoDeTransporteView(ConhecimentoDeTransporteDTO conhecimento, bool isEmbutido, bool modoConsulta) : base()
        {
            InitializeComponent();
            this.conhecimento = conhecimento;
            // Built after InitializeComponent, so the controls the view model may reach already
            // exist; every notification it raises re-runs atualizaEstados.
            viewModel = new ConhecimentoDeTransporteViewModel(this, conhecimento, isEmbutido, modoConsulta);
            viewModel.PropertyChanged += (s, e) => atualizaEstados();
        }

        /// <summary>
        /// Returns null when the picker is cancelled; ItemSelecionado is read before the using
        /// block disposes the dialog.
        /// </summary>
        public ItensDeOrdensDeCompraAVincularDTO.Item SelecionaItemDeOrdemDeCompraParaVinculacao(int idFornecedor, int? idItemDeEstoque, int? idEmpresa)
        {
            using (var view = new ItensDeOrdensDeCompraAVincularView(idFornecedor, idItemDeEstoque, idEmpresa))
                return view.ShowDialog(this) == DialogResult.OK ? view.ItemSelecionado : null;
        }

        public override void AtribuiDataSources()
        {
            lookupAnoAgricola.DataSource = viewModel.AnosAgricolas;
            lookupTransportadora.DataSource = viewModel.Transportadoras;
            // AddRange appends, so running this a second time would list every driver twice; Load
            // calls it once.
            txMotorista.AutoCompleteCustomSource.AddRange(viewModel.Motoristas);
        }

        public override void AtribuiDataBindings()
        {
            liga(tbDataDeEmissao.TextBox, nameof(viewModel.DataDeEmissao), null);
            liga(tbDataDeEntrada.TextBox, nameof(viewModel.DataDeEntrada), null);
            // The id pushes to the view model as soon as it changes, while the shown name flows
            // only from the view model (Never), so typed text is not written back.
            lookupAnoAgricola.DataBindings.Add("SelectedId", viewModel, nameof(viewModel.IdAnoAgricola), true, DataSourceUpdateMode.OnPropertyChanged);
            lookupAnoAgricola.TextBox.DataBindings.Add("Text", viewModel, nameof(viewModel.NomeDoAnoAgricola), true, DataSourceUpdateMode.Never);
            lookupTransportadora.DataBindings.Add("SelectedId", viewModel, nameof(viewModel.IdTransportadora), true, DataSourceUpdateMode.OnPropertyChanged);
            lookupTransportadora.TextBox.DataBindings.Add("Text", viewModel, nameof(viewModel.NomeDaTransportadora), true, DataSourceUpdateMode.Never);
            // A null number shows as an empty box and an empty box goes back as null; 0 is
            // formatted as "0".
            liga(txNumero, nameof(viewModel.NumeroDocumento), "0", "");
            liga(txSerie, nameof(viewModel.SerieDocumento), null);
            liga(txMotorista, nameof(viewModel.NomeDoMotorista), null);
            liga(txPlaca1, nameof(viewModel.PlacaDoVeiculo1), null);
            liga(txPlaca2, nameof(viewModel.PlacaDoVeiculo2), null);
            liga(txPesoBruto, nameof(viewModel.PesoBruto), "0");
            liga(txTara, nameof(viewModel.Tara), "0");
            liga(txPesoLiquido, nameof(viewModel.PesoLiquido), "0");
            liga(txTipoDeSincronizacao, nameof(viewModel.TipoDeSincronizacaoDePeso), null);
            liga(txValorPorTonelada, nameof(viewModel.ValorPorTonelada), "0.00");
            liga(txValorTotalBruto, nameof(viewModel.ValorTotalBruto), "0.00");
            liga(txPesoBaseDesconto, nameof(viewModel.PesoBaseDesconto), "0.##");
            liga(txPrecoDesconto, nameof(viewModel.PrecoDesconto), "0.00##");
            liga(txValorDesconto, nameof(viewModel.ValorDesconto), "0.00");
            liga(txValorTotalLiquido, nameof(viewModel.ValorTotalLiquido), "0.00");
            liga(txDataDeFechamento, nameof(viewModel.DataFechamentoFrete), "dd/MM/yyyy");
            liga(txOrdemDeCompra, nameof(viewModel.DescricaoDaOrdemDeCompra), null);
            liga(txObservacoes, nameof(viewModel.Observacoes), null);
            // Read once here and not in atualizaEstados, so later changes to these captions are
            // not shown.
            lbOrdemDeCompra.Text = viewModel.RotuloOrdemDeCompra;
            lbImovelRural.Text = viewModel.RotuloImovelRural;
            btSalvar.Text = viewModel.TextoDoBotaoSalvar;
        }

        public override void AplicaModoConsulta()
        {
            // Outside read-only mode nothing changes; inside it, Cancel becomes a visible "Fechar"
            // button and classify stays visible so the split can still be opened, since classifica
            // passes IsModoConsulta through.
            if (!viewModel.IsModoConsulta) return;
            AplicaModoConsulta(this);
            btCancelar.Visible = true;
            btCancelar.Text = "Fechar";
            btClassificar.Visible = true;
        }

        // An empty box stands for null only in the nullable fields (nulo = "").
        private void liga(Control controle, string propriedade, string formato, object nulo = null)
        {
            // Read-only boxes never write back; the others write on validation, which is why
            // btSalvar_Click calls ValidateChildren before saving.
            var atualizacao = controle is TextBox texto && texto.ReadOnly ? DataSourceUpdateMode.Never : DataSourceUpdateMode.OnValidation;
            controle.DataBindings.Add("Text", viewModel, propriedade, true, atualizacao, nulo, formato);
        }

        // The flags and the split's summary are plain getters, re-read after every change the view model notifies.
        private void atualizaEstados()
        {
            lnAnoAgricola.Visible = viewModel.IsAnoAgricolaVisivel;
            lnSincronizacao.Visible = viewModel.IsTipoDeSincronizacaoDePesosVisivel || viewModel.IsImportacaoDePesosVisivel;
            txTipoDeSincronizacao.Visible = viewModel.IsTipoDeSincronizacaoDePesosVisivel;
            btImportarPesos.Visible = viewModel.IsImportacaoDePesosVisivel && !viewModel.IsModoConsulta;
            lnContabilizacao.Visible = viewModel.IsContaContabilVisivel;
            lnImovelRural.Visible = viewModel.IsImovelRuralVisivel;
            // The count comes from the DTO's items, while the first account name comes from the
            // view model's lines. For example, two lines whose first is "Fretes" with 1234.5
            // classified give "Fretes e mais 1 - 1,234.50", with separators following the current
            // culture.
            var linhas = conhecimento.ClassificacaoContabil?.Itens ?? new System.Collections.Generic.List<ClassificacaoContabilDTO.Item>();
            var conta = linhas.Count == 0 ? null : viewModel.ClassificacaoViewModel.Linhas.First().NomeDaContaContabil;
            txContabilizacao.Text = $"{conta ?? "(sem conta)"}{(linhas.Count > 1 ? $" e mais {linhas.Count - 1}" : "")} - {conhecimento.ValorClassificado:#,##0.00}";
            txImovelRural.Text = viewModel.ClassificacaoViewModel.NomeDoImovelRural;
        }

        /// <summary>
        /// ReleLigacoes and atualizaEstados run after the try block even when the action threw, so
        /// the form reflects whatever the action changed before failing.
        /// </summary>
        private void executa(Action acao)
        {
            try { acao(); }
            catch (Exception ex) { showMessage(ex); }
            finally { showDefaultCursor(); }
            ReleLigacoes();
            atualizaEstados();
        }


        private void classifica()
        {
            // Without a split object the classify button does nothing.
            if (conhecimento.ClassificacaoContabil == null) return;
            EdicaoDaClassificacaoContabil.Edita(this, viewModel.ClassificacaoViewModel, viewModel.IsModoConsulta);
        }

        private void view_Load(object sender, EventArgs e)
        {
            // Data sources come before bindings so the lookups can resolve the bound SelectedId.
            // States are set before read-only mode so its button changes are applied last.
            AtribuiDataSources();
            AtribuiDataBindings();
            atualizaEstados();
            AplicaModoConsulta();
        }

        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) Close();
        }

        /// <summary>
        /// Validation pushes every OnValidation binding into the view model; nothing is saved if
        /// any control fails.
        /// </summary>
        private void btSalvar_Click(object sender, EventArgs e)
        {
            if (ValidateChildren()) viewModel.Salva();
        }

        /// <summary>
        /// Rows appear in pnlCampos top-down in the order linha is called. The order and property
        /// captions are each row's first child, cast to Label.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCampos = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(8) };
            tbDataDeEmissao = new DateTextBox { Name = "tbDataDeEmissao" };
            tbDataDeEntrada = new DateTextBox { Name = "tbDataDeEntrada" };
            lookupAnoAgricola = new LookupTextBox { Name = "lookupAnoAgricola", Width = 150 };
            lookupTransportadora = new LookupTextBox { Name = "lookupTransportadora", Width = 330, IsNullableId = true };
            txNumero = numero("txNumero", 0, 80);
            txSerie = texto(40, false);
            txMotorista = texto(250, false);
            txMotorista.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            txMotorista.AutoCompleteSource = AutoCompleteSource.CustomSource;
            txPlaca1 = texto(80, false);
            txPlaca2 = texto(80, false);
            txPesoBruto = numero("txPesoBruto", 0, 80);
            txTara = numero("txTara", 0, 80);
            txPesoLiquido = numero("txPesoLiquido", 0, 80);
            txTipoDeSincronizacao = texto(160, true);
            btImportarPesos = botao("Importar pesos da NF de saída", (s, e) => executa(viewModel.ImportaPesosDaNFDeSaida));
            btImportarPesos.Width = 180;
            txValorPorTonelada = numero("txValorPorTonelada", 2, 100);
            txValorTotalBruto = numero("txValorTotalBruto", 2, 100);
            txPesoBaseDesconto = numero("txPesoBaseDesconto", 2, 80);
            txPrecoDesconto = numero("txPrecoDesconto", 4, 80);
            txValorDesconto = numero("txValorDesconto", 2, 100);
            txValorTotalLiquido = numero("txValorTotalLiquido", 2, 100);
            txDataDeFechamento = texto(80, true);
            txOrdemDeCompra = texto(250, true);
            btSelecionarOrdem = botao("...", (s, e) => executa(viewModel.SelecionaOrdemDeCompra));
            btDesvincularOrdem = botao("x", (s, e) => executa(viewModel.DesvinculaOrdemDeCompra));
            txContabilizacao = texto(250, true);
            btClassificar = botao("...", (s, e) => executa(classifica));
            btDividirDebito = botao("Dividir", (s, e) => executa(viewModel.DivideDebito));
            btDividirDebito.Width = 60;
            txImovelRural = texto(250, true);
            btSelecionarImovel = botao("...", (s, e) => executa(viewModel.SelecionaImovelRural));
            btDesvincularImovel = botao("x", (s, e) => executa(viewModel.DesvinculaImovelRural));
            txObservacoes = texto(400, false);
            txObservacoes.Multiline = true;
            txObservacoes.Height = 48;
            linha("Emissão:", tbDataDeEmissao, rotulo("Entrada:"), tbDataDeEntrada);
            lnAnoAgricola = linha("Ano agrícola:", lookupAnoAgricola);
            linha("Conhecimento:", txNumero, rotulo("Série:"), txSerie);
            linha("Transportadora:", lookupTransportadora);
            linha("Motorista:", txMotorista);
            linha("Placas:", txPlaca1, txPlaca2);
            linha("Peso bruto (kg):", txPesoBruto, rotulo("Tara:"), txTara, rotulo("Líquido:"), txPesoLiquido);
            lnSincronizacao = linha("Pesos:", txTipoDeSincronizacao, btImportarPesos);
            linha("Valor por tonelada:", txValorPorTonelada, rotulo("Valor bruto:"), txValorTotalBruto);
            linha("Desconto (kg):", txPesoBaseDesconto, rotulo("Preço:"), txPrecoDesconto, rotulo("Valor:"), txValorDesconto);
            linha("Valor líquido:", txValorTotalLiquido, rotulo("Fechamento:"), txDataDeFechamento);
            lbOrdemDeCompra = (Label)linha("Ordem de compra:", txOrdemDeCompra, btSelecionarOrdem, btDesvincularOrdem).Controls[0];
            lnContabilizacao = linha("Contabilização:", txContabilizacao, btClassificar, btDividirDebito);
            lnImovelRural = linha("Imóvel rural:", txImovelRural, btSelecionarImovel, btDesvincularImovel);
            lbImovelRural = (Label)lnImovelRural.Controls[0];
            linha("Observações:", txObservacoes);
            btSalvar = new Button { Name = "btSalvar", Text = "Salvar", Width = 80 };
            btSalvar.Click += btSalvar_Click;
            btCancelar = new Button { Name = "btCancelar", Text = "Cancelar", Width = 80, DialogResult = DialogResult.Cancel };
            var pnlBotoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            pnlBotoes.Controls.Add(btCancelar);
            pnlBotoes.Controls.Add(btSalvar);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btCancelar;
            ClientSize = new Size(580, 540);
            Controls.Add(pnlCampos);
            Controls.Add(pnlBotoes);
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ConhecimentoDeTransporteView";
            ShowIcon = false;
            Text = "Conhecimento de transporte";
            Load += view_Load;
            KeyDown += view_KeyDown;
        }

        /// <summary>
        /// Every row is added to pnlCampos, so call order is display order.
        /// </summary>
        private Panel linha(string rotulo, params Control[] controles) => CamposDeDialogo.linha(pnlCampos, 540, 120, Font, rotulo, controles);
    }
}
