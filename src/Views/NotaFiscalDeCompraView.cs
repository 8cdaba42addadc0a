/*
 * Implements a modal Windows Forms editor for purchase invoices ("notas fiscais de compra") that
 * defers almost all logic to NotaFiscalDeCompraViewModel. The view model is created with this form
 * as its view, then calls back into the public Edita*, Seleciona* and Vincula* methods to open
 * child dialogs and get the user's choice. On Load the form first sets which grid columns show,
 * then fills lists, then binds controls to view model properties, and applies read-only mode last.
 * Button, link and key handlers pass the selected grid row indexes to view model commands. A
 * BackgroundWorker looks up existing notes from the same supplier with similar numbers and shows a
 * link when any are found.
 */
namespace ValnoVia.Views
{
	using DataTransfer.DTO;
	using DataTransfer.Proxy;
	using Facilities.classes;
	using GRBase.components;
	using GRBase.generico;
	using GRBase.selecao.Views;
	using GRBase.Views;
	using ValnoVia.Interfaces;
	using ValnoVia.ViewModels;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using System.Windows.Interop;
	using Services = WebserviceClients.Services;

	/// <summary>
	/// Most values, visibility and enabled states come from data bindings to the view model. The
	/// only direct view model to control updates in code are grid column visibility and the
	/// supplier list, both handled in viewModel_PropertyChanged.
	/// </summary>
	public class NotaFiscalDeCompraView : GenericFormModal, INotaFiscalDeCompraView
	{
		/// <summary>
		/// Created in the constructor with a reference back to this form. Every handler and binding
		/// targets this instance.
		/// </summary>
		private readonly NotaFiscalDeCompraViewModel viewModel;
		/// <summary>
		/// Runs the similar-notes lookup off the UI thread. Its handlers are attached in view_Load,
		/// so it is started only after the form has loaded.
		/// </summary>
		private readonly BackgroundWorker carregaNotasSemelhantesWorker = new BackgroundWorker();
		private IContainer components;
		private Label label2;
		private TextBox tbSerieDaNota;
		private Label label1;
		/// <summary>
		/// The designer points the grid here, but AtribuiDataSources replaces the grid's DataSource
		/// with the view model's item list.
		/// </summary>
		private BindingSource ItensBindingSource;
		private NumericTextBox tbNumeroDaNota;
		private DataGridView gridItens;
		private TextBox tbObservacoes;
		private System.Windows.Forms.ToolTip ToolTip;
		private Label label7;
		private BindingSource PartidasBindingSource;
		private LinkLabel btIncluirItem;
		private LinkLabel btExcluirItem;
		private LinkLabel btAlterarItem;
		private LinkLabel btImportarOrdemDeCompra;
		private LinkLabel btVincularOrdemDeCompra;
		private Label label3;
		private Panel panelNotaDeDebito;
		private TextBox tbDescricaoDaNotaDeDebito;
		private Label lbDestinatario;
		private Label label8;
		private Label label6;
		private Label label5;
		private TextBox tbNaturezaDaOperacao;
		private TextBox tbChaveDeAcesso;
		private Label label9;
		private Label lbNaturezaDaOperacao;
		private LinkLabel lbListaNotasDoFornecedor;
		/// <summary>
		/// Filled by the worker's DoWork on a background thread. It is read by the completion
		/// handler and by the link that opens the list. Starts as an empty list, not null.
		/// </summary>
		private List<NotaFiscalDeFornecedorProxy> notasSemelhantes = new List<NotaFiscalDeFornecedorProxy>();
		private Label lbValorLiquidoDosItens;
		private Label label13;
		private Label label12;
		private Label label11;
		private Label lbValorLiquidoDaNota;
		private Label lbValorTotalDasRetencoes;
		private Label lbValorTotalFrete;
		private Label label14;
		private PictureBox btSelecionarNotaDeDebito;
		private TableLayoutPanel panelExterno;
		private Panel panelDados;
		private Panel panelBotoes;
		private Button btCancelar;
		private Button btSalvar;
		private TableLayoutPanel panelLayout;
		private Panel panel2;
		private Panel panelDatas;
		private Panel panel6;
		private Panel panel7;
		private Label lbNotaDeDebito;
		private Label lbUnidadeDeNegocio;
		private Panel panelUnidadeDeNegocio;
		private Panel panelChaveDeAcesso;
		private Label lbChaveDeAcesso;
		private Panel panelPesagem;
		private Label label4;
		private FlowLayoutPanel layoutLinks;
		private LinkLabel btVincularLocalDeArmazenagem;
		private LinkLabel lbVincularItemDoImobilizado;
		private DateTextBox tbDataDeEntrada;
		private DateTextBox tbDataDeEmissao;
		private DateTextBox tbDataDeVencimento;
		private Button btDefinirPadraoParaDataDeEntrada;
		/// <summary>
		/// Filled once, on the first click of the settings button, from the view model's list of
		/// entry date defaults.
		/// </summary>
		private ContextMenuStrip mnPadroesParaDataDeEntrada;
		private LinkLabel lbClassificar;
		private NumericTextBox tbValorDoDesconto;
		private Label label10;
		private Label lbRotuloTag1;
		private ComboBox cbTag1;
		private ComboBox cbTipoDeEntrada;
		private Label label15;
		private Panel panelReembolso;
		private Label label16;
		private Label lbValorReembolsavel;
		private Button btSalvarIntegracao;
		/// <summary>
		/// The Name values of IdOrdemDeCompra, NumeroDoPedido and DescricaoDoDestino are used as
		/// string keys in view_Load and viewModel_PropertyChanged. Renaming a column breaks those
		/// lookups.
		/// </summary>
		private DataGridViewTextBoxColumn IdOrdemDeCompra;
		private DataGridViewTextBoxColumn NumeroDoPedido;
		private DataGridViewTextBoxColumn DescricaoDoDestino;
		private DataGridViewTextBoxColumn Especificacoes;
		private DataGridViewTextBoxColumn quantidadeDataGridViewTextBoxColumn;
		private DataGridViewTextBoxColumn AbreviaturaDaUnidade;
		private DataGridViewTextBoxColumn valorUnitarioDataGridViewTextBoxColumn;
		private DataGridViewTextBoxColumn Valor;
		private DataGridViewTextBoxColumn ValorAcrescimosEDescontos;
		private DataGridViewTextBoxColumn ValorLiquido;
		private LookupTextBox lookupUnidadeDeNegocio;
		private Label label17;
		private TextBox tbInformacoesComplementares;
		private LookupTextBox lookupAnoAgricola;
		private Label lbAnoAgricola;
		private LookupTextBox lookupEmpresa;
		private FlowLayoutPanel panelFornecedor;
		private LookupTextBox lookupFornecedor;
		private Button btIncluirFornecedor;
		private FlowLayoutPanel panelEmpresa;
		private Label label18;
		private ComboBox cbInscricaoEstadual;
		private Button btRemoveInscricaoEstadual;
		private FlowLayoutPanel panelTipoDeEntrada;
		private Label lbNFsReferenciadas;
		private TextBox tbNFsReferenciadas;
		private Button btSelecionarNFsReferenciadas;
		private Label lbModeloDocumentoFiscal;
		private TextBox tbCodigoDocumentoFiscalIcms;
		private Button btSelecionarDocumentoFiscalIcms;
		private Label lbRemetente;
		private LookupTextBox lookupRemetente;
		private Label lbModalidadeFrete;
		private ComboBox cbModalidadeFrete;
		private FlowLayoutPanel panelModalidadeFrete;
		private ComboBox cbTipoDeCobrancaDeFrete;
		/// <summary>
		/// Exposes the note held by the view model, so callers can read it after the dialog closes.
		/// </summary>
		public NotaFiscalDeCompraDTO Nota
		{
			get { return viewModel.Nota; }
		}

		private Button btAlterarFrete;
		private Button btAlterarRetencoes;
		private Button btRatearDesconto;
		private LinkLabel btDesvincularOrdemDeCompra;
		private PictureBox btExcluirFrete;
		private LookupTextBox lookupPesagem;
		private Label lbCuponsFiscaisAcobertados;
		private FlowLayoutPanel panelCuponsFiscaisAcobertados;
		private TextBox tbValorTotalDosCuponsFiscaisAcobertados;
		private Button btSelecionaCuponsFiscais;
		private Label lbAprovacaoDeCompraSemOrdem;
		private FlowLayoutPanel panelAprovacaoDeCompraSemOrdem;
		private LinkLabel btVincularImovel;

		/// <summary>
		/// InitializeComponent must run before the view model is built, because the view model
		/// receives this form and may use its controls. Bindings are not set here; they wait for
		/// Load.
		/// </summary>
		public NotaFiscalDeCompraView(NotaFiscalDeCompraDTO nota, bool modoConsulta)
			: base()
		{
			this.InitializeComponent();

			viewModel = new NotaFiscalDeCompraViewModel(this, nota, modoConsulta);
			viewModel.PropertyChanged += this.viewModel_PropertyChanged;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "<Pending>")]
		public override void AtribuiDataSources()
		{
			// AutoGenerateColumns is false, so only the designer columns appear. Each column's
			// DataPropertyName must match a property on the item type.
			this.gridItens.DataSource = viewModel.Nota.Itens;

			this.lookupAnoAgricola.DataSource = viewModel.AnosAgricolas;

			this.lookupFornecedor.DataSource = viewModel.Fornecedores;

			this.lookupEmpresa.DataSource = viewModel.Empresas;

			this.lookupUnidadeDeNegocio.DataSource = viewModel.UnidadesDeNegocio;

			this.cbTipoDeEntrada.DataSource = viewModel.TiposDeEntradas;

			this.cbInscricaoEstadual.DataSource = viewModel.InscricoesEstaduais;

			this.cbTag1.DataSource = viewModel.OpcoesDaTag1;

			this.lookupRemetente.DataSource = viewModel.Remetentes;

			this.cbModalidadeFrete.DataSource = this.viewModel.ModalidadesDeFretes;

			this.cbTipoDeCobrancaDeFrete.DataSource = this.viewModel.TiposDeCobrancaDeFretes;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "<Pending>")]
		public override void AtribuiDataBindings()
		{
			// Binds the text box inside each DateTextBox, with formatting on and the "dd/MM/yyyy"
			// pattern. OnPropertyChanged writes to the view model on every edit, not only when
			// focus leaves.
			this.tbDataDeEmissao.TextBox.DataBindings.Add("Text", viewModel, "DataDeEmissao", true, DataSourceUpdateMode.OnPropertyChanged, null, "dd/MM/yyyy");
			this.tbDataDeEntrada.TextBox.DataBindings.Add("Text", viewModel, "DataDeEntrada", true, DataSourceUpdateMode.OnPropertyChanged, null, "dd/MM/yyyy");
			this.tbDataDeVencimento.TextBox.DataBindings.Add("Text", viewModel, "DataDeVencimento", true, DataSourceUpdateMode.OnPropertyChanged, null, "dd/MM/yyyy");
			// The "#,##0" format shows 12345 as "12,345", with the group separator taken from the
			// current culture. The Leave handler reads this binding by index 0, so it must stay
			// the first binding added to tbNumeroDaNota.
			this.tbNumeroDaNota.DataBindings.Add("Text", viewModel, "NumeroNotaFiscal", true, DataSourceUpdateMode.OnPropertyChanged, null, "#,##0");
			this.tbSerieDaNota.DataBindings.Add("Text", viewModel, "SerieNotaFiscal", true, DataSourceUpdateMode.OnPropertyChanged);
			// Each lookup has two bindings: SelectedId is two-way for the key, and the inner
			// TextBox text uses DataSourceUpdateMode.Never. The shown description therefore only
			// flows from the view model to the control.
			this.lookupFornecedor.DataBindings.Add("SelectedId", this.viewModel, "IdFornecedor", true, DataSourceUpdateMode.OnPropertyChanged);
			this.lookupFornecedor.TextBox.DataBindings.Add("Text", this.viewModel, "DescricaoDoFornecedor", true, DataSourceUpdateMode.Never);
			this.lookupRemetente.DataBindings.Add("SelectedId", this.viewModel, "IdRemetente", true, DataSourceUpdateMode.OnPropertyChanged);
			this.lookupRemetente.TextBox.DataBindings.Add("Text", this.viewModel, "DescricaoRemetente", true, DataSourceUpdateMode.Never);
			this.lookupEmpresa.DataBindings.Add("SelectedId", this.viewModel, "IdEmpresa", true, DataSourceUpdateMode.OnPropertyChanged);
			this.lookupEmpresa.TextBox.DataBindings.Add("Text", this.viewModel, "NomeDaEmpresa", true, DataSourceUpdateMode.Never);
			this.cbInscricaoEstadual.DataBindings.Add("SelectedValue", this.viewModel, "IdInscricaoEstadual", true, DataSourceUpdateMode.OnPropertyChanged);
			this.tbObservacoes.DataBindings.Add("Text", this.viewModel, "Observacao", true, DataSourceUpdateMode.OnPropertyChanged);
			this.tbInformacoesComplementares.DataBindings.Add("Text", this.viewModel, "InformacoesComplementares", true, DataSourceUpdateMode.OnPropertyChanged);
			this.lookupAnoAgricola.DataBindings.Add("SelectedId", viewModel, "IdAnoAgricola", true, DataSourceUpdateMode.OnPropertyChanged);
			this.lookupAnoAgricola.TextBox.DataBindings.Add("Text", viewModel, "NomeDoAnoAgricola", true, DataSourceUpdateMode.OnPropertyChanged);
			this.tbDescricaoDaNotaDeDebito.DataBindings.Add("Text", viewModel, "DescricaoDaNotaDeDebito", true, DataSourceUpdateMode.OnPropertyChanged);
			// OnValidation writes the access key back only when the box validates, not on each
			// keystroke. The same applies to the ICMS document code below.
			this.tbChaveDeAcesso.DataBindings.Add("Text", viewModel, "ChaveDeAcessoFormatada", true, DataSourceUpdateMode.OnValidation);
			this.tbNaturezaDaOperacao.DataBindings.Add("Text", viewModel, "NaturezaDaOperacao", true, DataSourceUpdateMode.OnPropertyChanged);
			// Monetary totals use "0.00" as the null display value and "#,##0.00" as the format.
			// For example, 1234.5 appears as "1,234.50", with separators following the current
			// culture.
			this.lbValorLiquidoDosItens.DataBindings.Add("Text", viewModel, "ValorLiquidoDosItens", true, DataSourceUpdateMode.OnPropertyChanged, "0.00", "#,##0.00");
			this.tbValorDoDesconto.DataBindings.Add("Text", viewModel, "ValorDoDesconto", true, DataSourceUpdateMode.OnPropertyChanged, "0.00", "#,##0.00");
			this.lbValorTotalDasRetencoes.DataBindings.Add("Text", viewModel, "ValorTotalDasRetencoes", true, DataSourceUpdateMode.OnPropertyChanged, "0.00", "#,##0.00");
			this.lbValorTotalFrete.DataBindings.Add("Text", viewModel, "ValorTotalFrete", true, DataSourceUpdateMode.OnPropertyChanged, "0.00", "#,##0.00");
			this.lbValorLiquidoDaNota.DataBindings.Add("Text", viewModel, "ValorLiquido", true, DataSourceUpdateMode.OnPropertyChanged, "0.00", "#,##0.00");
			this.lookupUnidadeDeNegocio.DataBindings.Add("SelectedId", viewModel, "IdUnidadeDeNegocio", true, DataSourceUpdateMode.OnPropertyChanged);
			this.lookupUnidadeDeNegocio.TextBox.DataBindings.Add("Text", viewModel, "NomeDaUnidadeDeNegocio", true, DataSourceUpdateMode.Never);
			this.lookupPesagem.DataBindings.Add("SelectedId", viewModel, "IdPesagem", true, DataSourceUpdateMode.OnPropertyChanged);
			this.lookupPesagem.TextBox.DataBindings.Add("Text", viewModel, "DescricaoDaPesagem");
			this.lbRotuloTag1.DataBindings.Add("Text", viewModel, "RotuloDaTag1");
			// Tag1 binds SelectedItem rather than SelectedValue, so the view model receives the
			// whole chosen entry from OpcoesDaTag1.
			this.cbTag1.DataBindings.Add("SelectedItem", viewModel, "Tag1", true, DataSourceUpdateMode.OnPropertyChanged);
			this.cbTipoDeEntrada.DataBindings.Add("SelectedValue", this.viewModel, "IdTipoDeEntrada", true, DataSourceUpdateMode.OnPropertyChanged);
			this.lbValorReembolsavel.DataBindings.Add("Text", viewModel, "ValorReembolsavel", true, DataSourceUpdateMode.OnPropertyChanged, "0.00", "#,##0.00");
			this.tbNFsReferenciadas.DataBindings.Add("Text", this.viewModel, "NumerosDasNotasFiscaisReferenciadas");
			this.tbCodigoDocumentoFiscalIcms.DataBindings.Add("Text", this.viewModel, "CodigoDocumentoFiscalIcms", true, DataSourceUpdateMode.OnValidation);
			this.cbModalidadeFrete.DataBindings.Add("SelectedValue", this.viewModel, "ModalidadeFrete", true, DataSourceUpdateMode.OnPropertyChanged);
			this.cbTipoDeCobrancaDeFrete.DataBindings.Add("SelectedValue", this.viewModel, "TipoDeCobrancaDeFrete", true, DataSourceUpdateMode.OnPropertyChanged);
			// Display only (Never): the cuppon total is read-only here and changes only through
			// the coupon selection button.
			this.tbValorTotalDosCuponsFiscaisAcobertados.DataBindings.Add("Text", this.viewModel, "ValorTotalDosCuponsFiscaisAcobertados", true, DataSourceUpdateMode.Never, null, "#,##0.00");
			this.lbAprovacaoDeCompraSemOrdem.DataBindings.Add("Text", this.viewModel, "TextoAprovacaoDeCompraSemOrdem");

			// Visible bindings are paired so that a label and its input share one view model flag
			// and appear or disappear together.
			this.lbAnoAgricola.DataBindings.Add("Visible", viewModel, "IsAnoAgricolaVisivel");
			this.lookupAnoAgricola.DataBindings.Add("Visible", viewModel, "IsAnoAgricolaVisivel");
			this.panelChaveDeAcesso.DataBindings.Add("Visible", this.viewModel, "IsChaveDeAcessoVisivel");
			this.lbNaturezaDaOperacao.DataBindings.Add("Visible", this.viewModel, "IsNaturezaDaOperacaoVisivel");
			this.tbNaturezaDaOperacao.DataBindings.Add("Visible", this.viewModel, "IsNaturezaDaOperacaoVisivel");
			this.lbUnidadeDeNegocio.DataBindings.Add("Visible", this.viewModel, "IsUnidadeDeNegocioVisivel");
			this.panelUnidadeDeNegocio.DataBindings.Add("Visible", this.viewModel, "IsUnidadeDeNegocioVisivel");
			this.panelPesagem.DataBindings.Add("Visible", this.viewModel, "IsPesagemVisivel");
			this.panelNotaDeDebito.DataBindings.Add("Visible", this.viewModel, "IsNotaDeDebitoVisivel");
			this.lbNotaDeDebito.DataBindings.Add("Visible", this.viewModel, "IsNotaDeDebitoVisivel");
			this.lbClassificar.DataBindings.Add("Visible", this.viewModel, "IsContabilizacaoPermitida");
			this.lbRotuloTag1.DataBindings.Add("Visible", this.viewModel, "IsTag1Visivel");
			this.cbTag1.DataBindings.Add("Visible", this.viewModel, "IsTag1Visivel");
			this.panelReembolso.DataBindings.Add("Visible", viewModel, "IsReembolsoVisivel");
			this.lbNFsReferenciadas.DataBindings.Add("Visible", this.viewModel, "IsNFsReferenciadasVisiveis");
			this.tbNFsReferenciadas.DataBindings.Add("Visible", this.viewModel, "IsNFsReferenciadasVisiveis");
			this.btSelecionarNFsReferenciadas.DataBindings.Add("Visible", this.viewModel, "IsNFsReferenciadasVisiveis");
			this.lbModeloDocumentoFiscal.DataBindings.Add("Visible", this.viewModel, "IsDocumentoFiscalIcmsVisivel");
			this.tbCodigoDocumentoFiscalIcms.DataBindings.Add("Visible", this.viewModel, "IsDocumentoFiscalIcmsVisivel");
			this.btSelecionarDocumentoFiscalIcms.DataBindings.Add("Visible", this.viewModel, "IsDocumentoFiscalIcmsVisivel");
			this.lbRemetente.DataBindings.Add("Visible", this.viewModel, "IsRemetenteVisivel");
			this.lookupRemetente.DataBindings.Add("Visible", this.viewModel, "IsRemetenteVisivel");
			this.lbModalidadeFrete.DataBindings.Add("Visible", this.viewModel, "IsModalidadeFreteVisivel");
			this.panelModalidadeFrete.DataBindings.Add("Visible", this.viewModel, "IsModalidadeFreteVisivel");
			this.cbModalidadeFrete.DataBindings.Add("Visible", this.viewModel, "IsModalidadeFreteVisivel");
			this.cbTipoDeCobrancaDeFrete.DataBindings.Add("Visible", this.viewModel, "IsTipoDeCobrancaDeFreteVisivel");
			this.lbCuponsFiscaisAcobertados.DataBindings.Add("Visible", this.viewModel, "IsCuponsFiscaisReferenciadosVisivel");
			this.panelCuponsFiscaisAcobertados.DataBindings.Add("Visible", this.viewModel, "IsCuponsFiscaisReferenciadosVisivel");
			this.panelAprovacaoDeCompraSemOrdem.DataBindings.Add("Visible", this.viewModel, "IsAprovacaoDeCompraSemOrdemVisivel");

			// Enabling or disabling the flow panels also enables or disables every control inside
			// them, such as the supplier lookup together with the add-supplier button.
			this.panelFornecedor.DataBindings.Add("Enabled", this.viewModel, "IsFornecedorHabilitado");
			this.panelEmpresa.DataBindings.Add("Enabled", this.viewModel, "IsEmpresaHabilitada");
			this.tbDataDeEntrada.DataBindings.Add("Enabled", this.viewModel, "IsPermitidoAlterarDataDeEntrada");
			this.btDefinirPadraoParaDataDeEntrada.DataBindings.Add("Visible", this.viewModel, "IsPermitidoDefinirPreferenciaDeDataDeEntrada");

			this.tbChaveDeAcesso.DataBindings.Add("ReadOnly", this.viewModel, "IsChaveDeAcessoReadOnly");
		}

		/// <summary>
		/// The base step receives this form. Afterwards the Cancel button becomes "Fechar" and the
		/// freight and withholding buttons are made visible. In this mode their click handlers open
		/// read-only views.
		/// </summary>
		public override void AplicaModoConsulta()
		{
			base.AplicaModoConsulta(this);

			this.btCancelar.Text = "Fechar";
			this.btCancelar.Visible = true;
			this.btAlterarRetencoes.Visible = true;
			this.btAlterarFrete.Visible = true;
		}

		/// <summary>
		/// Returns true only when the item dialog closes with OK. The dialog is disposed before
		/// returning.
		/// </summary>
		public bool EditaItem(NotaFiscalDeCompraDTO nota, NotaFiscalDeCompraDTO.ItemDTO item, bool modoConsulta)
		{
			this.showWaitCursor();

			ItemDeNotaFiscalDeCompraView view = new ItemDeNotaFiscalDeCompraView(viewModel.Nota, item, modoConsulta);

			var confirmado = view.ShowDialog() == DialogResult.OK;
			view.Dispose();

			return confirmado;
		}

		public bool EditaConhecimentoDeTransporte(ConhecimentoDeTransporteDTO conhecimento, bool modoConsulta)
		{
			ConhecimentoDeTransporteView view = new ConhecimentoDeTransporteView(conhecimento, true, modoConsulta);
			var confirmado = view.ShowDialog() == DialogResult.OK;
			view.Dispose();
			return confirmado;
		}

		/// <summary>
		/// Returns null when the user cancels. Otherwise it returns the order items picked in the
		/// selection dialog.
		/// </summary>
		public List<DataTransfer.DTO.OrdemDeCompraComSaldoAReceberDTO.Item> SelecionaItensDeOrdensDeCompra(int idFornecedor, string nomeDoFornecedor, int? idEmpresa)
		{
			SelecaoDeItensDeOrdensDeComprasView view =
				new SelecaoDeItensDeOrdensDeComprasView(viewModel.Nota.IdFornecedor, viewModel.Nota.NomeDoFornecedor, idEmpresa);

			view.ShowDialog();

			List<DataTransfer.DTO.OrdemDeCompraComSaldoAReceberDTO.Item> itens =
				view.DialogResult == DialogResult.OK ? view.ItensSelecionados : null;

			view.Dispose();

			return itens;
		}

		/// <summary>
		/// Returns the chosen order item to link, or null if the dialog is not confirmed with OK.
		/// </summary>
		public DataTransfer.DTO.ItensDeOrdensDeCompraAVincularDTO.Item SelecionaItemDeOrdemDeCompraParaVinculacao(int idFornecedor, int? idItemDeEstoque, int? idEmpresa)
		{
			ItensDeOrdensDeCompraAVincularView view = new ItensDeOrdensDeCompraAVincularView(idFornecedor, idItemDeEstoque, idEmpresa);
			var item = view.ShowDialog() == DialogResult.OK ? view.ItemSelecionado : null;
			view.Dispose();

			return item;
		}

		public OrdemDeCompraFrotasDTO SelecionaOrdemDeCompraFrotas(string nomeDoFornecedor)
		{
			OrdensDeCompraFrotasView view = new OrdensDeCompraFrotasView(nomeDoFornecedor);

			return view.ShowDialog() == DialogResult.OK ? view.ItemSelecionado : null;
		}

		public OrdemDeCompraFrotasDTO SelecionaOrdemDeCompraComPrejuizoFrotas(string nomeDoFornecedor)
		{
			OrdensDeCompraComPrejuizoDORNEVOView view = new OrdensDeCompraComPrejuizoDORNEVOView(nomeDoFornecedor);

			return view.ShowDialog() == DialogResult.OK ? view.ItemSelecionado : null;
		}

		/// <summary>
		/// Returns null unless the debit note dialog ends with OK.
		/// </summary>
		public NotaDeDebitoProxy SelecionaNotaDeDebito(List<NotaDeDebitoProxy> notasDeDebito, int idEmpresa)
		{
			FSelecionaNotaDeDebito view = new FSelecionaNotaDeDebito(notasDeDebito, idEmpresa);
			view.ShowDialog();

			return view.DialogResult == DialogResult.OK ? view.NotaSelecionada : null;
		}

		public bool EditaRetencoesDeImpostos(NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO retencoes, decimal provavelValorDaBaseDeCalculo, bool modoConsulta)
		{
			RetencoesDeImpostosCompraView view =
				new RetencoesDeImpostosCompraView(retencoes, provavelValorDaBaseDeCalculo, modoConsulta);

			var confirmado = view.ShowDialog() == DialogResult.OK;
			view.Dispose();

			return confirmado;
		}

		public bool VinculaItemDoImobilizado(VinculoDeItemDoImobilizadoDTO vinculo)
		{
			Form view = new VinculoDeItemDoImobilizadoView(vinculo);

			view.ShowDialog();

			return view.DialogResult == DialogResult.OK;
		}

		/// <summary>
		/// Returns the ids the user selected, or null on cancel, so callers can tell "cancelled"
		/// apart from "nothing selected".
		/// </summary>
		public List<int> SelecionaNotasFiscaisDeSaida(NotasFiscaisDeSaidaDTO notas, List<int> idsSelecionados)
		{
			SelecaoDeNotasFiscaisDeSaidaView view = new SelecaoDeNotasFiscaisDeSaidaView(notas, idsSelecionados);
			view.ShowDialog();

			return view.DialogResult == DialogResult.OK ? view.IdsSelecionados : null;
		}

		public List<NotasFiscaisDeEntradaDTO.Nota> SelecionaNotasFiscaisDeEntrada(NotasFiscaisDeEntradaDTO notas, List<int> idsSelecionados)
		{
			SelecaoDeNotasFiscaisDeEntradaView view = new SelecaoDeNotasFiscaisDeEntradaView(notas, idsSelecionados);
			view.ShowDialog();

			var notasSelecionadas = view.DialogResult == DialogResult.OK ? view.NotasSelecionadas : null;
			view.Dispose();

			return notasSelecionadas;
		}

		/// <summary>
		/// JustificativaView is a WPF Window. Setting its interop Owner to this form's handle makes
		/// the WinForms form its owner while it is shown modally. DialogResult is a nullable bool,
		/// so closing without a result gives false.
		/// </summary>
		public bool EditaJustificativa(JustificativaDTO justificativa)
		{
			System.Windows.Window view = new JustificativaView(justificativa);
			new WindowInteropHelper(view).Owner = this.Handle;

			view.ShowDialog();

			return view.DialogResult.GetValueOrDefault();
		}

		private void procuraNotasFiscaisSemelhantes()
		{
			// Skips the lookup, and hides the link, when any of these hold: the note already has
			// an Id above zero, no supplier is set (0), the number is 0, or an access key is
			// present. For example, supplier 15 with number 0 hides the link.
			if(viewModel.Nota.Id > 0 || viewModel.Nota.IdFornecedor == 0 || viewModel.Nota.NumeroNotaFiscal == 0 || viewModel.Nota.ChaveDeAcesso != null)
			{
				this.lbListaNotasDoFornecedor.Visible = false;
				return;
			}

			// RunWorkerAsync throws if the worker is still running. A second Leave during a lookup
			// is therefore ignored instead of queued.
			if(this.carregaNotasSemelhantesWorker.IsBusy) return;

			carregaNotasSemelhantesWorker.RunWorkerAsync();
		}

		private void view_Load(object sender, EventArgs e)
		{
			// Column visibility is set from view model flags before any binding exists. Later
			// changes arrive through viewModel_PropertyChanged.
			DataGridFacilities.WrapColumnHeaders(this.gridItens);

			this.gridItens.Columns["DescricaoDoDestino"].Visible = this.viewModel.IsDestinoVisivel;
			this.gridItens.Columns["NumeroDoPedido"].Visible = this.viewModel.IsNumeroDoPedidoVisivel;
			this.gridItens.Columns["IdOrdemDeCompra"].Visible = this.viewModel.IsIdOrdemDeCompraVisivel;

			// Data sources are assigned before bindings. The SelectedValue bindings on the combo
			// boxes resolve against the items set here.
			this.AtribuiDataSources();

			this.AtribuiDataBindings();

			// Read-only mode is applied last so that it acts on controls that are already bound.
			if(this.viewModel.IsModoConsulta)
			{
				this.AplicaModoConsulta();
			}

			// Cancellation is enabled on the worker, but CancelAsync is never called in this form.
			// The flag only marks the worker as cancellable.
			carregaNotasSemelhantesWorker.WorkerReportsProgress = false;
			carregaNotasSemelhantesWorker.WorkerSupportsCancellation = true;
			carregaNotasSemelhantesWorker.DoWork += this.carregaNotasSemelhantes_DoWork;
			carregaNotasSemelhantesWorker.RunWorkerCompleted += this.carregaNotasSemelhantes_RunWorkerCompleted;
		}

		/// <summary>
		/// Clears the grid's automatic first-row selection and puts focus on the note number with
		/// its text selected.
		/// </summary>
		private void view_Shown(object sender, EventArgs e)
		{
			this.gridItens.ClearSelection();

			this.tbNumeroDaNota.SelectAll();
			this.tbNumeroDaNota.Focus();
		}

		/// <summary>
		/// KeyPreview is on, so this handler sees key releases from any child control. Ctrl+F opens
		/// freight and Ctrl+R opens withholdings. A null EventArgs is passed because those handlers
		/// do not use it.
		/// </summary>
		private void view_KeyUp(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.F && e.Control)
			{
				this.btAlterarFrete_Click(this.btAlterarFrete, null);
				return;
			}

			if(e.KeyCode == Keys.R && e.Control)
			{
				this.btAlterarRetencoes_Click(this.btAlterarRetencoes, null);
				return;
			}
		}

		/// <summary>
		/// Selecting all text on entry means typing replaces the whole value instead of inserting
		/// into it.
		/// </summary>
		private void numericTextBox_Enter(object sender, EventArgs e)
		{
			(sender as NumericTextBox).SelectAll();
		}

		/// <summary>
		/// Saving and closing are left to the view model. btSalvar has no DialogResult set, so
		/// clicking it does not close the form by itself.
		/// </summary>
		private void btSalvar_Click(object sender, EventArgs e)
		{
			this.viewModel.SalvaNota();
		}

		private void btSalvarIntegracao_Click(object sender, EventArgs e)
		{
			this.viewModel.SalvaNotaIntegracao();
		}

		/// <summary>
		/// After each grid command, focus goes to the grid. The selection colours are set to the
		/// active style, the same as gridItens_Enter, because focus may not trigger Enter when the
		/// grid already had it.
		/// </summary>
		private void btIncluirItem_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			viewModel.IncluiItem();

			this.gridItens.Focus();

			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.White;
		}

		private void btAlterarItem_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			viewModel.AlteraItem(DataGridFacilities.SelectedIndexes(gridItens));

			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.White;
		}

		private void btExcluirItem_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			viewModel.ExcluiItem(DataGridFacilities.SelectedIndexes(gridItens));

			this.gridItens.Focus();

			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.White;
		}

		private void btImportarOrdemDeCompra_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			viewModel.ImportaOrdemDeCompra();

			this.gridItens.Focus();

			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.White;
		}

		private void btVincularOrdemDeCompra_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Indexes are captured before the view model changes the items, so the same rows can
			// be selected again afterwards.
			int[] indices = DataGridFacilities.SelectedIndexes(gridItens);
			viewModel.VinculaOrdemDeCompra(DataGridFacilities.SelectedIndexes(gridItens));

			this.gridItens.Focus();

			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.White;

			// Restores the selection taken before linking, so the rows just linked remain
			// selected.
			DataGridFacilities.SelectRows(this.gridItens, indices);
		}

		private void btVincularImovel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			int[] indices = DataGridFacilities.SelectedIndexes(gridItens);
			viewModel.VinculaImovel(DataGridFacilities.SelectedIndexes(gridItens));

			this.gridItens.Focus();

			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.White;

			DataGridFacilities.SelectRows(this.gridItens, indices);
		}
		

		/// <summary>
		/// Unlike the other item commands, this one only refocuses the grid and does not reset the
		/// selection colours.
		/// </summary>
		private void btDesvincularOrdemDeCompra_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.viewModel.DesvinculaOrdemDeCompra(DataGridFacilities.SelectedIndexes(gridItens));

			this.gridItens.Focus();
		}

		/// <summary>
		/// In read-only mode a double click views the item; otherwise it edits it. The selected row
		/// indexes are used, not the clicked cell's row.
		/// </summary>
		private void gridItens_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if(viewModel.IsModoConsulta)
			{
				viewModel.ConsultaItem(DataGridFacilities.SelectedIndexes(gridItens));
			}
			else
			{
				viewModel.AlteraItem(DataGridFacilities.SelectedIndexes(gridItens));
			}

			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.White;
		}

		private void gridItens_Enter(object sender, EventArgs e)
		{
			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.White;
		}

		/// <summary>
		/// While the grid lacks focus, the selected rows are shown in neutral colours
		/// (Control/Black) instead of the highlight colours.
		/// </summary>
		private void gridItens_Leave(object sender, EventArgs e)
		{
			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Control;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
		}

		/// <summary>
		/// Shortcuts fire only with no modifier keys: Insert adds, F2 edits, Delete removes, F5
		/// imports an order and F6 links an order, matching the link tooltips.
		/// </summary>
		private void gridItens_KeyUp(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Insert && e.Modifiers == Keys.None)
			{
				btIncluirItem_LinkClicked(this.btIncluirItem, null);
				return;
			}

			if(e.KeyCode == Keys.F2 && e.Modifiers == Keys.None)
			{
				btAlterarItem_LinkClicked(this.btAlterarItem, null);
				return;
			}

			if(e.KeyCode == Keys.Delete && e.Modifiers == Keys.None)
			{
				btExcluirItem_LinkClicked(this.btExcluirItem, null);
				return;
			}

			if(e.KeyCode == Keys.F5 && e.Modifiers == Keys.None)
			{
				btImportarOrdemDeCompra_LinkClicked(this.btImportarOrdemDeCompra, null);
				return;
			}

			if(e.KeyCode == Keys.F6 && e.Modifiers == Keys.None)
			{
				btVincularOrdemDeCompra_LinkClicked(this.btVincularOrdemDeCompra, null);
				return;
			}
		}

		private void btSelecionarNotaDeDebito_Click(object sender, EventArgs e)
		{
			viewModel.VinculaNotaDeDebito();
		}

		/// <summary>
		/// Shows whatever the last completed lookup stored. The link is visible only when that list
		/// is not empty.
		/// </summary>
		private void lbListaNotasDoFornecedor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			FListaNotasDeFornecedorVM vm = new FListaNotasDeFornecedorVM(this.notasSemelhantes);
			FListaNotasDeFornecedor view = new FListaNotasDeFornecedor(vm);
			view.ShowDialog();
			view.Dispose();
		}

		/// <summary>
		/// Commits the typed number to the view model before the search conditions in
		/// procuraNotasFiscaisSemelhantes are checked.
		/// </summary>
		private void tbNumeroDaNota_Leave(object sender, EventArgs e)
		{
			this.tbNumeroDaNota.DataBindings[0].WriteValue();
			this.procuraNotasFiscaisSemelhantes();
		}

		private void btIncluirFornecedor_Click(object sender, EventArgs e)
		{
			this.viewModel.IncluiFornecedor();
		}

		private void btVincularLocalDeArmazenagem_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			viewModel.VinculaLocalDeArmazenagem(DataGridFacilities.SelectedIndexes(gridItens));

			this.gridItens.Focus();

			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.White;
		}

		private void lbVincularItemDoImobilizado_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			viewModel.VinculaItemDoImobilizado(DataGridFacilities.SelectedIndexes(gridItens));

			this.gridItens.Focus();

			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.White;
		}

		private void lbClassificar_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			viewModel.Classifica(DataGridFacilities.SelectedIndexes(gridItens));

			this.gridItens.Focus();

			this.gridItens.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			this.gridItens.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.White;
		}

		/// <summary>
		/// The menu is built only while it has no items, so the defaults are read from the view
		/// model once. On every open, the entry whose text equals the current default gets a check
		/// mark.
		/// </summary>
		private void btDefinirPadraoParaDataDeEntrada_Click(object sender, EventArgs e)
		{
			if(this.mnPadroesParaDataDeEntrada.Items.Count == 0)
			{
				foreach(var item in viewModel.PadroesParaDataDeEntrada)
				{
					this.mnPadroesParaDataDeEntrada.Items.Add(item);
				}
			}

			foreach(ToolStripMenuItem item in this.mnPadroesParaDataDeEntrada.Items)
			{
				item.Checked = item.Text == this.viewModel.PadraoParaDataDeEntrada;
			}

			// The button's Location is relative to panelDatas, so the point below it is converted
			// through panelDatas. For example, a button at (216,17) with height 17 gives (216,34)
			// before conversion to screen coordinates.
			var pos = new Point(this.btDefinirPadraoParaDataDeEntrada.Location.X, this.btDefinirPadraoParaDataDeEntrada.Location.Y + this.btDefinirPadraoParaDataDeEntrada.Height);
			this.mnPadroesParaDataDeEntrada.Show(this.panelDatas.PointToScreen(pos));
		}

		/// <summary>
		/// The clicked entry's text becomes the new default. The check marks are refreshed the next
		/// time the menu opens.
		/// </summary>
		private void mnPadroesParaDataDeEntrada_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			viewModel.PadraoParaDataDeEntrada = e.ClickedItem.Text;
		}

		/// <summary>
		/// Replaces empty or blank text with "0" before the binding parses it. Wired only to
		/// tbValorDoDesconto.
		/// </summary>
		private void numericTextBox_Validating(object sender, CancelEventArgs e)
		{
			var numTextBox = sender as NumericTextBox;
			if(numTextBox.Text == null || numTextBox.Text.Trim().Length == 0)
			{
				numTextBox.Text = "0";
			}
		}

		/// <summary>
		/// Writes the chosen entry type to the view model at once, so the view model holds it
		/// before AtribuiPermissoes is called.
		/// </summary>
		private void cbTipoDeEntrada_SelectionChangeCommitted(object sender, EventArgs e)
		{
			this.cbTipoDeEntrada.DataBindings["SelectedValue"].WriteValue();
			this.AtribuiPermissoes();
		}

		private void btRemoverInscricaoEstadual_Click(object sender, EventArgs e)
		{
			this.viewModel.RemoveInscricaoEstadual();
		}

		private void btSelecionarNFsReferenciadas_Click(object sender, EventArgs e)
		{
			this.viewModel.SelecionaNotasFiscaisReferenciadas();
		}

		private void btSelecionarDocumentoFiscalIcms_Click(object sender, EventArgs e)
		{
			this.viewModel.SelecionaDocumentoFiscalIcms();
		}

		/// <summary>
		/// The same handler serves the button and Ctrl+F. Read-only mode only views the freight;
		/// otherwise it edits it.
		/// </summary>
		private void btAlterarFrete_Click(object sender, EventArgs e)
		{
			if(this.viewModel.IsModoConsulta)
			{
				viewModel.ConsultaFrete();
			}
			else
			{
				viewModel.AlteraFrete();
			}
		}

		private void btAlterarRetencoes_Click(object sender, EventArgs e)
		{
			if(this.viewModel.IsModoConsulta)
			{
				viewModel.ConsultaRetencoesDeImpostos();
			}
			else
			{
				viewModel.AlteraRetencoesDeImpostos();
			}
		}

		private void btRatearDesconto_Click(object sender, EventArgs e)
		{
			viewModel.RateiaDesconto();
		}

		private void btExcluirFrete_Click(object sender, EventArgs e)
		{
			this.viewModel.ExcluiFrete();
		}

		/// <summary>
		/// Handles only the property names listed. Other changes reach the controls through the
		/// data bindings. The supplier list is reassigned because the lookup receives a new list
		/// object from the view model.
		/// </summary>
		public void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "IsDestinoVisivel":
					this.gridItens.Columns["DescricaoDoDestino"].Visible = this.viewModel.IsDestinoVisivel;
					break;

				case "IsNumeroDoPedidoVisivel":
					this.gridItens.Columns["NumeroDoPedido"].Visible = this.viewModel.IsNumeroDoPedidoVisivel;
					break;

				case "IsIdOrdemDeCompraVisivel":
					this.gridItens.Columns["IdOrdemDeCompra"].Visible = this.viewModel.IsIdOrdemDeCompraVisivel;
					break;

				case "Fornecedores":
					this.lookupFornecedor.DataSource = this.viewModel.Fornecedores;
					break;
			}
		}

		/// <summary>
		/// The weighing list is loaded only when the lookup asks for data, then handed to the
		/// lookup.
		/// </summary>
		private void lookupPesagem_DataSourceNeeded(EventArgs e)
		{
			this.viewModel.CarregaPesagens();
			this.lookupPesagem.DataSource = this.viewModel.Pesagens;
		}

		private void btSelecionaCuponsFiscais_Click(object sender, EventArgs e)
		{
			this.viewModel.SelecionaCuponsFiscais();
		}

		/// <summary>
		/// Runs on a worker thread and calls the purchases web service with the session id,
		/// supplier and number. ToList reads all results here, not on the UI thread. Any exception
		/// marks the run as cancelled.
		/// </summary>
		private void carregaNotasSemelhantes_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				this.notasSemelhantes = Services.Compras.ListaNotasFiscaisDeFornecedorSemelhantes(Login.SessionId, viewModel.Nota.IdFornecedor, viewModel.Nota.NumeroNotaFiscal)
																	 .ToList();
			}
			catch
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Runs on the UI thread that started the worker. A cancelled run (a failed call) returns
		/// early and leaves the link as it was.
		/// </summary>
		private void carregaNotasSemelhantes_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if(e.Cancelled) return;

			this.lbListaNotasDoFornecedor.Visible = this.notasSemelhantes != null && this.notasSemelhantes.Any();
		}


		/// <summary>
		/// components owns the tooltip, binding sources and context menu created with it in
		/// InitializeComponent. They are released here with the form's other resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls and wires the event handlers used above. It also sets
		/// KeyPreview, Save as the accept button, and Cancel (DialogResult.Cancel) as the cancel
		/// button, so Esc closes the dialog.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotaFiscalDeCompraView));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.btIncluirItem = new System.Windows.Forms.LinkLabel();
			this.btExcluirItem = new System.Windows.Forms.LinkLabel();
			this.btAlterarItem = new System.Windows.Forms.LinkLabel();
			this.btImportarOrdemDeCompra = new System.Windows.Forms.LinkLabel();
			this.btVincularOrdemDeCompra = new System.Windows.Forms.LinkLabel();
			this.tbObservacoes = new System.Windows.Forms.TextBox();
			this.btVincularLocalDeArmazenagem = new System.Windows.Forms.LinkLabel();
			this.lbVincularItemDoImobilizado = new System.Windows.Forms.LinkLabel();
			this.lbClassificar = new System.Windows.Forms.LinkLabel();
			this.tbInformacoesComplementares = new System.Windows.Forms.TextBox();
			this.btSelecionarNFsReferenciadas = new System.Windows.Forms.Button();
			this.btSelecionarDocumentoFiscalIcms = new System.Windows.Forms.Button();
			this.btAlterarFrete = new System.Windows.Forms.Button();
			this.btAlterarRetencoes = new System.Windows.Forms.Button();
			this.btDefinirPadraoParaDataDeEntrada = new System.Windows.Forms.Button();
			this.btRatearDesconto = new System.Windows.Forms.Button();
			this.btSelecionarNotaDeDebito = new System.Windows.Forms.PictureBox();
			this.btIncluirFornecedor = new System.Windows.Forms.Button();
			this.btRemoveInscricaoEstadual = new System.Windows.Forms.Button();
			this.btDesvincularOrdemDeCompra = new System.Windows.Forms.LinkLabel();
			this.btExcluirFrete = new System.Windows.Forms.PictureBox();
			this.btSelecionaCuponsFiscais = new System.Windows.Forms.Button();
			this.gridItens = new System.Windows.Forms.DataGridView();
			this.IdOrdemDeCompra = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.NumeroDoPedido = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DescricaoDoDestino = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Especificacoes = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.quantidadeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.AbreviaturaDaUnidade = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.valorUnitarioDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Valor = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ValorAcrescimosEDescontos = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ValorLiquido = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ItensBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.label7 = new System.Windows.Forms.Label();
			this.tbNumeroDaNota = new GRBase.components.NumericTextBox();
			this.tbSerieDaNota = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.panelNotaDeDebito = new System.Windows.Forms.Panel();
			this.tbDescricaoDaNotaDeDebito = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.lbListaNotasDoFornecedor = new System.Windows.Forms.LinkLabel();
			this.lbValorLiquidoDosItens = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.lbValorLiquidoDaNota = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.lbValorTotalDasRetencoes = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.lbValorTotalFrete = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.lbNaturezaDaOperacao = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.tbNaturezaDaOperacao = new System.Windows.Forms.TextBox();
			this.tbChaveDeAcesso = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.lbDestinatario = new System.Windows.Forms.Label();
			this.panelExterno = new System.Windows.Forms.TableLayoutPanel();
			this.panelBotoes = new System.Windows.Forms.Panel();
			this.btSalvarIntegracao = new System.Windows.Forms.Button();
			this.btCancelar = new System.Windows.Forms.Button();
			this.btSalvar = new System.Windows.Forms.Button();
			this.panelDados = new System.Windows.Forms.Panel();
			this.panelLayout = new System.Windows.Forms.TableLayoutPanel();
			this.lbCuponsFiscaisAcobertados = new System.Windows.Forms.Label();
			this.panelModalidadeFrete = new System.Windows.Forms.FlowLayoutPanel();
			this.cbModalidadeFrete = new System.Windows.Forms.ComboBox();
			this.cbTipoDeCobrancaDeFrete = new System.Windows.Forms.ComboBox();
			this.lbModalidadeFrete = new System.Windows.Forms.Label();
			this.lbRemetente = new System.Windows.Forms.Label();
			this.lookupRemetente = new GRBase.components.LookupTextBox();
			this.panelTipoDeEntrada = new System.Windows.Forms.FlowLayoutPanel();
			this.cbTipoDeEntrada = new System.Windows.Forms.ComboBox();
			this.lbModeloDocumentoFiscal = new System.Windows.Forms.Label();
			this.tbCodigoDocumentoFiscalIcms = new System.Windows.Forms.TextBox();
			this.lbNFsReferenciadas = new System.Windows.Forms.Label();
			this.tbNFsReferenciadas = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.cbTag1 = new System.Windows.Forms.ComboBox();
			this.lbRotuloTag1 = new System.Windows.Forms.Label();
			this.panelUnidadeDeNegocio = new System.Windows.Forms.Panel();
			this.lookupUnidadeDeNegocio = new GRBase.components.LookupTextBox();
			this.lbUnidadeDeNegocio = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panelChaveDeAcesso = new System.Windows.Forms.Panel();
			this.lbChaveDeAcesso = new System.Windows.Forms.Label();
			this.panelDatas = new System.Windows.Forms.Panel();
			this.lookupAnoAgricola = new GRBase.components.LookupTextBox();
			this.lbAnoAgricola = new System.Windows.Forms.Label();
			this.tbDataDeVencimento = new GRBase.components.DateTextBox();
			this.tbDataDeEntrada = new GRBase.components.DateTextBox();
			this.tbDataDeEmissao = new GRBase.components.DateTextBox();
			this.panelPesagem = new System.Windows.Forms.Panel();
			this.lookupPesagem = new GRBase.components.LookupTextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.panel6 = new System.Windows.Forms.Panel();
			this.layoutLinks = new System.Windows.Forms.FlowLayoutPanel();
			this.btVincularImovel = new System.Windows.Forms.LinkLabel();
			this.panel7 = new System.Windows.Forms.Panel();
			this.label17 = new System.Windows.Forms.Label();
			this.panelReembolso = new System.Windows.Forms.Panel();
			this.label16 = new System.Windows.Forms.Label();
			this.lbValorReembolsavel = new System.Windows.Forms.Label();
			this.tbValorDoDesconto = new GRBase.components.NumericTextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.lbNotaDeDebito = new System.Windows.Forms.Label();
			this.panelFornecedor = new System.Windows.Forms.FlowLayoutPanel();
			this.lookupFornecedor = new GRBase.components.LookupTextBox();
			this.panelEmpresa = new System.Windows.Forms.FlowLayoutPanel();
			this.lookupEmpresa = new GRBase.components.LookupTextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.cbInscricaoEstadual = new System.Windows.Forms.ComboBox();
			this.panelCuponsFiscaisAcobertados = new System.Windows.Forms.FlowLayoutPanel();
			this.tbValorTotalDosCuponsFiscaisAcobertados = new System.Windows.Forms.TextBox();
			this.panelAprovacaoDeCompraSemOrdem = new System.Windows.Forms.FlowLayoutPanel();
			this.lbAprovacaoDeCompraSemOrdem = new System.Windows.Forms.Label();
			this.mnPadroesParaDataDeEntrada = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.PartidasBindingSource = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.btSelecionarNotaDeDebito)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btExcluirFrete)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridItens)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ItensBindingSource)).BeginInit();
			this.panelNotaDeDebito.SuspendLayout();
			this.panelExterno.SuspendLayout();
			this.panelBotoes.SuspendLayout();
			this.panelDados.SuspendLayout();
			this.panelLayout.SuspendLayout();
			this.panelModalidadeFrete.SuspendLayout();
			this.panelTipoDeEntrada.SuspendLayout();
			this.panelUnidadeDeNegocio.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panelChaveDeAcesso.SuspendLayout();
			this.panelDatas.SuspendLayout();
			this.panelPesagem.SuspendLayout();
			this.panel6.SuspendLayout();
			this.layoutLinks.SuspendLayout();
			this.panel7.SuspendLayout();
			this.panelReembolso.SuspendLayout();
			this.panelFornecedor.SuspendLayout();
			this.panelEmpresa.SuspendLayout();
			this.panelCuponsFiscaisAcobertados.SuspendLayout();
			this.panelAprovacaoDeCompraSemOrdem.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PartidasBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// btIncluirItem
			// 
			this.btIncluirItem.AutoSize = true;
			this.btIncluirItem.BackColor = System.Drawing.Color.White;
			this.btIncluirItem.Location = new System.Drawing.Point(3, 0);
			this.btIncluirItem.Name = "btIncluirItem";
			this.btIncluirItem.Size = new System.Drawing.Size(36, 13);
			this.btIncluirItem.TabIndex = 1;
			this.btIncluirItem.TabStop = true;
			this.btIncluirItem.Text = "Incluir";
			this.ToolTip.SetToolTip(this.btIncluirItem, "Incluir item (Ins)");
			this.btIncluirItem.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btIncluirItem_LinkClicked);
			// 
			// btExcluirItem
			// 
			this.btExcluirItem.AutoSize = true;
			this.btExcluirItem.BackColor = System.Drawing.Color.White;
			this.btExcluirItem.Location = new System.Drawing.Point(91, 0);
			this.btExcluirItem.Name = "btExcluirItem";
			this.btExcluirItem.Size = new System.Drawing.Size(38, 13);
			this.btExcluirItem.TabIndex = 3;
			this.btExcluirItem.TabStop = true;
			this.btExcluirItem.Text = "Excluir";
			this.ToolTip.SetToolTip(this.btExcluirItem, "Excluir item (Del)");
			this.btExcluirItem.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btExcluirItem_LinkClicked);
			// 
			// btAlterarItem
			// 
			this.btAlterarItem.AutoSize = true;
			this.btAlterarItem.BackColor = System.Drawing.Color.White;
			this.btAlterarItem.Location = new System.Drawing.Point(45, 0);
			this.btAlterarItem.Name = "btAlterarItem";
			this.btAlterarItem.Size = new System.Drawing.Size(40, 13);
			this.btAlterarItem.TabIndex = 2;
			this.btAlterarItem.TabStop = true;
			this.btAlterarItem.Text = "Alterar";
			this.ToolTip.SetToolTip(this.btAlterarItem, "Alterar item (F2)");
			this.btAlterarItem.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btAlterarItem_LinkClicked);
			// 
			// btImportarOrdemDeCompra
			// 
			this.btImportarOrdemDeCompra.AutoSize = true;
			this.btImportarOrdemDeCompra.BackColor = System.Drawing.Color.White;
			this.btImportarOrdemDeCompra.Location = new System.Drawing.Point(135, 0);
			this.btImportarOrdemDeCompra.Name = "btImportarOrdemDeCompra";
			this.btImportarOrdemDeCompra.Size = new System.Drawing.Size(67, 13);
			this.btImportarOrdemDeCompra.TabIndex = 4;
			this.btImportarOrdemDeCompra.TabStop = true;
			this.btImportarOrdemDeCompra.Text = "Importar OC";
			this.ToolTip.SetToolTip(this.btImportarOrdemDeCompra, "Importar ordem de compra (F5)");
			this.btImportarOrdemDeCompra.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btImportarOrdemDeCompra_LinkClicked);
			// 
			// btVincularOrdemDeCompra
			// 
			this.btVincularOrdemDeCompra.AutoSize = true;
			this.btVincularOrdemDeCompra.BackColor = System.Drawing.Color.White;
			this.btVincularOrdemDeCompra.Location = new System.Drawing.Point(208, 0);
			this.btVincularOrdemDeCompra.Name = "btVincularOrdemDeCompra";
			this.btVincularOrdemDeCompra.Size = new System.Drawing.Size(62, 13);
			this.btVincularOrdemDeCompra.TabIndex = 5;
			this.btVincularOrdemDeCompra.TabStop = true;
			this.btVincularOrdemDeCompra.Text = "Vincular OC";
			this.ToolTip.SetToolTip(this.btVincularOrdemDeCompra, "Vincular ordem de compra (F6)");
			this.btVincularOrdemDeCompra.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btVincularOrdemDeCompra_LinkClicked);
			// 
			// tbObservacoes
			// 
			this.tbObservacoes.AcceptsReturn = true;
			this.tbObservacoes.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbObservacoes.Location = new System.Drawing.Point(6, 22);
			this.tbObservacoes.MaxLength = 1000;
			this.tbObservacoes.Multiline = true;
			this.tbObservacoes.Name = "tbObservacoes";
			this.tbObservacoes.Size = new System.Drawing.Size(741, 21);
			this.tbObservacoes.TabIndex = 1;
			this.tbObservacoes.TabStop = false;
			this.ToolTip.SetToolTip(this.tbObservacoes, "Observações");
			// 
			// btVincularLocalDeArmazenagem
			// 
			this.btVincularLocalDeArmazenagem.AutoSize = true;
			this.btVincularLocalDeArmazenagem.BackColor = System.Drawing.Color.White;
			this.btVincularLocalDeArmazenagem.Location = new System.Drawing.Point(362, 0);
			this.btVincularLocalDeArmazenagem.Name = "btVincularLocalDeArmazenagem";
			this.btVincularLocalDeArmazenagem.Size = new System.Drawing.Size(71, 13);
			this.btVincularLocalDeArmazenagem.TabIndex = 6;
			this.btVincularLocalDeArmazenagem.TabStop = true;
			this.btVincularLocalDeArmazenagem.Text = "Vincular Local";
			this.ToolTip.SetToolTip(this.btVincularLocalDeArmazenagem, "Vincular local de armazenagem");
			this.btVincularLocalDeArmazenagem.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btVincularLocalDeArmazenagem_LinkClicked);
			// 
			// lbVincularItemDoImobilizado
			// 
			this.lbVincularItemDoImobilizado.AutoSize = true;
			this.lbVincularItemDoImobilizado.BackColor = System.Drawing.Color.White;
			this.lbVincularItemDoImobilizado.Location = new System.Drawing.Point(439, 0);
			this.lbVincularItemDoImobilizado.Name = "lbVincularItemDoImobilizado";
			this.lbVincularItemDoImobilizado.Size = new System.Drawing.Size(100, 13);
			this.lbVincularItemDoImobilizado.TabIndex = 8;
			this.lbVincularItemDoImobilizado.TabStop = true;
			this.lbVincularItemDoImobilizado.Text = "Vincular Imobilizado";
			this.ToolTip.SetToolTip(this.lbVincularItemDoImobilizado, "Vincular bem do imobilizado");
			this.lbVincularItemDoImobilizado.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbVincularItemDoImobilizado_LinkClicked);
			// 
			// lbClassificar
			// 
			this.lbClassificar.AutoSize = true;
			this.lbClassificar.BackColor = System.Drawing.Color.White;
			this.lbClassificar.Location = new System.Drawing.Point(545, 0);
			this.lbClassificar.Name = "lbClassificar";
			this.lbClassificar.Size = new System.Drawing.Size(55, 13);
			this.lbClassificar.TabIndex = 9;
			this.lbClassificar.TabStop = true;
			this.lbClassificar.Text = "Classificar";
			this.ToolTip.SetToolTip(this.lbClassificar, "Realizar a classificação contábil");
			this.lbClassificar.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbClassificar_LinkClicked);
			// 
			// tbInformacoesComplementares
			// 
			this.tbInformacoesComplementares.AcceptsReturn = true;
			this.tbInformacoesComplementares.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbInformacoesComplementares.Location = new System.Drawing.Point(6, 70);
			this.tbInformacoesComplementares.MaxLength = 1000;
			this.tbInformacoesComplementares.Multiline = true;
			this.tbInformacoesComplementares.Name = "tbInformacoesComplementares";
			this.tbInformacoesComplementares.Size = new System.Drawing.Size(741, 67);
			this.tbInformacoesComplementares.TabIndex = 90;
			this.tbInformacoesComplementares.TabStop = false;
			this.ToolTip.SetToolTip(this.tbInformacoesComplementares, "Observações");
			// 
			// btSelecionarNFsReferenciadas
			// 
			this.btSelecionarNFsReferenciadas.Location = new System.Drawing.Point(822, 3);
			this.btSelecionarNFsReferenciadas.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
			this.btSelecionarNFsReferenciadas.Name = "btSelecionarNFsReferenciadas";
			this.btSelecionarNFsReferenciadas.Size = new System.Drawing.Size(29, 21);
			this.btSelecionarNFsReferenciadas.TabIndex = 6;
			this.btSelecionarNFsReferenciadas.Text = "...";
			this.ToolTip.SetToolTip(this.btSelecionarNFsReferenciadas, "Selecionar notas fiscais referenciadas");
			this.btSelecionarNFsReferenciadas.UseVisualStyleBackColor = true;
			this.btSelecionarNFsReferenciadas.Click += new System.EventHandler(this.btSelecionarNFsReferenciadas_Click);
			// 
			// btSelecionarDocumentoFiscalIcms
			// 
			this.btSelecionarDocumentoFiscalIcms.Location = new System.Drawing.Point(539, 3);
			this.btSelecionarDocumentoFiscalIcms.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
			this.btSelecionarDocumentoFiscalIcms.Name = "btSelecionarDocumentoFiscalIcms";
			this.btSelecionarDocumentoFiscalIcms.Size = new System.Drawing.Size(29, 21);
			this.btSelecionarDocumentoFiscalIcms.TabIndex = 3;
			this.btSelecionarDocumentoFiscalIcms.Text = "...";
			this.ToolTip.SetToolTip(this.btSelecionarDocumentoFiscalIcms, "Selecionar modelo");
			this.btSelecionarDocumentoFiscalIcms.UseVisualStyleBackColor = true;
			this.btSelecionarDocumentoFiscalIcms.Click += new System.EventHandler(this.btSelecionarDocumentoFiscalIcms_Click);
			// 
			// btAlterarFrete
			// 
			this.btAlterarFrete.Location = new System.Drawing.Point(949, 92);
			this.btAlterarFrete.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
			this.btAlterarFrete.Name = "btAlterarFrete";
			this.btAlterarFrete.Size = new System.Drawing.Size(27, 21);
			this.btAlterarFrete.TabIndex = 91;
			this.btAlterarFrete.TabStop = false;
			this.btAlterarFrete.Text = "...";
			this.ToolTip.SetToolTip(this.btAlterarFrete, "Lançar frete");
			this.btAlterarFrete.UseVisualStyleBackColor = true;
			this.btAlterarFrete.Click += new System.EventHandler(this.btAlterarFrete_Click);
			// 
			// btAlterarRetencoes
			// 
			this.btAlterarRetencoes.Location = new System.Drawing.Point(949, 46);
			this.btAlterarRetencoes.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
			this.btAlterarRetencoes.Name = "btAlterarRetencoes";
			this.btAlterarRetencoes.Size = new System.Drawing.Size(27, 21);
			this.btAlterarRetencoes.TabIndex = 92;
			this.btAlterarRetencoes.TabStop = false;
			this.btAlterarRetencoes.Text = "...";
			this.ToolTip.SetToolTip(this.btAlterarRetencoes, "Alterar retenções");
			this.btAlterarRetencoes.UseVisualStyleBackColor = true;
			this.btAlterarRetencoes.Click += new System.EventHandler(this.btAlterarRetencoes_Click);
			// 
			// btDefinirPadraoParaDataDeEntrada
			// 
			this.btDefinirPadraoParaDataDeEntrada.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btDefinirPadraoParaDataDeEntrada.FlatAppearance.BorderSize = 0;
			this.btDefinirPadraoParaDataDeEntrada.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btDefinirPadraoParaDataDeEntrada.Image = global::ValnoVia.Properties.Resources.settings;
			this.btDefinirPadraoParaDataDeEntrada.Location = new System.Drawing.Point(216, 17);
			this.btDefinirPadraoParaDataDeEntrada.Name = "btDefinirPadraoParaDataDeEntrada";
			this.btDefinirPadraoParaDataDeEntrada.Size = new System.Drawing.Size(17, 17);
			this.btDefinirPadraoParaDataDeEntrada.TabIndex = 4;
			this.btDefinirPadraoParaDataDeEntrada.TabStop = false;
			this.ToolTip.SetToolTip(this.btDefinirPadraoParaDataDeEntrada, "Definir padrão para data de entrada");
			this.btDefinirPadraoParaDataDeEntrada.UseVisualStyleBackColor = true;
			this.btDefinirPadraoParaDataDeEntrada.Click += new System.EventHandler(this.btDefinirPadraoParaDataDeEntrada_Click);
			// 
			// btRatearDesconto
			// 
			this.btRatearDesconto.Location = new System.Drawing.Point(949, 23);
			this.btRatearDesconto.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
			this.btRatearDesconto.Name = "btRatearDesconto";
			this.btRatearDesconto.Size = new System.Drawing.Size(27, 21);
			this.btRatearDesconto.TabIndex = 93;
			this.btRatearDesconto.TabStop = false;
			this.btRatearDesconto.Text = "%";
			this.ToolTip.SetToolTip(this.btRatearDesconto, "Ratear desconto");
			this.btRatearDesconto.UseVisualStyleBackColor = true;
			this.btRatearDesconto.Click += new System.EventHandler(this.btRatearDesconto_Click);
			// 
			// btSelecionarNotaDeDebito
			// 
			this.btSelecionarNotaDeDebito.BackColor = System.Drawing.Color.White;
			this.btSelecionarNotaDeDebito.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btSelecionarNotaDeDebito.Image = global::ValnoVia.Properties.Resources.search_16;
			this.btSelecionarNotaDeDebito.Location = new System.Drawing.Point(354, 5);
			this.btSelecionarNotaDeDebito.Name = "btSelecionarNotaDeDebito";
			this.btSelecionarNotaDeDebito.Size = new System.Drawing.Size(17, 17);
			this.btSelecionarNotaDeDebito.TabIndex = 85;
			this.btSelecionarNotaDeDebito.TabStop = false;
			this.ToolTip.SetToolTip(this.btSelecionarNotaDeDebito, "Selecionar");
			this.btSelecionarNotaDeDebito.Click += new System.EventHandler(this.btSelecionarNotaDeDebito_Click);
			// 
			// btIncluirFornecedor
			// 
			this.btIncluirFornecedor.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btIncluirFornecedor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btIncluirFornecedor.FlatAppearance.BorderSize = 0;
			this.btIncluirFornecedor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btIncluirFornecedor.Image = global::ValnoVia.Properties.Resources.add_16;
			this.btIncluirFornecedor.Location = new System.Drawing.Point(658, 5);
			this.btIncluirFornecedor.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
			this.btIncluirFornecedor.Name = "btIncluirFornecedor";
			this.btIncluirFornecedor.Size = new System.Drawing.Size(17, 17);
			this.btIncluirFornecedor.TabIndex = 1;
			this.btIncluirFornecedor.TabStop = false;
			this.ToolTip.SetToolTip(this.btIncluirFornecedor, "Incluir fornecedor");
			this.btIncluirFornecedor.UseVisualStyleBackColor = true;
			this.btIncluirFornecedor.Click += new System.EventHandler(this.btIncluirFornecedor_Click);
			// 
			// btRemoveInscricaoEstadual
			// 
			this.btRemoveInscricaoEstadual.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btRemoveInscricaoEstadual.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btRemoveInscricaoEstadual.FlatAppearance.BorderSize = 0;
			this.btRemoveInscricaoEstadual.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btRemoveInscricaoEstadual.Image = global::ValnoVia.Properties.Resources.edit_clear;
			this.btRemoveInscricaoEstadual.Location = new System.Drawing.Point(661, 6);
			this.btRemoveInscricaoEstadual.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
			this.btRemoveInscricaoEstadual.Name = "btRemoveInscricaoEstadual";
			this.btRemoveInscricaoEstadual.Size = new System.Drawing.Size(17, 17);
			this.btRemoveInscricaoEstadual.TabIndex = 3;
			this.btRemoveInscricaoEstadual.TabStop = false;
			this.ToolTip.SetToolTip(this.btRemoveInscricaoEstadual, "Remover inscrição estadual");
			this.btRemoveInscricaoEstadual.UseVisualStyleBackColor = true;
			this.btRemoveInscricaoEstadual.Click += new System.EventHandler(this.btRemoverInscricaoEstadual_Click);
			// 
			// btDesvincularOrdemDeCompra
			// 
			this.btDesvincularOrdemDeCompra.AutoSize = true;
			this.btDesvincularOrdemDeCompra.BackColor = System.Drawing.Color.White;
			this.btDesvincularOrdemDeCompra.Location = new System.Drawing.Point(276, 0);
			this.btDesvincularOrdemDeCompra.Name = "btDesvincularOrdemDeCompra";
			this.btDesvincularOrdemDeCompra.Size = new System.Drawing.Size(80, 13);
			this.btDesvincularOrdemDeCompra.TabIndex = 8;
			this.btDesvincularOrdemDeCompra.TabStop = true;
			this.btDesvincularOrdemDeCompra.Text = "Desvincular OC";
			this.ToolTip.SetToolTip(this.btDesvincularOrdemDeCompra, "Desvincular ordem de compra");
			this.btDesvincularOrdemDeCompra.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btDesvincularOrdemDeCompra_LinkClicked);
			// 
			// btExcluirFrete
			// 
			this.btExcluirFrete.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btExcluirFrete.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btExcluirFrete.Image = ((System.Drawing.Image)(resources.GetObject("btExcluirFrete.Image")));
			this.btExcluirFrete.Location = new System.Drawing.Point(928, 95);
			this.btExcluirFrete.Name = "btExcluirFrete";
			this.btExcluirFrete.Size = new System.Drawing.Size(14, 14);
			this.btExcluirFrete.TabIndex = 94;
			this.btExcluirFrete.TabStop = false;
			this.ToolTip.SetToolTip(this.btExcluirFrete, "Excluir frete");
			this.btExcluirFrete.Click += new System.EventHandler(this.btExcluirFrete_Click);
			// 
			// btSelecionaCuponsFiscais
			// 
			this.btSelecionaCuponsFiscais.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btSelecionaCuponsFiscais.Location = new System.Drawing.Point(141, 3);
			this.btSelecionaCuponsFiscais.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
			this.btSelecionaCuponsFiscais.Name = "btSelecionaCuponsFiscais";
			this.btSelecionaCuponsFiscais.Size = new System.Drawing.Size(29, 21);
			this.btSelecionaCuponsFiscais.TabIndex = 8;
			this.btSelecionaCuponsFiscais.Text = "...";
			this.ToolTip.SetToolTip(this.btSelecionaCuponsFiscais, "Selecionar notas fiscais referenciadas");
			this.btSelecionaCuponsFiscais.UseVisualStyleBackColor = true;
			this.btSelecionaCuponsFiscais.Click += new System.EventHandler(this.btSelecionaCuponsFiscais_Click);
			// 
			// gridItens
			// 
			this.gridItens.AllowUserToAddRows = false;
			this.gridItens.AllowUserToDeleteRows = false;
			this.gridItens.AllowUserToResizeColumns = false;
			this.gridItens.AllowUserToResizeRows = false;
			this.gridItens.AutoGenerateColumns = false;
			this.gridItens.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.gridItens.BackgroundColor = System.Drawing.Color.White;
			this.gridItens.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.gridItens.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
			this.gridItens.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridItens.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.gridItens.ColumnHeadersHeight = 36;
			this.gridItens.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.gridItens.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IdOrdemDeCompra,
            this.NumeroDoPedido,
            this.DescricaoDoDestino,
            this.Especificacoes,
            this.quantidadeDataGridViewTextBoxColumn,
            this.AbreviaturaDaUnidade,
            this.valorUnitarioDataGridViewTextBoxColumn,
            this.Valor,
            this.ValorAcrescimosEDescontos,
            this.ValorLiquido});
			this.gridItens.DataSource = this.ItensBindingSource;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.gridItens.DefaultCellStyle = dataGridViewCellStyle2;
			this.gridItens.GridColor = System.Drawing.SystemColors.ControlLight;
			this.gridItens.Location = new System.Drawing.Point(3, 31);
			this.gridItens.Margin = new System.Windows.Forms.Padding(0);
			this.gridItens.Name = "gridItens";
			this.gridItens.ReadOnly = true;
			this.gridItens.RowHeadersVisible = false;
			this.gridItens.RowHeadersWidth = 16;
			this.gridItens.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.gridItens.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridItens.RowTemplate.Height = 18;
			this.gridItens.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.gridItens.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.gridItens.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.gridItens.ShowCellToolTips = false;
			this.gridItens.ShowEditingIcon = false;
			this.gridItens.Size = new System.Drawing.Size(973, 182);
			this.gridItens.TabIndex = 6;
			this.gridItens.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridItens_CellDoubleClick);
			this.gridItens.Enter += new System.EventHandler(this.gridItens_Enter);
			this.gridItens.Leave += new System.EventHandler(this.gridItens_Leave);
			this.gridItens.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridItens_KeyUp);
			// 
			// IdOrdemDeCompra
			// 
			this.IdOrdemDeCompra.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.IdOrdemDeCompra.DataPropertyName = "IdOrdemDeCompra";
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle3.Format = "N0";
			dataGridViewCellStyle3.NullValue = null;
			this.IdOrdemDeCompra.DefaultCellStyle = dataGridViewCellStyle3;
			this.IdOrdemDeCompra.HeaderText = "Ordem Compra";
			this.IdOrdemDeCompra.MinimumWidth = 6;
			this.IdOrdemDeCompra.Name = "IdOrdemDeCompra";
			this.IdOrdemDeCompra.ReadOnly = true;
			this.IdOrdemDeCompra.Width = 50;
			// 
			// NumeroDoPedido
			// 
			this.NumeroDoPedido.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.NumeroDoPedido.DataPropertyName = "NumeroDoPedido";
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.NumeroDoPedido.DefaultCellStyle = dataGridViewCellStyle4;
			this.NumeroDoPedido.HeaderText = "OS";
			this.NumeroDoPedido.MinimumWidth = 6;
			this.NumeroDoPedido.Name = "NumeroDoPedido";
			this.NumeroDoPedido.ReadOnly = true;
			this.NumeroDoPedido.Width = 70;
			// 
			// DescricaoDoDestino
			// 
			this.DescricaoDoDestino.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.DescricaoDoDestino.DataPropertyName = "DescricaoDoDestino";
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			this.DescricaoDoDestino.DefaultCellStyle = dataGridViewCellStyle5;
			this.DescricaoDoDestino.HeaderText = "Destino";
			this.DescricaoDoDestino.MinimumWidth = 6;
			this.DescricaoDoDestino.Name = "DescricaoDoDestino";
			this.DescricaoDoDestino.ReadOnly = true;
			// 
			// Especificacoes
			// 
			this.Especificacoes.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Especificacoes.DataPropertyName = "Especificacoes";
			dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.Especificacoes.DefaultCellStyle = dataGridViewCellStyle6;
			this.Especificacoes.HeaderText = "Especificação";
			this.Especificacoes.MinimumWidth = 6;
			this.Especificacoes.Name = "Especificacoes";
			this.Especificacoes.ReadOnly = true;
			// 
			// quantidadeDataGridViewTextBoxColumn
			// 
			this.quantidadeDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.quantidadeDataGridViewTextBoxColumn.DataPropertyName = "Quantidade";
			dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle7.Format = "###,###,##0.####";
			this.quantidadeDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle7;
			this.quantidadeDataGridViewTextBoxColumn.HeaderText = "Quant.";
			this.quantidadeDataGridViewTextBoxColumn.MinimumWidth = 6;
			this.quantidadeDataGridViewTextBoxColumn.Name = "quantidadeDataGridViewTextBoxColumn";
			this.quantidadeDataGridViewTextBoxColumn.ReadOnly = true;
			this.quantidadeDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.quantidadeDataGridViewTextBoxColumn.Width = 47;
			// 
			// AbreviaturaDaUnidade
			// 
			this.AbreviaturaDaUnidade.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.AbreviaturaDaUnidade.DataPropertyName = "AbreviaturaDaUnidade";
			dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.AbreviaturaDaUnidade.DefaultCellStyle = dataGridViewCellStyle8;
			this.AbreviaturaDaUnidade.HeaderText = "Un";
			this.AbreviaturaDaUnidade.MinimumWidth = 6;
			this.AbreviaturaDaUnidade.Name = "AbreviaturaDaUnidade";
			this.AbreviaturaDaUnidade.ReadOnly = true;
			this.AbreviaturaDaUnidade.Width = 70;
			// 
			// valorUnitarioDataGridViewTextBoxColumn
			// 
			this.valorUnitarioDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.valorUnitarioDataGridViewTextBoxColumn.DataPropertyName = "ValorUnitario";
			dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle9.Format = "###,###,##0.00##";
			this.valorUnitarioDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle9;
			this.valorUnitarioDataGridViewTextBoxColumn.HeaderText = "Valor_Unitário";
			this.valorUnitarioDataGridViewTextBoxColumn.MinimumWidth = 6;
			this.valorUnitarioDataGridViewTextBoxColumn.Name = "valorUnitarioDataGridViewTextBoxColumn";
			this.valorUnitarioDataGridViewTextBoxColumn.ReadOnly = true;
			this.valorUnitarioDataGridViewTextBoxColumn.Width = 80;
			// 
			// Valor
			// 
			this.Valor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Valor.DataPropertyName = "Valor";
			dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle10.Format = "N2";
			dataGridViewCellStyle10.NullValue = null;
			this.Valor.DefaultCellStyle = dataGridViewCellStyle10;
			this.Valor.HeaderText = "Valor_Bruto";
			this.Valor.MinimumWidth = 6;
			this.Valor.Name = "Valor";
			this.Valor.ReadOnly = true;
			this.Valor.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Valor.Width = 90;
			// 
			// ValorAcrescimosEDescontos
			// 
			this.ValorAcrescimosEDescontos.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.ValorAcrescimosEDescontos.DataPropertyName = "ValorAcrescimosEDescontos";
			dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle11.Format = "#,##0.00";
			this.ValorAcrescimosEDescontos.DefaultCellStyle = dataGridViewCellStyle11;
			this.ValorAcrescimosEDescontos.HeaderText = "Acréscimos e_Descontos";
			this.ValorAcrescimosEDescontos.MinimumWidth = 6;
			this.ValorAcrescimosEDescontos.Name = "ValorAcrescimosEDescontos";
			this.ValorAcrescimosEDescontos.ReadOnly = true;
			this.ValorAcrescimosEDescontos.Width = 90;
			// 
			// ValorLiquido
			// 
			this.ValorLiquido.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.ValorLiquido.DataPropertyName = "ValorLiquido";
			dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle12.Format = "#,##0.00";
			this.ValorLiquido.DefaultCellStyle = dataGridViewCellStyle12;
			this.ValorLiquido.HeaderText = "Valor_Líquido";
			this.ValorLiquido.MinimumWidth = 6;
			this.ValorLiquido.Name = "ValorLiquido";
			this.ValorLiquido.ReadOnly = true;
			this.ValorLiquido.Width = 90;
			// 
			// ItensBindingSource
			// 
			this.ItensBindingSource.DataSource = typeof(DataTransfer.DTO.NotaFiscalDeCompraDTO.ItemDTO);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.ForeColor = System.Drawing.Color.Black;
			this.label7.Location = new System.Drawing.Point(770, 96);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(93, 13);
			this.label7.TabIndex = 9;
			this.label7.Text = "Frete não incluso:";
			// 
			// tbNumeroDaNota
			// 
			this.tbNumeroDaNota.AllowedDecimalPlaces = 0;
			this.tbNumeroDaNota.AllowGroupSeparator = true;
			this.tbNumeroDaNota.AllowNegative = false;
			this.tbNumeroDaNota.AllowSpace = false;
			this.tbNumeroDaNota.CustomFormat = null;
			this.tbNumeroDaNota.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbNumeroDaNota.Location = new System.Drawing.Point(3, 9);
			this.tbNumeroDaNota.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tbNumeroDaNota.Name = "tbNumeroDaNota";
			this.tbNumeroDaNota.Size = new System.Drawing.Size(70, 21);
			this.tbNumeroDaNota.TabIndex = 0;
			this.tbNumeroDaNota.Enter += new System.EventHandler(this.numericTextBox_Enter);
			this.tbNumeroDaNota.Leave += new System.EventHandler(this.tbNumeroDaNota_Leave);
			// 
			// tbSerieDaNota
			// 
			this.tbSerieDaNota.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbSerieDaNota.Location = new System.Drawing.Point(77, 9);
			this.tbSerieDaNota.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tbSerieDaNota.MaxLength = 10;
			this.tbSerieDaNota.Name = "tbSerieDaNota";
			this.tbSerieDaNota.Size = new System.Drawing.Size(52, 21);
			this.tbSerieDaNota.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.Black;
			this.label1.Location = new System.Drawing.Point(3, 15);
			this.label1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(91, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Número / Série: *";
			// 
			// label2
			// 
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.Color.Black;
			this.label2.Location = new System.Drawing.Point(3, 58);
			this.label2.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Datas: *";
			// 
			// panelNotaDeDebito
			// 
			this.panelNotaDeDebito.AutoSize = true;
			this.panelNotaDeDebito.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelNotaDeDebito.BackColor = System.Drawing.Color.White;
			this.panelNotaDeDebito.Controls.Add(this.btSelecionarNotaDeDebito);
			this.panelNotaDeDebito.Controls.Add(this.tbDescricaoDaNotaDeDebito);
			this.panelNotaDeDebito.Location = new System.Drawing.Point(124, 588);
			this.panelNotaDeDebito.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			this.panelNotaDeDebito.Name = "panelNotaDeDebito";
			this.panelNotaDeDebito.Size = new System.Drawing.Size(376, 27);
			this.panelNotaDeDebito.TabIndex = 17;
			// 
			// tbDescricaoDaNotaDeDebito
			// 
			this.tbDescricaoDaNotaDeDebito.Enabled = false;
			this.tbDescricaoDaNotaDeDebito.Location = new System.Drawing.Point(3, 3);
			this.tbDescricaoDaNotaDeDebito.Name = "tbDescricaoDaNotaDeDebito";
			this.tbDescricaoDaNotaDeDebito.Size = new System.Drawing.Size(370, 21);
			this.tbDescricaoDaNotaDeDebito.TabIndex = 0;
			this.tbDescricaoDaNotaDeDebito.TabStop = false;
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.BackColor = System.Drawing.Color.White;
			this.label14.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label14.Location = new System.Drawing.Point(3, 8);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(80, 13);
			this.label14.TabIndex = 0;
			this.label14.Text = "Observações";
			this.label14.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// lbListaNotasDoFornecedor
			// 
			this.lbListaNotasDoFornecedor.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbListaNotasDoFornecedor.AutoSize = true;
			this.lbListaNotasDoFornecedor.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbListaNotasDoFornecedor.Location = new System.Drawing.Point(135, 14);
			this.lbListaNotasDoFornecedor.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.lbListaNotasDoFornecedor.Name = "lbListaNotasDoFornecedor";
			this.lbListaNotasDoFornecedor.Size = new System.Drawing.Size(247, 11);
			this.lbListaNotasDoFornecedor.TabIndex = 2;
			this.lbListaNotasDoFornecedor.TabStop = true;
			this.lbListaNotasDoFornecedor.Text = "Veja notas do mesmo emitente com números semelhantes";
			this.lbListaNotasDoFornecedor.Visible = false;
			this.lbListaNotasDoFornecedor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbListaNotasDoFornecedor_LinkClicked);
			// 
			// lbValorLiquidoDosItens
			// 
			this.lbValorLiquidoDosItens.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lbValorLiquidoDosItens.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbValorLiquidoDosItens.Location = new System.Drawing.Point(866, 0);
			this.lbValorLiquidoDosItens.Name = "lbValorLiquidoDosItens";
			this.lbValorLiquidoDosItens.Size = new System.Drawing.Size(80, 21);
			this.lbValorLiquidoDosItens.TabIndex = 2;
			this.lbValorLiquidoDosItens.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.ForeColor = System.Drawing.Color.Black;
			this.label11.Location = new System.Drawing.Point(801, 50);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(62, 13);
			this.label11.TabIndex = 5;
			this.label11.Text = "Retenções:";
			// 
			// lbValorLiquidoDaNota
			// 
			this.lbValorLiquidoDaNota.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lbValorLiquidoDaNota.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbValorLiquidoDaNota.Location = new System.Drawing.Point(866, 69);
			this.lbValorLiquidoDaNota.Name = "lbValorLiquidoDaNota";
			this.lbValorLiquidoDaNota.Size = new System.Drawing.Size(80, 21);
			this.lbValorLiquidoDaNota.TabIndex = 8;
			this.lbValorLiquidoDaNota.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.ForeColor = System.Drawing.Color.Black;
			this.label12.Location = new System.Drawing.Point(795, 73);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(68, 13);
			this.label12.TabIndex = 7;
			this.label12.Text = "Valor líquido:";
			// 
			// lbValorTotalDasRetencoes
			// 
			this.lbValorTotalDasRetencoes.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lbValorTotalDasRetencoes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbValorTotalDasRetencoes.Location = new System.Drawing.Point(866, 46);
			this.lbValorTotalDasRetencoes.Name = "lbValorTotalDasRetencoes";
			this.lbValorTotalDasRetencoes.Size = new System.Drawing.Size(80, 21);
			this.lbValorTotalDasRetencoes.TabIndex = 6;
			this.lbValorTotalDasRetencoes.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.ForeColor = System.Drawing.Color.Black;
			this.label13.Location = new System.Drawing.Point(828, 4);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(35, 13);
			this.label13.TabIndex = 1;
			this.label13.Text = "Total:";
			// 
			// lbValorTotalFrete
			// 
			this.lbValorTotalFrete.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lbValorTotalFrete.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbValorTotalFrete.Location = new System.Drawing.Point(866, 92);
			this.lbValorTotalFrete.Name = "lbValorTotalFrete";
			this.lbValorTotalFrete.Padding = new System.Windows.Forms.Padding(0, 0, 18, 0);
			this.lbValorTotalFrete.Size = new System.Drawing.Size(80, 21);
			this.lbValorTotalFrete.TabIndex = 10;
			this.lbValorTotalFrete.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label9
			// 
			this.label9.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label9.AutoSize = true;
			this.label9.ForeColor = System.Drawing.Color.Black;
			this.label9.Location = new System.Drawing.Point(3, 140);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(62, 13);
			this.label9.TabIndex = 8;
			this.label9.Text = "Emitente: *";
			// 
			// lbNaturezaDaOperacao
			// 
			this.lbNaturezaDaOperacao.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbNaturezaDaOperacao.AutoSize = true;
			this.lbNaturezaDaOperacao.ForeColor = System.Drawing.Color.Black;
			this.lbNaturezaDaOperacao.Location = new System.Drawing.Point(3, 86);
			this.lbNaturezaDaOperacao.Name = "lbNaturezaDaOperacao";
			this.lbNaturezaDaOperacao.Size = new System.Drawing.Size(118, 13);
			this.lbNaturezaDaOperacao.TabIndex = 4;
			this.lbNaturezaDaOperacao.Text = "Natureza da operação:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.White;
			this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(1, 14);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(131, 13);
			this.label3.TabIndex = 0;
			this.label3.Text = "Mercadorias/Serviços";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbNaturezaDaOperacao
			// 
			this.tbNaturezaDaOperacao.BackColor = System.Drawing.Color.White;
			this.tbNaturezaDaOperacao.Enabled = false;
			this.tbNaturezaDaOperacao.Location = new System.Drawing.Point(127, 82);
			this.tbNaturezaDaOperacao.Name = "tbNaturezaDaOperacao";
			this.tbNaturezaDaOperacao.ReadOnly = true;
			this.tbNaturezaDaOperacao.Size = new System.Drawing.Size(405, 21);
			this.tbNaturezaDaOperacao.TabIndex = 5;
			this.tbNaturezaDaOperacao.TabStop = false;
			// 
			// tbChaveDeAcesso
			// 
			this.tbChaveDeAcesso.BackColor = System.Drawing.Color.White;
			this.tbChaveDeAcesso.Location = new System.Drawing.Point(5, 15);
			this.tbChaveDeAcesso.MaxLength = 50;
			this.tbChaveDeAcesso.Name = "tbChaveDeAcesso";
			this.tbChaveDeAcesso.ReadOnly = true;
			this.tbChaveDeAcesso.Size = new System.Drawing.Size(320, 21);
			this.tbChaveDeAcesso.TabIndex = 1;
			this.tbChaveDeAcesso.TabStop = false;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label8.ForeColor = System.Drawing.Color.Black;
			this.label8.Location = new System.Drawing.Point(240, 2);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(54, 11);
			this.label8.TabIndex = 5;
			this.label8.Text = "Vencimento";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label6.ForeColor = System.Drawing.Color.Black;
			this.label6.Location = new System.Drawing.Point(-1, 2);
			this.label6.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(48, 11);
			this.label6.TabIndex = 0;
			this.label6.Text = "Emissão *";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.ForeColor = System.Drawing.Color.Black;
			this.label5.Location = new System.Drawing.Point(110, 2);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(46, 11);
			this.label5.TabIndex = 2;
			this.label5.Text = "Entrada *";
			// 
			// lbDestinatario
			// 
			this.lbDestinatario.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbDestinatario.AutoSize = true;
			this.lbDestinatario.ForeColor = System.Drawing.Color.Black;
			this.lbDestinatario.Location = new System.Drawing.Point(3, 197);
			this.lbDestinatario.Name = "lbDestinatario";
			this.lbDestinatario.Size = new System.Drawing.Size(78, 13);
			this.lbDestinatario.TabIndex = 12;
			this.lbDestinatario.Text = "Destinatário: *";
			// 
			// panelExterno
			// 
			this.panelExterno.AutoSize = true;
			this.panelExterno.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelExterno.ColumnCount = 1;
			this.panelExterno.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.panelExterno.Controls.Add(this.panelBotoes, 0, 2);
			this.panelExterno.Controls.Add(this.panelDados, 0, 0);
			this.panelExterno.Controls.Add(this.panelAprovacaoDeCompraSemOrdem, 0, 1);
			this.panelExterno.Location = new System.Drawing.Point(0, 0);
			this.panelExterno.Margin = new System.Windows.Forms.Padding(0);
			this.panelExterno.MinimumSize = new System.Drawing.Size(200, 200);
			this.panelExterno.Name = "panelExterno";
			this.panelExterno.Padding = new System.Windows.Forms.Padding(6);
			this.panelExterno.RowCount = 3;
			this.panelExterno.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelExterno.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelExterno.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelExterno.Size = new System.Drawing.Size(1008, 816);
			this.panelExterno.TabIndex = 0;
			// 
			// panelBotoes
			// 
			this.panelBotoes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelBotoes.BackColor = System.Drawing.SystemColors.Control;
			this.panelBotoes.Controls.Add(this.btSalvarIntegracao);
			this.panelBotoes.Controls.Add(this.btCancelar);
			this.panelBotoes.Controls.Add(this.btSalvar);
			this.panelBotoes.Location = new System.Drawing.Point(6, 778);
			this.panelBotoes.Margin = new System.Windows.Forms.Padding(0);
			this.panelBotoes.Name = "panelBotoes";
			this.panelBotoes.Size = new System.Drawing.Size(996, 32);
			this.panelBotoes.TabIndex = 0;
			// 
			// btSalvarIntegracao
			// 
			this.btSalvarIntegracao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSalvarIntegracao.Location = new System.Drawing.Point(0, 7);
			this.btSalvarIntegracao.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.btSalvarIntegracao.Name = "btSalvarIntegracao";
			this.btSalvarIntegracao.Size = new System.Drawing.Size(118, 23);
			this.btSalvarIntegracao.TabIndex = 2;
			this.btSalvarIntegracao.Text = "Salvar Integração";
			this.btSalvarIntegracao.UseVisualStyleBackColor = true;
			this.btSalvarIntegracao.Visible = false;
			this.btSalvarIntegracao.Click += new System.EventHandler(this.btSalvarIntegracao_Click);
			// 
			// btCancelar
			// 
			this.btCancelar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancelar.Location = new System.Drawing.Point(921, 7);
			this.btCancelar.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.btCancelar.Name = "btCancelar";
			this.btCancelar.Size = new System.Drawing.Size(75, 23);
			this.btCancelar.TabIndex = 1;
			this.btCancelar.Text = "Cancelar";
			this.btCancelar.UseVisualStyleBackColor = true;
			// 
			// btSalvar
			// 
			this.btSalvar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSalvar.Location = new System.Drawing.Point(843, 7);
			this.btSalvar.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.btSalvar.Name = "btSalvar";
			this.btSalvar.Size = new System.Drawing.Size(75, 23);
			this.btSalvar.TabIndex = 0;
			this.btSalvar.Text = "Salvar";
			this.btSalvar.UseVisualStyleBackColor = true;
			this.btSalvar.Click += new System.EventHandler(this.btSalvar_Click);
			// 
			// panelDados
			// 
			this.panelDados.AutoSize = true;
			this.panelDados.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelDados.BackColor = System.Drawing.Color.White;
			this.panelDados.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelDados.Controls.Add(this.panelLayout);
			this.panelDados.Location = new System.Drawing.Point(6, 6);
			this.panelDados.Margin = new System.Windows.Forms.Padding(0);
			this.panelDados.Name = "panelDados";
			this.panelDados.Padding = new System.Windows.Forms.Padding(6);
			this.panelDados.Size = new System.Drawing.Size(996, 743);
			this.panelDados.TabIndex = 0;
			// 
			// panelLayout
			// 
			this.panelLayout.AutoSize = true;
			this.panelLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelLayout.ColumnCount = 2;
			this.panelLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.panelLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.panelLayout.Controls.Add(this.lbCuponsFiscaisAcobertados, 0, 13);
			this.panelLayout.Controls.Add(this.panelModalidadeFrete, 1, 12);
			this.panelLayout.Controls.Add(this.lbModalidadeFrete, 0, 12);
			this.panelLayout.Controls.Add(this.lbRemetente, 0, 5);
			this.panelLayout.Controls.Add(this.lookupRemetente, 1, 5);
			this.panelLayout.Controls.Add(this.panelTipoDeEntrada, 1, 3);
			this.panelLayout.Controls.Add(this.label15, 0, 3);
			this.panelLayout.Controls.Add(this.cbTag1, 1, 11);
			this.panelLayout.Controls.Add(this.lbRotuloTag1, 0, 11);
			this.panelLayout.Controls.Add(this.panelUnidadeDeNegocio, 1, 10);
			this.panelLayout.Controls.Add(this.lbUnidadeDeNegocio, 0, 10);
			this.panelLayout.Controls.Add(this.tbNaturezaDaOperacao, 1, 2);
			this.panelLayout.Controls.Add(this.label1, 0, 0);
			this.panelLayout.Controls.Add(this.panel2, 1, 0);
			this.panelLayout.Controls.Add(this.lbNaturezaDaOperacao, 0, 2);
			this.panelLayout.Controls.Add(this.label9, 0, 4);
			this.panelLayout.Controls.Add(this.panelDatas, 1, 1);
			this.panelLayout.Controls.Add(this.panel6, 0, 7);
			this.panelLayout.Controls.Add(this.panel7, 0, 8);
			this.panelLayout.Controls.Add(this.lbNotaDeDebito, 0, 9);
			this.panelLayout.Controls.Add(this.panelNotaDeDebito, 1, 9);
			this.panelLayout.Controls.Add(this.label2, 0, 1);
			this.panelLayout.Controls.Add(this.panelFornecedor, 1, 4);
			this.panelLayout.Controls.Add(this.panelEmpresa, 1, 6);
			this.panelLayout.Controls.Add(this.lbDestinatario, 0, 6);
			this.panelLayout.Controls.Add(this.panelCuponsFiscaisAcobertados, 1, 13);
			this.panelLayout.Location = new System.Drawing.Point(6, 6);
			this.panelLayout.Margin = new System.Windows.Forms.Padding(0);
			this.panelLayout.MinimumSize = new System.Drawing.Size(200, 100);
			this.panelLayout.Name = "panelLayout";
			this.panelLayout.RowCount = 14;
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLayout.Size = new System.Drawing.Size(982, 729);
			this.panelLayout.TabIndex = 0;
			// 
			// lbCuponsFiscaisAcobertados
			// 
			this.lbCuponsFiscaisAcobertados.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbCuponsFiscaisAcobertados.AutoSize = true;
			this.lbCuponsFiscaisAcobertados.Location = new System.Drawing.Point(3, 706);
			this.lbCuponsFiscaisAcobertados.Name = "lbCuponsFiscaisAcobertados";
			this.lbCuponsFiscaisAcobertados.Size = new System.Drawing.Size(88, 13);
			this.lbCuponsFiscaisAcobertados.TabIndex = 23;
			this.lbCuponsFiscaisAcobertados.Text = "Cupons fiscais: *";
			// 
			// panelModalidadeFrete
			// 
			this.panelModalidadeFrete.AutoSize = true;
			this.panelModalidadeFrete.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelModalidadeFrete.Controls.Add(this.cbModalidadeFrete);
			this.panelModalidadeFrete.Controls.Add(this.cbTipoDeCobrancaDeFrete);
			this.panelModalidadeFrete.Location = new System.Drawing.Point(124, 669);
			this.panelModalidadeFrete.Margin = new System.Windows.Forms.Padding(0);
			this.panelModalidadeFrete.Name = "panelModalidadeFrete";
			this.panelModalidadeFrete.Size = new System.Drawing.Size(754, 27);
			this.panelModalidadeFrete.TabIndex = 23;
			// 
			// cbModalidadeFrete
			// 
			this.cbModalidadeFrete.DisplayMember = "Nome";
			this.cbModalidadeFrete.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbModalidadeFrete.FormattingEnabled = true;
			this.cbModalidadeFrete.Location = new System.Drawing.Point(3, 3);
			this.cbModalidadeFrete.Name = "cbModalidadeFrete";
			this.cbModalidadeFrete.Size = new System.Drawing.Size(371, 21);
			this.cbModalidadeFrete.TabIndex = 0;
			this.cbModalidadeFrete.ValueMember = "Codigo";
			// 
			// cbTipoDeCobrancaDeFrete
			// 
			this.cbTipoDeCobrancaDeFrete.DisplayMember = "Nome";
			this.cbTipoDeCobrancaDeFrete.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTipoDeCobrancaDeFrete.FormattingEnabled = true;
			this.cbTipoDeCobrancaDeFrete.Location = new System.Drawing.Point(380, 3);
			this.cbTipoDeCobrancaDeFrete.Name = "cbTipoDeCobrancaDeFrete";
			this.cbTipoDeCobrancaDeFrete.Size = new System.Drawing.Size(371, 21);
			this.cbTipoDeCobrancaDeFrete.TabIndex = 1;
			this.cbTipoDeCobrancaDeFrete.ValueMember = "Codigo";
			// 
			// lbModalidadeFrete
			// 
			this.lbModalidadeFrete.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbModalidadeFrete.AutoSize = true;
			this.lbModalidadeFrete.Location = new System.Drawing.Point(3, 676);
			this.lbModalidadeFrete.Name = "lbModalidadeFrete";
			this.lbModalidadeFrete.Size = new System.Drawing.Size(92, 13);
			this.lbModalidadeFrete.TabIndex = 22;
			this.lbModalidadeFrete.Text = "Modalidade frete:";
			// 
			// lbRemetente
			// 
			this.lbRemetente.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbRemetente.AutoSize = true;
			this.lbRemetente.ForeColor = System.Drawing.Color.Black;
			this.lbRemetente.Location = new System.Drawing.Point(3, 168);
			this.lbRemetente.Name = "lbRemetente";
			this.lbRemetente.Size = new System.Drawing.Size(73, 13);
			this.lbRemetente.TabIndex = 10;
			this.lbRemetente.Text = "Remetente: *";
			// 
			// lookupRemetente
			// 
			this.lookupRemetente.DataSource = null;
			this.lookupRemetente.IsIdVisible = false;
			this.lookupRemetente.IsNullableId = false;
			this.lookupRemetente.Location = new System.Drawing.Point(128, 164);
			this.lookupRemetente.LookupHeight = 193;
			this.lookupRemetente.Margin = new System.Windows.Forms.Padding(4);
			this.lookupRemetente.Name = "lookupRemetente";
			this.lookupRemetente.NextControl = null;
			this.lookupRemetente.SelectedId = 0;
			this.lookupRemetente.Size = new System.Drawing.Size(654, 21);
			this.lookupRemetente.TabIndex = 11;
			// 
			// panelTipoDeEntrada
			// 
			this.panelTipoDeEntrada.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelTipoDeEntrada.Controls.Add(this.cbTipoDeEntrada);
			this.panelTipoDeEntrada.Controls.Add(this.lbModeloDocumentoFiscal);
			this.panelTipoDeEntrada.Controls.Add(this.tbCodigoDocumentoFiscalIcms);
			this.panelTipoDeEntrada.Controls.Add(this.btSelecionarDocumentoFiscalIcms);
			this.panelTipoDeEntrada.Controls.Add(this.lbNFsReferenciadas);
			this.panelTipoDeEntrada.Controls.Add(this.tbNFsReferenciadas);
			this.panelTipoDeEntrada.Controls.Add(this.btSelecionarNFsReferenciadas);
			this.panelTipoDeEntrada.Location = new System.Drawing.Point(124, 106);
			this.panelTipoDeEntrada.Margin = new System.Windows.Forms.Padding(0);
			this.panelTipoDeEntrada.Name = "panelTipoDeEntrada";
			this.panelTipoDeEntrada.Size = new System.Drawing.Size(858, 27);
			this.panelTipoDeEntrada.TabIndex = 7;
			// 
			// cbTipoDeEntrada
			// 
			this.cbTipoDeEntrada.DisplayMember = "Nome";
			this.cbTipoDeEntrada.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTipoDeEntrada.FormattingEnabled = true;
			this.cbTipoDeEntrada.Location = new System.Drawing.Point(3, 3);
			this.cbTipoDeEntrada.Name = "cbTipoDeEntrada";
			this.cbTipoDeEntrada.Size = new System.Drawing.Size(405, 21);
			this.cbTipoDeEntrada.TabIndex = 0;
			this.cbTipoDeEntrada.ValueMember = "Id";
			this.cbTipoDeEntrada.SelectionChangeCommitted += new System.EventHandler(this.cbTipoDeEntrada_SelectionChangeCommitted);
			// 
			// lbModeloDocumentoFiscal
			// 
			this.lbModeloDocumentoFiscal.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbModeloDocumentoFiscal.AutoSize = true;
			this.lbModeloDocumentoFiscal.ForeColor = System.Drawing.Color.Black;
			this.lbModeloDocumentoFiscal.Location = new System.Drawing.Point(441, 7);
			this.lbModeloDocumentoFiscal.Margin = new System.Windows.Forms.Padding(30, 0, 0, 0);
			this.lbModeloDocumentoFiscal.Name = "lbModeloDocumentoFiscal";
			this.lbModeloDocumentoFiscal.Size = new System.Drawing.Size(66, 13);
			this.lbModeloDocumentoFiscal.TabIndex = 1;
			this.lbModeloDocumentoFiscal.Text = "Modelo Doc:";
			// 
			// tbCodigoDocumentoFiscalIcms
			// 
			this.tbCodigoDocumentoFiscalIcms.Location = new System.Drawing.Point(510, 3);
			this.tbCodigoDocumentoFiscalIcms.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
			this.tbCodigoDocumentoFiscalIcms.Name = "tbCodigoDocumentoFiscalIcms";
			this.tbCodigoDocumentoFiscalIcms.Size = new System.Drawing.Size(27, 21);
			this.tbCodigoDocumentoFiscalIcms.TabIndex = 2;
			// 
			// lbNFsReferenciadas
			// 
			this.lbNFsReferenciadas.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbNFsReferenciadas.AutoSize = true;
			this.lbNFsReferenciadas.ForeColor = System.Drawing.Color.Black;
			this.lbNFsReferenciadas.Location = new System.Drawing.Point(605, 7);
			this.lbNFsReferenciadas.Margin = new System.Windows.Forms.Padding(36, 0, 0, 0);
			this.lbNFsReferenciadas.Name = "lbNFsReferenciadas";
			this.lbNFsReferenciadas.Size = new System.Drawing.Size(107, 13);
			this.lbNFsReferenciadas.TabIndex = 4;
			this.lbNFsReferenciadas.Text = "NFs referenciadas: *";
			// 
			// tbNFsReferenciadas
			// 
			this.tbNFsReferenciadas.Enabled = false;
			this.tbNFsReferenciadas.Location = new System.Drawing.Point(715, 3);
			this.tbNFsReferenciadas.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
			this.tbNFsReferenciadas.Name = "tbNFsReferenciadas";
			this.tbNFsReferenciadas.Size = new System.Drawing.Size(105, 21);
			this.tbNFsReferenciadas.TabIndex = 5;
			// 
			// label15
			// 
			this.label15.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label15.AutoSize = true;
			this.label15.ForeColor = System.Drawing.Color.Black;
			this.label15.Location = new System.Drawing.Point(3, 113);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(87, 13);
			this.label15.TabIndex = 6;
			this.label15.Text = "Tipo de entrada:";
			// 
			// cbTag1
			// 
			this.cbTag1.DisplayMember = "Tag1";
			this.cbTag1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTag1.FormattingEnabled = true;
			this.cbTag1.Location = new System.Drawing.Point(127, 645);
			this.cbTag1.Margin = new System.Windows.Forms.Padding(3, 3, 20, 3);
			this.cbTag1.Name = "cbTag1";
			this.cbTag1.Size = new System.Drawing.Size(620, 21);
			this.cbTag1.TabIndex = 21;
			this.cbTag1.ValueMember = "Tag1";
			// 
			// lbRotuloTag1
			// 
			this.lbRotuloTag1.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbRotuloTag1.AutoSize = true;
			this.lbRotuloTag1.Location = new System.Drawing.Point(3, 649);
			this.lbRotuloTag1.Name = "lbRotuloTag1";
			this.lbRotuloTag1.Size = new System.Drawing.Size(70, 13);
			this.lbRotuloTag1.TabIndex = 20;
			this.lbRotuloTag1.Text = "lbRotuloTag1";
			// 
			// panelUnidadeDeNegocio
			// 
			this.panelUnidadeDeNegocio.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelUnidadeDeNegocio.Controls.Add(this.lookupUnidadeDeNegocio);
			this.panelUnidadeDeNegocio.Location = new System.Drawing.Point(124, 615);
			this.panelUnidadeDeNegocio.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			this.panelUnidadeDeNegocio.Name = "panelUnidadeDeNegocio";
			this.panelUnidadeDeNegocio.Size = new System.Drawing.Size(855, 27);
			this.panelUnidadeDeNegocio.TabIndex = 19;
			// 
			// lookupUnidadeDeNegocio
			// 
			this.lookupUnidadeDeNegocio.DataSource = null;
			this.lookupUnidadeDeNegocio.IsIdVisible = false;
			this.lookupUnidadeDeNegocio.IsNullableId = false;
			this.lookupUnidadeDeNegocio.Location = new System.Drawing.Point(3, 3);
			this.lookupUnidadeDeNegocio.LookupHeight = 198;
			this.lookupUnidadeDeNegocio.Margin = new System.Windows.Forms.Padding(4);
			this.lookupUnidadeDeNegocio.Name = "lookupUnidadeDeNegocio";
			this.lookupUnidadeDeNegocio.NextControl = null;
			this.lookupUnidadeDeNegocio.SelectedId = null;
			this.lookupUnidadeDeNegocio.Size = new System.Drawing.Size(373, 21);
			this.lookupUnidadeDeNegocio.TabIndex = 0;
			// 
			// lbUnidadeDeNegocio
			// 
			this.lbUnidadeDeNegocio.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbUnidadeDeNegocio.AutoSize = true;
			this.lbUnidadeDeNegocio.ForeColor = System.Drawing.Color.Black;
			this.lbUnidadeDeNegocio.Location = new System.Drawing.Point(3, 622);
			this.lbUnidadeDeNegocio.Name = "lbUnidadeDeNegocio";
			this.lbUnidadeDeNegocio.Size = new System.Drawing.Size(117, 13);
			this.lbUnidadeDeNegocio.TabIndex = 18;
			this.lbUnidadeDeNegocio.Text = "Unidade de negócio:  *";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panelChaveDeAcesso);
			this.panel2.Controls.Add(this.tbSerieDaNota);
			this.panel2.Controls.Add(this.tbNumeroDaNota);
			this.panel2.Controls.Add(this.lbListaNotasDoFornecedor);
			this.panel2.Location = new System.Drawing.Point(124, 0);
			this.panel2.Margin = new System.Windows.Forms.Padding(0);
			this.panel2.MinimumSize = new System.Drawing.Size(300, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(852, 40);
			this.panel2.TabIndex = 1;
			// 
			// panelChaveDeAcesso
			// 
			this.panelChaveDeAcesso.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.panelChaveDeAcesso.BackColor = System.Drawing.Color.Transparent;
			this.panelChaveDeAcesso.Controls.Add(this.lbChaveDeAcesso);
			this.panelChaveDeAcesso.Controls.Add(this.tbChaveDeAcesso);
			this.panelChaveDeAcesso.Location = new System.Drawing.Point(523, 0);
			this.panelChaveDeAcesso.Name = "panelChaveDeAcesso";
			this.panelChaveDeAcesso.Size = new System.Drawing.Size(329, 39);
			this.panelChaveDeAcesso.TabIndex = 3;
			// 
			// lbChaveDeAcesso
			// 
			this.lbChaveDeAcesso.AutoSize = true;
			this.lbChaveDeAcesso.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbChaveDeAcesso.ForeColor = System.Drawing.Color.Black;
			this.lbChaveDeAcesso.Location = new System.Drawing.Point(4, 2);
			this.lbChaveDeAcesso.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.lbChaveDeAcesso.Name = "lbChaveDeAcesso";
			this.lbChaveDeAcesso.Size = new System.Drawing.Size(78, 11);
			this.lbChaveDeAcesso.TabIndex = 0;
			this.lbChaveDeAcesso.Text = "Chave de Acesso";
			// 
			// panelDatas
			// 
			this.panelDatas.Controls.Add(this.lookupAnoAgricola);
			this.panelDatas.Controls.Add(this.lbAnoAgricola);
			this.panelDatas.Controls.Add(this.btDefinirPadraoParaDataDeEntrada);
			this.panelDatas.Controls.Add(this.tbDataDeVencimento);
			this.panelDatas.Controls.Add(this.tbDataDeEntrada);
			this.panelDatas.Controls.Add(this.tbDataDeEmissao);
			this.panelDatas.Controls.Add(this.panelPesagem);
			this.panelDatas.Controls.Add(this.label5);
			this.panelDatas.Controls.Add(this.label6);
			this.panelDatas.Controls.Add(this.label8);
			this.panelDatas.Location = new System.Drawing.Point(127, 40);
			this.panelDatas.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.panelDatas.Name = "panelDatas";
			this.panelDatas.Size = new System.Drawing.Size(849, 39);
			this.panelDatas.TabIndex = 3;
			// 
			// lookupAnoAgricola
			// 
			this.lookupAnoAgricola.DataSource = null;
			this.lookupAnoAgricola.IsIdVisible = false;
			this.lookupAnoAgricola.IsNullableId = false;
			this.lookupAnoAgricola.Location = new System.Drawing.Point(356, 15);
			this.lookupAnoAgricola.LookupHeight = 193;
			this.lookupAnoAgricola.Margin = new System.Windows.Forms.Padding(4);
			this.lookupAnoAgricola.Name = "lookupAnoAgricola";
			this.lookupAnoAgricola.NextControl = null;
			this.lookupAnoAgricola.SelectedId = 0;
			this.lookupAnoAgricola.Size = new System.Drawing.Size(137, 21);
			this.lookupAnoAgricola.TabIndex = 8;
			// 
			// lbAnoAgricola
			// 
			this.lbAnoAgricola.AutoSize = true;
			this.lbAnoAgricola.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbAnoAgricola.ForeColor = System.Drawing.Color.Black;
			this.lbAnoAgricola.Location = new System.Drawing.Point(356, 2);
			this.lbAnoAgricola.Name = "lbAnoAgricola";
			this.lbAnoAgricola.Size = new System.Drawing.Size(62, 11);
			this.lbAnoAgricola.TabIndex = 7;
			this.lbAnoAgricola.Text = "Ano agrícola*";
			// 
			// tbDataDeVencimento
			// 
			this.tbDataDeVencimento.Location = new System.Drawing.Point(242, 15);
			this.tbDataDeVencimento.Margin = new System.Windows.Forms.Padding(4);
			this.tbDataDeVencimento.Name = "tbDataDeVencimento";
			this.tbDataDeVencimento.Size = new System.Drawing.Size(104, 21);
			this.tbDataDeVencimento.TabIndex = 6;
			// 
			// tbDataDeEntrada
			// 
			this.tbDataDeEntrada.Location = new System.Drawing.Point(108, 15);
			this.tbDataDeEntrada.Margin = new System.Windows.Forms.Padding(4);
			this.tbDataDeEntrada.Name = "tbDataDeEntrada";
			this.tbDataDeEntrada.Size = new System.Drawing.Size(104, 21);
			this.tbDataDeEntrada.TabIndex = 3;
			// 
			// tbDataDeEmissao
			// 
			this.tbDataDeEmissao.Location = new System.Drawing.Point(1, 15);
			this.tbDataDeEmissao.Margin = new System.Windows.Forms.Padding(4);
			this.tbDataDeEmissao.Name = "tbDataDeEmissao";
			this.tbDataDeEmissao.Size = new System.Drawing.Size(104, 21);
			this.tbDataDeEmissao.TabIndex = 1;
			// 
			// panelPesagem
			// 
			this.panelPesagem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.panelPesagem.BackColor = System.Drawing.Color.Transparent;
			this.panelPesagem.Controls.Add(this.lookupPesagem);
			this.panelPesagem.Controls.Add(this.label4);
			this.panelPesagem.Location = new System.Drawing.Point(520, 0);
			this.panelPesagem.Name = "panelPesagem";
			this.panelPesagem.Size = new System.Drawing.Size(329, 39);
			this.panelPesagem.TabIndex = 9;
			// 
			// lookupPesagem
			// 
			this.lookupPesagem.DataSource = null;
			this.lookupPesagem.IsIdVisible = false;
			this.lookupPesagem.IsNullableId = true;
			this.lookupPesagem.Location = new System.Drawing.Point(7, 15);
			this.lookupPesagem.LookupHeight = 198;
			this.lookupPesagem.Margin = new System.Windows.Forms.Padding(4);
			this.lookupPesagem.Name = "lookupPesagem";
			this.lookupPesagem.NextControl = null;
			this.lookupPesagem.SelectedId = null;
			this.lookupPesagem.Size = new System.Drawing.Size(319, 21);
			this.lookupPesagem.TabIndex = 24;
			this.lookupPesagem.DataSourceNeeded += new GRBase.components.LookupTextBox.DataSourceNeededHandler(this.lookupPesagem_DataSourceNeeded);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.ForeColor = System.Drawing.Color.Black;
			this.label4.Location = new System.Drawing.Point(4, 2);
			this.label4.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 11);
			this.label4.TabIndex = 0;
			this.label4.Text = "Ticket balança";
			// 
			// panel6
			// 
			this.panelLayout.SetColumnSpan(this.panel6, 2);
			this.panel6.Controls.Add(this.layoutLinks);
			this.panel6.Controls.Add(this.gridItens);
			this.panel6.Controls.Add(this.label3);
			this.panel6.Location = new System.Drawing.Point(0, 221);
			this.panel6.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(976, 218);
			this.panel6.TabIndex = 14;
			// 
			// layoutLinks
			// 
			this.layoutLinks.AutoSize = true;
			this.layoutLinks.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.layoutLinks.Controls.Add(this.btIncluirItem);
			this.layoutLinks.Controls.Add(this.btAlterarItem);
			this.layoutLinks.Controls.Add(this.btExcluirItem);
			this.layoutLinks.Controls.Add(this.btImportarOrdemDeCompra);
			this.layoutLinks.Controls.Add(this.btVincularOrdemDeCompra);
			this.layoutLinks.Controls.Add(this.btDesvincularOrdemDeCompra);
			this.layoutLinks.Controls.Add(this.btVincularLocalDeArmazenagem);
			this.layoutLinks.Controls.Add(this.lbVincularItemDoImobilizado);
			this.layoutLinks.Controls.Add(this.lbClassificar);
			this.layoutLinks.Controls.Add(this.btVincularImovel);
			this.layoutLinks.Location = new System.Drawing.Point(293, 14);
			this.layoutLinks.Margin = new System.Windows.Forms.Padding(0);
			this.layoutLinks.Name = "layoutLinks";
			this.layoutLinks.Size = new System.Drawing.Size(686, 13);
			this.layoutLinks.TabIndex = 7;
			// 
			// btVincularImovel
			// 
			this.btVincularImovel.AutoSize = true;
			this.btVincularImovel.BackColor = System.Drawing.Color.White;
			this.btVincularImovel.Location = new System.Drawing.Point(606, 0);
			this.btVincularImovel.Name = "btVincularImovel";
			this.btVincularImovel.Size = new System.Drawing.Size(77, 13);
			this.btVincularImovel.TabIndex = 8;
			this.btVincularImovel.TabStop = true;
			this.btVincularImovel.Text = "Vincular imóvel";
			this.btVincularImovel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btVincularImovel_LinkClicked);
			// 
			// panel7
			// 
			this.panel7.AutoSize = true;
			this.panel7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelLayout.SetColumnSpan(this.panel7, 2);
			this.panel7.Controls.Add(this.btExcluirFrete);
			this.panel7.Controls.Add(this.btRatearDesconto);
			this.panel7.Controls.Add(this.btAlterarRetencoes);
			this.panel7.Controls.Add(this.btAlterarFrete);
			this.panel7.Controls.Add(this.label17);
			this.panel7.Controls.Add(this.tbInformacoesComplementares);
			this.panel7.Controls.Add(this.label14);
			this.panel7.Controls.Add(this.panelReembolso);
			this.panel7.Controls.Add(this.tbObservacoes);
			this.panel7.Controls.Add(this.tbValorDoDesconto);
			this.panel7.Controls.Add(this.label10);
			this.panel7.Controls.Add(this.label13);
			this.panel7.Controls.Add(this.label12);
			this.panel7.Controls.Add(this.label7);
			this.panel7.Controls.Add(this.lbValorLiquidoDaNota);
			this.panel7.Controls.Add(this.label11);
			this.panel7.Controls.Add(this.lbValorLiquidoDosItens);
			this.panel7.Controls.Add(this.lbValorTotalDasRetencoes);
			this.panel7.Controls.Add(this.lbValorTotalFrete);
			this.panel7.Location = new System.Drawing.Point(0, 445);
			this.panel7.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(977, 140);
			this.panel7.TabIndex = 15;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.BackColor = System.Drawing.Color.White;
			this.label17.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label17.Location = new System.Drawing.Point(3, 56);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(178, 13);
			this.label17.TabIndex = 89;
			this.label17.Text = "Informações complementares";
			this.label17.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// panelReembolso
			// 
			this.panelReembolso.Controls.Add(this.label16);
			this.panelReembolso.Controls.Add(this.lbValorReembolsavel);
			this.panelReembolso.Location = new System.Drawing.Point(750, 116);
			this.panelReembolso.Margin = new System.Windows.Forms.Padding(0);
			this.panelReembolso.Name = "panelReembolso";
			this.panelReembolso.Size = new System.Drawing.Size(196, 21);
			this.panelReembolso.TabIndex = 88;
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.ForeColor = System.Drawing.Color.Black;
			this.label16.Location = new System.Drawing.Point(11, 4);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(101, 13);
			this.label16.TabIndex = 85;
			this.label16.Text = "Valor reembolsável:";
			// 
			// lbValorReembolsavel
			// 
			this.lbValorReembolsavel.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lbValorReembolsavel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbValorReembolsavel.Location = new System.Drawing.Point(116, 0);
			this.lbValorReembolsavel.Name = "lbValorReembolsavel";
			this.lbValorReembolsavel.Size = new System.Drawing.Size(80, 21);
			this.lbValorReembolsavel.TabIndex = 86;
			this.lbValorReembolsavel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tbValorDoDesconto
			// 
			this.tbValorDoDesconto.AllowedDecimalPlaces = 2;
			this.tbValorDoDesconto.AllowGroupSeparator = true;
			this.tbValorDoDesconto.AllowNegative = false;
			this.tbValorDoDesconto.AllowSpace = false;
			this.tbValorDoDesconto.CustomFormat = null;
			this.tbValorDoDesconto.Location = new System.Drawing.Point(866, 23);
			this.tbValorDoDesconto.Name = "tbValorDoDesconto";
			this.tbValorDoDesconto.Size = new System.Drawing.Size(80, 21);
			this.tbValorDoDesconto.TabIndex = 4;
			this.tbValorDoDesconto.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbValorDoDesconto.Validating += new System.ComponentModel.CancelEventHandler(this.numericTextBox_Validating);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.ForeColor = System.Drawing.Color.Black;
			this.label10.Location = new System.Drawing.Point(806, 27);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(56, 13);
			this.label10.TabIndex = 3;
			this.label10.Text = "Desconto:";
			// 
			// lbNotaDeDebito
			// 
			this.lbNotaDeDebito.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbNotaDeDebito.AutoSize = true;
			this.lbNotaDeDebito.ForeColor = System.Drawing.Color.Black;
			this.lbNotaDeDebito.Location = new System.Drawing.Point(3, 595);
			this.lbNotaDeDebito.Name = "lbNotaDeDebito";
			this.lbNotaDeDebito.Size = new System.Drawing.Size(91, 13);
			this.lbNotaDeDebito.TabIndex = 16;
			this.lbNotaDeDebito.Text = "Nota de débito: *";
			// 
			// panelFornecedor
			// 
			this.panelFornecedor.AutoSize = true;
			this.panelFornecedor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelFornecedor.Controls.Add(this.lookupFornecedor);
			this.panelFornecedor.Controls.Add(this.btIncluirFornecedor);
			this.panelFornecedor.Location = new System.Drawing.Point(124, 133);
			this.panelFornecedor.Margin = new System.Windows.Forms.Padding(0);
			this.panelFornecedor.Name = "panelFornecedor";
			this.panelFornecedor.Size = new System.Drawing.Size(678, 27);
			this.panelFornecedor.TabIndex = 9;
			// 
			// lookupFornecedor
			// 
			this.lookupFornecedor.DataSource = null;
			this.lookupFornecedor.IsIdVisible = false;
			this.lookupFornecedor.IsNullableId = false;
			this.lookupFornecedor.Location = new System.Drawing.Point(3, 3);
			this.lookupFornecedor.LookupHeight = 193;
			this.lookupFornecedor.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.lookupFornecedor.Name = "lookupFornecedor";
			this.lookupFornecedor.NextControl = null;
			this.lookupFornecedor.SelectedId = 0;
			this.lookupFornecedor.Size = new System.Drawing.Size(654, 21);
			this.lookupFornecedor.TabIndex = 0;
			// 
			// panelEmpresa
			// 
			this.panelEmpresa.AutoSize = true;
			this.panelEmpresa.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelEmpresa.Controls.Add(this.lookupEmpresa);
			this.panelEmpresa.Controls.Add(this.label18);
			this.panelEmpresa.Controls.Add(this.cbInscricaoEstadual);
			this.panelEmpresa.Controls.Add(this.btRemoveInscricaoEstadual);
			this.panelEmpresa.Location = new System.Drawing.Point(124, 189);
			this.panelEmpresa.Margin = new System.Windows.Forms.Padding(0);
			this.panelEmpresa.Name = "panelEmpresa";
			this.panelEmpresa.Size = new System.Drawing.Size(681, 29);
			this.panelEmpresa.TabIndex = 13;
			// 
			// lookupEmpresa
			// 
			this.lookupEmpresa.DataSource = null;
			this.lookupEmpresa.IsIdVisible = false;
			this.lookupEmpresa.IsNullableId = false;
			this.lookupEmpresa.Location = new System.Drawing.Point(4, 4);
			this.lookupEmpresa.LookupHeight = 193;
			this.lookupEmpresa.Margin = new System.Windows.Forms.Padding(4);
			this.lookupEmpresa.Name = "lookupEmpresa";
			this.lookupEmpresa.NextControl = null;
			this.lookupEmpresa.SelectedId = 0;
			this.lookupEmpresa.Size = new System.Drawing.Size(405, 21);
			this.lookupEmpresa.TabIndex = 0;
			// 
			// label18
			// 
			this.label18.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label18.AutoSize = true;
			this.label18.ForeColor = System.Drawing.Color.Black;
			this.label18.Location = new System.Drawing.Point(425, 8);
			this.label18.Margin = new System.Windows.Forms.Padding(12, 0, 3, 0);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(98, 13);
			this.label18.TabIndex = 1;
			this.label18.Text = "Inscrição estadual:";
			// 
			// cbInscricaoEstadual
			// 
			this.cbInscricaoEstadual.DisplayMember = "Numero";
			this.cbInscricaoEstadual.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbInscricaoEstadual.FormattingEnabled = true;
			this.cbInscricaoEstadual.Location = new System.Drawing.Point(529, 3);
			this.cbInscricaoEstadual.Name = "cbInscricaoEstadual";
			this.cbInscricaoEstadual.Size = new System.Drawing.Size(128, 21);
			this.cbInscricaoEstadual.TabIndex = 2;
			this.cbInscricaoEstadual.ValueMember = "Id";
			// 
			// panelCuponsFiscaisAcobertados
			// 
			this.panelCuponsFiscaisAcobertados.AutoSize = true;
			this.panelCuponsFiscaisAcobertados.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelCuponsFiscaisAcobertados.Controls.Add(this.tbValorTotalDosCuponsFiscaisAcobertados);
			this.panelCuponsFiscaisAcobertados.Controls.Add(this.btSelecionaCuponsFiscais);
			this.panelCuponsFiscaisAcobertados.Location = new System.Drawing.Point(127, 699);
			this.panelCuponsFiscaisAcobertados.Name = "panelCuponsFiscaisAcobertados";
			this.panelCuponsFiscaisAcobertados.Size = new System.Drawing.Size(171, 27);
			this.panelCuponsFiscaisAcobertados.TabIndex = 24;
			// 
			// tbValorTotalDosCuponsFiscaisAcobertados
			// 
			this.tbValorTotalDosCuponsFiscaisAcobertados.Enabled = false;
			this.tbValorTotalDosCuponsFiscaisAcobertados.Location = new System.Drawing.Point(3, 3);
			this.tbValorTotalDosCuponsFiscaisAcobertados.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
			this.tbValorTotalDosCuponsFiscaisAcobertados.Name = "tbValorTotalDosCuponsFiscaisAcobertados";
			this.tbValorTotalDosCuponsFiscaisAcobertados.Size = new System.Drawing.Size(136, 21);
			this.tbValorTotalDosCuponsFiscaisAcobertados.TabIndex = 7;
			// 
			// panelAprovacaoDeCompraSemOrdem
			// 
			this.panelAprovacaoDeCompraSemOrdem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelAprovacaoDeCompraSemOrdem.BackColor = System.Drawing.Color.LightGoldenrodYellow;
			this.panelAprovacaoDeCompraSemOrdem.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelAprovacaoDeCompraSemOrdem.Controls.Add(this.lbAprovacaoDeCompraSemOrdem);
			this.panelAprovacaoDeCompraSemOrdem.Location = new System.Drawing.Point(6, 751);
			this.panelAprovacaoDeCompraSemOrdem.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
			this.panelAprovacaoDeCompraSemOrdem.Name = "panelAprovacaoDeCompraSemOrdem";
			this.panelAprovacaoDeCompraSemOrdem.Size = new System.Drawing.Size(996, 27);
			this.panelAprovacaoDeCompraSemOrdem.TabIndex = 1;
			// 
			// lbAprovacaoDeCompraSemOrdem
			// 
			this.lbAprovacaoDeCompraSemOrdem.AutoSize = true;
			this.lbAprovacaoDeCompraSemOrdem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbAprovacaoDeCompraSemOrdem.ForeColor = System.Drawing.Color.Black;
			this.lbAprovacaoDeCompraSemOrdem.Location = new System.Drawing.Point(3, 6);
			this.lbAprovacaoDeCompraSemOrdem.Margin = new System.Windows.Forms.Padding(3, 6, 3, 8);
			this.lbAprovacaoDeCompraSemOrdem.Name = "lbAprovacaoDeCompraSemOrdem";
			this.lbAprovacaoDeCompraSemOrdem.Size = new System.Drawing.Size(169, 13);
			this.lbAprovacaoDeCompraSemOrdem.TabIndex = 2;
			this.lbAprovacaoDeCompraSemOrdem.Text = "lbAprovacaoDeCompraSemOrdem";
			// 
			// mnPadroesParaDataDeEntrada
			// 
			this.mnPadroesParaDataDeEntrada.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.mnPadroesParaDataDeEntrada.Name = "mnPadroesParaDataDeEntrada";
			this.mnPadroesParaDataDeEntrada.Size = new System.Drawing.Size(61, 4);
			this.mnPadroesParaDataDeEntrada.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.mnPadroesParaDataDeEntrada_ItemClicked);
			// 
			// PartidasBindingSource
			// 
			this.PartidasBindingSource.DataSource = typeof(Domain.entity.PartidaContabil);
			this.PartidasBindingSource.Filter = "";
			// 
			// NotaFiscalDeCompraView
			// 
			this.AcceptButton = this.btSalvar;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.btCancelar;
			this.ClientSize = new System.Drawing.Size(1009, 818);
			this.Controls.Add(this.panelExterno);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(1011, 200);
			this.Name = "NotaFiscalDeCompraView";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "041 - Lançamento de nota fiscal de entrada";
			this.Load += new System.EventHandler(this.view_Load);
			this.Shown += new System.EventHandler(this.view_Shown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.view_KeyUp);
			((System.ComponentModel.ISupportInitialize)(this.btSelecionarNotaDeDebito)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btExcluirFrete)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridItens)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ItensBindingSource)).EndInit();
			this.panelNotaDeDebito.ResumeLayout(false);
			this.panelNotaDeDebito.PerformLayout();
			this.panelExterno.ResumeLayout(false);
			this.panelExterno.PerformLayout();
			this.panelBotoes.ResumeLayout(false);
			this.panelDados.ResumeLayout(false);
			this.panelDados.PerformLayout();
			this.panelLayout.ResumeLayout(false);
			this.panelLayout.PerformLayout();
			this.panelModalidadeFrete.ResumeLayout(false);
			this.panelTipoDeEntrada.ResumeLayout(false);
			this.panelTipoDeEntrada.PerformLayout();
			this.panelUnidadeDeNegocio.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panelChaveDeAcesso.ResumeLayout(false);
			this.panelChaveDeAcesso.PerformLayout();
			this.panelDatas.ResumeLayout(false);
			this.panelDatas.PerformLayout();
			this.panelPesagem.ResumeLayout(false);
			this.panelPesagem.PerformLayout();
			this.panel6.ResumeLayout(false);
			this.panel6.PerformLayout();
			this.layoutLinks.ResumeLayout(false);
			this.layoutLinks.PerformLayout();
			this.panel7.ResumeLayout(false);
			this.panel7.PerformLayout();
			this.panelReembolso.ResumeLayout(false);
			this.panelReembolso.PerformLayout();
			this.panelFornecedor.ResumeLayout(false);
			this.panelEmpresa.ResumeLayout(false);
			this.panelEmpresa.PerformLayout();
			this.panelCuponsFiscaisAcobertados.ResumeLayout(false);
			this.panelCuponsFiscaisAcobertados.PerformLayout();
			this.panelAprovacaoDeCompraSemOrdem.ResumeLayout(false);
			this.panelAprovacaoDeCompraSemOrdem.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.PartidasBindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
