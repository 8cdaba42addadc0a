/*
 * Shows the purchase invoices in a grid and forwards every user action to
 * NotasFiscaisDeComprasViewModel. It passes either the current row index or the selected indexes,
 * and the view model decides what to do with them. The view model was built with this form as its
 * INotasFiscaisDeComprasView, so it calls back into the Edita/Seleciona/Apresenta methods whenever
 * it needs a dialog. Those methods turn the dialog's DialogResult into a bool, an object or null.
 * On Load the form binds the filter controls to the view model, sets up the grid columns from the
 * view model's flags and builds the filter menu. Only then does it bind the grid to
 * viewModel.Notas.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Domain.selectable;
using Facilities.Caches;
using Facilities.classes;
using GRBase.cadastro.Views;
using GRBase.generico;
using GRBase.selecao;
using Presentation.Infra.Context;
using ValnoVia.Interfaces;
using ValnoVia.ViewModels;
using WebserviceClients.Services;

namespace ValnoVia.Views
{
    /// <summary>
    /// List screen of the purchase invoices. The logic is in NotasFiscaisDeComprasViewModel; this
    /// form binds its controls to it, passes it the selected rows and opens the dialogs it asks for.
    /// The last row of the grid is the VM's total row.
    /// </summary>
    public class NotasFiscaisDeComprasView : GenericFormChild, INotasFiscaisDeComprasView
    {
        /// <summary>
        /// Created in the constructor, before Load, so inicializa can always bind to it.
        /// </summary>
        private readonly NotasFiscaisDeComprasViewModel viewModel;
        /// <summary>
        /// Kept for the form's lifetime, so the dialog reopens in the last folder the user browsed.
        /// </summary>
        private readonly OpenFileDialog openFileDialog = new OpenFileDialog { Filter = "Arquivos XML (*.xml)|*.xml", Title = "Importar XML de NF-e" };
        private ToolStrip toolBar;
        private ToolStripButton btIncluir;
        private ToolStripButton btAlterar;
        private ToolStripButton btConsultar;
        private ToolStripButton btExcluir;
        private ToolStripButton btImportarXml;
        private ToolStripButton btDistribuicaoDeNFes;
        private ToolStripDropDownButton btFiltrar;
        private ToolStripButton btAtualizar;
        private ToolStripButton btProcurarNaBase;
        private ToolStripDropDownButton btContasAPagar;
        private ToolStripDropDownButton btExportar;
        private ToolStripDropDownButton btMaisAcoes;
        private ToolStripMenuItem mnMovimentosDeRebanho;
        private ToolStripMenuItem mnAnexarDocumentos;
        private ToolStripMenuItem mnConsultarAnexos;
        private ToolStripMenuItem mnGerarFichaDeAplicacaoDeInsumos;
        private ToolStripMenuItem mnDataDeEntradaPadrao;
        private Panel pnlFiltro;
        private CheckBox cbLancadas;
        private CheckBox cbNaoLancadas;
        private TextBox tbDataDeEntradaInicial;
        private TextBox tbDataDeEntradaFinal;
        private Button btAplicarFiltro;
        private Button btCancelarFiltro;
        private TextBox tbLocalizar;
        private DataGridView grid;

        public NotasFiscaisDeComprasView()
        {
            InitializeComponent();
            // The view model receives this form as its view, so its dialog requests come back to
            // the methods below.
            viewModel = new NotasFiscaisDeComprasViewModel(this);
            viewModel.PropertyChanged += viewModel_PropertyChanged;
        }

        #region INotasFiscaisDeComprasView

        /// <summary>
        /// Returns true only when the invoice dialog closed with OK; the using block disposes the
        /// dialog in every case.
        /// </summary>
        public bool EditaNota(NotaFiscalDeCompraDTO nota, bool modoConsulta = false)
        {
            using (var view = new NotaFiscalDeCompraView(nota, modoConsulta))
            {
                view.ShowDialog(this);
                return view.DialogResult == DialogResult.OK;
            }
        }

        public bool EditaConhecimentoDeTransporte(ConhecimentoDeTransporteDTO conhecimentoDeTransporte, bool isEmbutido, bool isModoConsulta)
        {
            using (var view = new ConhecimentoDeTransporteView(conhecimentoDeTransporte, isEmbutido, isModoConsulta))
                return view.ShowDialog(this) == DialogResult.OK;
        }

        public bool EditaLancamentoEmContaAPagar(List<NotaFiscalDeCompraDTO> notas, LancamentoDeContasAPagarDTO lancamento)
        {
            using (var view = new LancamentoDeContasAPagarView(notas, lancamento))
                return view.ShowDialog(this) == DialogResult.OK;
        }

        public bool ApresentaContasAPagarParaVinculacao(List<NotaFiscalDeCompraDTO> notas)
        {
            using (var view = new FVinculaNFsComContaAPagar(notas))
                return view.ShowDialog(this) == DialogResult.OK;
        }

        public bool ApresentaContasAPagarVinculadas(NotaFiscalDeCompraDTO nota)
        {
            // The dialog only closes with Cancel; the invoice is reloaded whatever was done there.
            using (var view = new FIntegraNotaFiscalDeCompra(nota))
                view.ShowDialog(this);
            return true;
        }

        /// <summary>
        /// modoConsulta is not passed on: the supplier form always opens for editing. Only a
        /// confirmed (saved) supplier is added to the cache.
        /// </summary>
        public bool EditaFornecedor(ClienteFornecedorDTO fornecedor, bool modoConsulta = false)
        {
            // Only the DTO instance that the dialog edited is added to the cache, and only after
            // an OK.
            using (Form view = new ClienteFornecedorView(fornecedor, false))
            {
                view.ShowDialog(this);
                if (view.DialogResult != DialogResult.OK) return false;
            }
            Cache.ClienteFornecedorCache.Adiciona(fornecedor);
            return true;
        }

        /// <summary>
        /// The new modifier hides an inherited member with the same name and signature.
        /// </summary>
        public new bool EditaUnidadeDeMedida(UnidadeDeMedidaDTO unidade)
        {
            using (Form view = new UnidadeDeMedidaView(unidade))
            {
                view.ShowDialog(this);
                return view.DialogResult == DialogResult.OK;
            }
        }

        /// <summary>
        /// Maps the three buttons back to the VM's captions; closing the window by any other means
        /// gives Cancelar.
        /// </summary>
        public string ApresentaMensagemDeUnidadeDeMedidaNaoCadastrada(string mensagem)
        {
            var btnIncluirUnidade = new Button { Text = viewModel.IncluirNoCadastro, AutoSize = true, DialogResult = DialogResult.OK };
            var btnUsarUnidadeJaCadastrada = new Button { Text = viewModel.UtilizarOutraJaCadastrada, AutoSize = true, DialogResult = DialogResult.No };
            var btnCancelar = new Button { Text = viewModel.Cancelar, AutoSize = true, DialogResult = DialogResult.Cancel };
            using (Form view = new FMensagem(mensagem, new List<Button> { btnIncluirUnidade, btnUsarUnidadeJaCadastrada, btnCancelar }, btnIncluirUnidade))
            {
                view.ShowDialog(this);
                return view.DialogResult == DialogResult.OK ? viewModel.IncluirNoCadastro :
                       view.DialogResult == DialogResult.No ? viewModel.UtilizarOutraJaCadastrada :
                       viewModel.Cancelar;
            }
        }

        public bool EditaFichaDeAplicacaoDeInsumos(FichaDeAplicacaoDeInsumosDTO ficha, List<string> autores)
        {
            using (var view = new FichaDeAplicacaoDeInsumosView(ficha, autores))
                return view.ShowDialog(this) == DialogResult.OK;
        }

        public bool IncluiAnotacao(AnotacaoDTO anotacao)
        {
            using (var view = new AnotacaoView(anotacao))
                return view.ShowDialog(this) == DialogResult.OK;
        }

        /// <summary>
        /// Viewing notes changes nothing, so the call always reports true.
        /// </summary>
        public bool ConsultaAnotacoes(List<AnotacaoDTO> anotacoes)
        {
            using (var view = new AnotacoesView(anotacoes))
                view.ShowDialog(this);
            return true;
        }

        public string AnexaArquivo(string caminho, string nomeDoArquivo)
        {
            // Declared by the interface but called nowhere: the VM attaches through ImportadorDeDocumentosCompartilhados.
            throw new NotImplementedException("AnexaArquivo");
        }

        /// <summary>
        /// Any result other than OK, including closing the window, returns null.
        /// </summary>
        public EmpresaDTO SelecionaDestinatario(List<EmpresaDTO> empresas, DestinatarioDeNotaFiscalDTO destinatario)
        {
            using (var view = new SelecaoDeDestinatarioDeNotaFiscalView(empresas, destinatario))
            {
                view.ShowDialog(this);
                return view.DialogResult != DialogResult.OK ? null : view.DestinatarioSelecionado;
            }
        }

        public MovimentosDeRebanhoDTO.Movimento SelecionaMovimentoDeRebanho(List<MovimentosDeRebanhoDTO.Movimento> movimentos)
        {
            // A cancelled selection returns null, and so does a form closed without OK.
            using (var view = new SelecaoDeMovimentoDeRebanhoView(movimentos))
                return view.ShowDialog(this) == DialogResult.OK ? view.MovimentoSelecionado : null;
        }

        public bool EditaMovimentoDeRebanho(MovimentoDeRebanhoDTO movimento, bool isModoConsulta = false)
        {
            using (var view = new MovimentoDeRebanhoView(movimento, isModoConsulta))
                return view.ShowDialog(this) == DialogResult.OK;
        }

        /// <summary>
        /// The browser opens at defaultPath. Null tells the caller that the user cancelled.
        /// </summary>
        public string SelecionaPasta(string defaultPath)
        {
            using (var dialogo = new FolderBrowserDialog { SelectedPath = defaultPath, ShowNewFolderButton = true })
                return dialogo.ShowDialog(this) == DialogResult.OK ? dialogo.SelectedPath : null;
        }

        #endregion

        /// <summary>
        /// Runs from Load, when the controls and the view model both exist.
        /// </summary>
        private void inicializa()
        {
            // The search text and the two check boxes update the view model on every change.
            tbLocalizar.DataBindings.Add("Text", viewModel, nameof(viewModel.TextoParaBusca), false, DataSourceUpdateMode.OnPropertyChanged);
            cbLancadas.DataBindings.Add("Checked", viewModel, nameof(viewModel.LancadasEmContasAPagar), false, DataSourceUpdateMode.OnPropertyChanged);
            cbNaoLancadas.DataBindings.Add("Checked", viewModel, nameof(viewModel.NaoLancadasEmContasAPagar), false, DataSourceUpdateMode.OnPropertyChanged);
            // The date boxes update the view model only when they validate, which is why applying
            // the filter validates first.
            tbDataDeEntradaInicial.DataBindings.Add("Text", viewModel, nameof(viewModel.DataDeEntradaInicial), false, DataSourceUpdateMode.OnValidation);
            tbDataDeEntradaFinal.DataBindings.Add("Text", viewModel, nameof(viewModel.DataDeEntradaFinal), false, DataSourceUpdateMode.OnValidation);
            mostraBotoesDoFiltro();

            // The view model decides which optional columns show and what their captions are.
            grid.Columns["Tag1"].Visible = viewModel.IsTag1Visivel;
            grid.Columns["Tag1"].HeaderText = viewModel.RotuloDaTag1;
            grid.Columns["NumerosDosPedidos"].HeaderText = viewModel.RotuloDoPedido;
            grid.Columns["CodigoDocumentoFiscalIcms"].Visible = viewModel.IsDocumentosFiscaisIcmsVisiveis;
            grid.Columns["ModalidadeFrete"].Visible = viewModel.IsModalidadeFreteVisivel;
            // User column preferences are applied after the view model's settings, so they act on
            // columns that are already configured.
            PreferenciasDeColunasCache.AplicaPreferencias(GetType().Name, grid.Columns);
            // Each filter menu item keeps the column's property name in Tag, as the VM's filter asks.
            foreach (DataGridViewColumn coluna in grid.Columns)
                btFiltrar.DropDownItems.Add(coluna.HeaderText.Replace('\n', ' ')).Tag = coluna.DataPropertyName;
            // The grid is bound last, after columns and filter menu are ready. AutoGenerateColumns
            // is off, so only the declared columns appear.
            grid.DataSource = viewModel.Notas;

            // Called last, after the bindings and the grid are set up.
            AtribuiPermissoes();
        }

        /// <summary>
        /// Only the visibility of four menu entries depends on the view model flags; every other
        /// action stays visible.
        /// </summary>
        public override void AtribuiPermissoes()
        {
            mnMovimentosDeRebanho.Visible = viewModel.IsEdicaoDeMovimentoDeRebanhoVisivel;
            mnAnexarDocumentos.Visible = viewModel.IsAnexacaoDeDocumentosHabilitada;
            mnConsultarAnexos.Visible = viewModel.IsConsultaDeAnexosHabilitada;
            mnGerarFichaDeAplicacaoDeInsumos.Visible = viewModel.IsCriacaoDeFichaDeAplicacaoDeInsumosVisivel;
        }

        private void mostraBotoesDoFiltro()
        {
            // Apply and cancel are always shown or hidden together.
            btAplicarFiltro.Visible = btCancelarFiltro.Visible = viewModel.IsBotoesDoFiltroVisiveis;
        }

        /// <summary>
        /// Gives -1 when the grid has no current row, for example when it is empty, and the view
        /// model receives that -1.
        /// </summary>
        private int indiceAtual => grid.CurrentRow?.Index ?? -1;

        private int[] indicesSelecionados => DataGridFacilities.SelectedIndexes(grid);

        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the filter-button visibility is reacted to here. Other property changes reach
            // the controls through the data bindings.
            if (e.PropertyName == nameof(viewModel.IsBotoesDoFiltroVisiveis))
                mostraBotoesDoFiltro();
        }

        #region Eventos

        private void view_Load(object sender, EventArgs e)
        {
            inicializa();
        }

        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see keys before the focused control. Keys typed in a text
            // box are left alone, so Enter or Delete in the search or date boxes never edits or
            // deletes an invoice.
            if (ActiveControl is TextBox) return;
            switch (e.KeyCode)
            {
                case Keys.F5: btAtualizar_Click(btAtualizar, null); break;
                case Keys.Insert: btIncluir_Click(btIncluir, null); break;
                // Enter alone is marked handled, so the key is not passed on to the focused
                // control's own key handling.
                case Keys.Enter: btAlterar_Click(btAlterar, null); e.Handled = true; break;
                case Keys.Delete: btExcluir_Click(btExcluir, null); break;
            }
        }

        private void btIncluir_Click(object sender, EventArgs e) => viewModel.IncluiNota();

        private void btAlterar_Click(object sender, EventArgs e) => viewModel.AlteraNota(indiceAtual);

        private void btConsultar_Click(object sender, EventArgs e) => viewModel.ConsultaNota(indiceAtual);

        private void btExcluir_Click(object sender, EventArgs e) => viewModel.ExcluiNota(indiceAtual);

        private void btImportarXml_Click(object sender, EventArgs e)
        {
            // Nothing is imported when the file dialog is cancelled.
            if (openFileDialog.ShowDialog(this) != DialogResult.OK) return;
            viewModel.ImportaNota(openFileDialog.FileName);
        }

        // The NF-e distribution screen (DistribuicaoDeNFesView) opens from here with this screen's VM.
        private void AbreDistribuicaoDeNFes(object sender, EventArgs e)
        {
            // Opened without a dialog, as a sibling MDI child that shares this screen's view
            // model, so this screen stays usable while it is open.
            new DistribuicaoDeNFesView(viewModel) { MdiParent = MdiParent }.Show();
        }

        private void btAtualizar_Click(object sender, EventArgs e) => viewModel.AtualizaView();

        private void btProcurarNaBase_Click(object sender, EventArgs e) => viewModel.ProcuraNaBase();

        private void btAplicarFiltro_Click(object sender, EventArgs e)
        {
            // The typed dates reach the VM on validation: validate before applying.
            ValidateChildren();
            viewModel.AplicaFiltro();
        }

        private void btCancelarFiltro_Click(object sender, EventArgs e) => viewModel.CancelaFiltro();

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 on the header row, which opens nothing.
            if (e.RowIndex >= 0) viewModel.AlteraNota(e.RowIndex);
        }

        private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Columns use programmatic sort mode, so the grid never sorts itself. The view model
            // sorts its list by the clicked column's bound property.
            viewModel.OrdenaNotas(grid.Columns[e.ColumnIndex].DataPropertyName);
        }

        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // The last row is the total row and is drawn in bold. With 10 rows, only RowIndex 9 is
            // bold, and header cells (RowIndex -1) are skipped.
            if (e.RowIndex >= 0 && e.RowIndex == grid.Rows.Count - 1)
                e.CellStyle.Font = Fontes.Bold;
        }

        private void btFiltrar_DropDownOpening(object sender, EventArgs e)
        {
            // Check marks are recomputed each time the menu opens, because the filter state lives
            // in the view model. Items without a menu type, such as separators, are skipped.
            foreach (ToolStripItem item in btFiltrar.DropDownItems)
                if (item is ToolStripMenuItem menu)
                    menu.Checked = viewModel.FiltroAtivado(item.Tag as string);
        }

        private void btFiltrar_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The drop-down closes before the view model runs the filter.
            btFiltrar.HideDropDown();
            viewModel.FiltraNotas(e.ClickedItem.Tag as string);
        }

        /// <summary>
        /// Actions that accept several invoices pass every selected index; single-invoice actions
        /// pass only the current row.
        /// </summary>
        private void mnLancarEmContasAPagar_Click(object sender, EventArgs e) => viewModel.LancaNotasEmContasAPagar(indicesSelecionados);

        private void mnVincularAContaAPagar_Click(object sender, EventArgs e) => viewModel.VinculaNotasAContaAPagar(indicesSelecionados);

        private void mnContasAPagarVinculadas_Click(object sender, EventArgs e) => viewModel.ConsultaContasAPagarVinculadas(indiceAtual);

        private void mnDispensarLancamento_Click(object sender, EventArgs e) => viewModel.DispensaLancamentoEmContaAPagar(indicesSelecionados);

        private void mnExportarParaExcel_Click(object sender, EventArgs e)
        {
            try
            {
                // Export failures are reported in a message and do not end the application.
                ExcelUtility.XlsViewer.View(grid, Context.NomeDoAplicativo, Text);
            }
            catch (Exception ex)
            {
                showMessage(ex);
            }
        }

        private void mnExportarParaPdf_Click(object sender, EventArgs e)
        {
            try
            {
                exportToPdf(grid, Text, null, Context.NomeDoAplicativo, true);
            }
            catch (Exception ex)
            {
                showMessage(ex);
            }
        }

        private void mnVisualizarDanfe_Click(object sender, EventArgs e) => viewModel.VisualizaDanfe(indicesSelecionados);

        private void mnExportarXmls_Click(object sender, EventArgs e) => viewModel.ExportaXmls(indicesSelecionados);

        private void mnLancamentoContabilDaNota_Click(object sender, EventArgs e) => viewModel.ConsultaLancamentoContabilDaNota(indicesSelecionados);

        private void mnLancamentoContabilDoFrete_Click(object sender, EventArgs e) => viewModel.ConsultaLancamentoContabilDoFrete(indicesSelecionados);

        private void mnLancamentoContabilDaDevolucao_Click(object sender, EventArgs e) => viewModel.ConsultaLancamentoContabilDaDevolucaoParaEstoque(indicesSelecionados);

        private void mnConsultarLog_Click(object sender, EventArgs e) => viewModel.ConsultaLogDaNota(indiceAtual);

        private void mnIncluirAnotacao_Click(object sender, EventArgs e) => viewModel.IncluiAnotacao(indicesSelecionados);

        private void mnConsultarAnotacoes_Click(object sender, EventArgs e) => viewModel.ConsultaAnotacoes(indicesSelecionados);

        private void mnAnexarDocumentos_Click(object sender, EventArgs e) => viewModel.AnexaDocumentos(indicesSelecionados);

        private void mnConsultarAnexos_Click(object sender, EventArgs e) => viewModel.ConsultaAnexos(indicesSelecionados);

        private void mnGerarFichaDeAplicacaoDeInsumos_Click(object sender, EventArgs e) => viewModel.GeraFichaDeAplicacaoDeInsumos(indiceAtual);

        private void mnIncluirMovimentoDeRebanho_Click(object sender, EventArgs e) => viewModel.IncluiMovimentoDeRebanho(indicesSelecionados);

        private void mnAlterarMovimentoDeRebanho_Click(object sender, EventArgs e) => viewModel.AlteraMovimentoDeRebanho(indicesSelecionados);

        private void mnVincularMovimentoDeRebanho_Click(object sender, EventArgs e) => viewModel.VinculaMovimentoDeRebanho(indicesSelecionados);

        private void mnDesvincularMovimentoDeRebanho_Click(object sender, EventArgs e) => viewModel.DesvinculaMovimentoDeRebanho(indicesSelecionados);

        private void mnSelecionarColunas_Click(object sender, EventArgs e)
        {
            // The grid is only redrawn when the column selection was confirmed with OK.
            using (var frm = new FSelecionaColunas(GetType().Name, grid.Columns))
                if (frm.ShowDialog(this) == DialogResult.OK)
                    grid.Refresh();
        }

        private void mnDataDeEntradaPadrao_DropDownOpening(object sender, EventArgs e)
        {
            // The view model keeps the default as the menu caption itself, so the checked item is
            // the one whose text matches it.
            foreach (ToolStripMenuItem item in mnDataDeEntradaPadrao.DropDownItems)
                item.Checked = item.Text == viewModel.PadraoDoUsuarioParaDataDeEntrada;
        }

        private void mnDataDeEntradaPadrao_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Stores the clicked caption as is; the three possible values are the texts of the
            // menu items.
            viewModel.PadraoDoUsuarioParaDataDeEntrada = e.ClickedItem.Text;
        }

        private void mnTipoDeDocumentoDoXml_Click(object sender, EventArgs e)
        {
            try
            {
                // The current view model id is passed so the selection can start from it. A null
                // result, from a cancelled selection, leaves the setting unchanged.
                var tipos = new ExtendedSelectableListFactory().Create(CacheLocal.TiposDeDocumentos);
                var tipo = SelecionaItem("Arquivamento do xml - Selecione o tipo de documento", viewModel.IdTipoDeDocumentoNotaXML, tipos);
                if (tipo != null) viewModel.IdTipoDeDocumentoNotaXML = tipo.Id;
            }
            catch (Exception ex)
            {
                showMessage(ex);
            }
        }

        private void mnPastaDoXml_Click(object sender, EventArgs e)
        {
            try
            {
                // Folders are fetched from the administration service for the current session. Any
                // failure, including a service error, is shown in a message.
                var pastas = new ExtendedSelectableListFactory().Create(Administracao.ListaPastas(Login.SessionId));
                var pasta = SelecionaItem("Arquivamento do xml - Selecione a pasta", viewModel.IdPastaDeDestinoNotaXML, pastas);
                if (pasta != null) viewModel.IdPastaDeDestinoNotaXML = pasta.Id;
            }
            catch (Exception ex)
            {
                showMessage(ex);
            }
        }

        #endregion

        /// <summary>
        /// Builds a toolbar button with a tooltip, a click handler and a small right margin.
        /// </summary>
        private static ToolStripButton botao(string texto, string dica, EventHandler clique)
        {
            var botao = new ToolStripButton(texto) { ToolTipText = dica, Margin = new Padding(0, 1, 4, 0) };
            botao.Click += clique;
            return botao;
        }

        private static ToolStripMenuItem item(string texto, EventHandler clique)
        {
            return new ToolStripMenuItem(texto, null, clique);
        }

        /// <summary>
        /// Wraps the shared column factory and switches sorting to programmatic. The grid then
        /// leaves ordering to the header click that calls OrdenaNotas.
        /// </summary>
        private static DataGridViewTextBoxColumn coluna(string propriedade, string titulo, string formato, DataGridViewContentAlignment alinhamento, int largura)
        {
            var coluna = DataGridFacilities.Coluna(propriedade, titulo, formato, alinhamento, largura);
            coluna.SortMode = DataGridViewColumnSortMode.Programmatic;
            return coluna;
        }

        /// <summary>
        /// The grid is added first, then the filter panel, then the toolbar. WinForms docks the
        /// last-added control first, so the toolbar sits on top, the filter panel below it, and the
        /// grid fills the rest. Grid initialization and form layout are suspended while the columns
        /// are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            var esquerda = DataGridViewContentAlignment.MiddleLeft;
            var centro = DataGridViewContentAlignment.MiddleCenter;
            var direita = DataGridViewContentAlignment.MiddleRight;
            toolBar = new ToolStrip();
            btIncluir = botao("Incluir", "Incluir (Ins)", btIncluir_Click);
            btAlterar = botao("Alterar", "Alterar (Enter)", btAlterar_Click);
            btConsultar = botao("Consultar", "Consultar", btConsultar_Click);
            btExcluir = botao("Excluir", "Excluir (Del)", btExcluir_Click);
            btImportarXml = botao("Importar XML", "Importar XML de NF-e", btImportarXml_Click);
            btDistribuicaoDeNFes = botao("Distribuição de NF-e", "Distribuição de NF-e", AbreDistribuicaoDeNFes);
            btFiltrar = new ToolStripDropDownButton("Filtrar") { ToolTipText = "Filtrar" };
            btFiltrar.DropDownOpening += btFiltrar_DropDownOpening;
            btFiltrar.DropDownItemClicked += btFiltrar_DropDownItemClicked;
            btAtualizar = botao("Atualizar", "Atualizar (F5)", btAtualizar_Click);
            btProcurarNaBase = botao("Procurar na base", "Procurar na base", btProcurarNaBase_Click);
            btContasAPagar = new ToolStripDropDownButton("Contas a pagar");
            btContasAPagar.DropDownItems.AddRange(new ToolStripItem[] {
                item("Lançar em contas a pagar...", mnLancarEmContasAPagar_Click),
                item("Vincular a contas a pagar...", mnVincularAContaAPagar_Click),
                item("Contas a pagar vinculadas...", mnContasAPagarVinculadas_Click),
                item("Dispensar lançamento em contas a pagar", mnDispensarLancamento_Click)});
            btExportar = new ToolStripDropDownButton("Exportar");
            btExportar.DropDownItems.AddRange(new ToolStripItem[] {
                item("Exportar para Excel", mnExportarParaExcel_Click),
                item("Exportar para PDF", mnExportarParaPdf_Click),
                new ToolStripSeparator(),
                item("Visualizar DANFE", mnVisualizarDanfe_Click),
                item("Exportar XMLs...", mnExportarXmls_Click)});
            mnMovimentosDeRebanho = new ToolStripMenuItem("Movimentos de rebanho");
            mnMovimentosDeRebanho.DropDownItems.AddRange(new ToolStripItem[] {
                item("Incluir movimento...", mnIncluirMovimentoDeRebanho_Click),
                item("Alterar movimento vinculado...", mnAlterarMovimentoDeRebanho_Click),
                item("Vincular movimento...", mnVincularMovimentoDeRebanho_Click),
                item("Desvincular movimento...", mnDesvincularMovimentoDeRebanho_Click)});
            mnAnexarDocumentos = item("Anexar documentos...", mnAnexarDocumentos_Click);
            mnConsultarAnexos = item("Consultar anexos...", mnConsultarAnexos_Click);
            mnGerarFichaDeAplicacaoDeInsumos = item("Gerar ficha de aplicação de insumos...", mnGerarFichaDeAplicacaoDeInsumos_Click);
            mnDataDeEntradaPadrao = new ToolStripMenuItem("Data de entrada padrão");
            mnDataDeEntradaPadrao.DropDownItems.AddRange(new ToolStripItem[] {
                new ToolStripMenuItem("Data corrente"), new ToolStripMenuItem("Data de emissão"), new ToolStripMenuItem("Nenhuma")});
            mnDataDeEntradaPadrao.DropDownOpening += mnDataDeEntradaPadrao_DropDownOpening;
            mnDataDeEntradaPadrao.DropDownItemClicked += mnDataDeEntradaPadrao_DropDownItemClicked;
            var mnParametros = new ToolStripMenuItem("Parâmetros");
            mnParametros.DropDownItems.AddRange(new ToolStripItem[] {
                mnDataDeEntradaPadrao,
                item("Tipo de documento do XML arquivado...", mnTipoDeDocumentoDoXml_Click),
                item("Pasta do XML arquivado...", mnPastaDoXml_Click)});
            btMaisAcoes = new ToolStripDropDownButton("Mais ações");
            btMaisAcoes.DropDownItems.AddRange(new ToolStripItem[] {
                item("Lançamento contábil da nota...", mnLancamentoContabilDaNota_Click),
                item("Lançamento contábil do frete...", mnLancamentoContabilDoFrete_Click),
                item("Lançamento contábil da devolução para estoque...", mnLancamentoContabilDaDevolucao_Click),
                new ToolStripSeparator(),
                item("Incluir anotação...", mnIncluirAnotacao_Click),
                item("Consultar anotações...", mnConsultarAnotacoes_Click),
                mnAnexarDocumentos,
                mnConsultarAnexos,
                new ToolStripSeparator(),
                mnMovimentosDeRebanho,
                mnGerarFichaDeAplicacaoDeInsumos,
                new ToolStripSeparator(),
                item("Consultar log...", mnConsultarLog_Click),
                item("Selecionar colunas...", mnSelecionarColunas_Click),
                mnParametros});
            toolBar.Items.AddRange(new ToolStripItem[] {
                btIncluir, btAlterar, btConsultar, btExcluir, new ToolStripSeparator(),
                btImportarXml, btDistribuicaoDeNFes, new ToolStripSeparator(),
                btFiltrar, btAtualizar, btProcurarNaBase, new ToolStripSeparator(),
                btContasAPagar, btExportar, btMaisAcoes});
            toolBar.BackColor = Color.LightSteelBlue;
            toolBar.GripStyle = ToolStripGripStyle.Hidden;
            toolBar.Padding = new Padding(4);
            toolBar.RenderMode = ToolStripRenderMode.System;
            toolBar.Name = "toolBar";

            cbLancadas = new CheckBox { Text = "Lançadas em contas a pagar", AutoSize = true, Location = new Point(8, 8) };
            cbNaoLancadas = new CheckBox { Text = "Não lançadas em contas a pagar", AutoSize = true, Location = new Point(190, 8) };
            var lbData = new Label { Text = "Data de entrada:", AutoSize = true, Location = new Point(400, 11) };
            tbDataDeEntradaInicial = new TextBox { Location = new Point(495, 8), Size = new Size(80, 20), Name = "tbDataDeEntradaInicial" };
            var lbAte = new Label { Text = "a", AutoSize = true, Location = new Point(580, 11) };
            tbDataDeEntradaFinal = new TextBox { Location = new Point(595, 8), Size = new Size(80, 20), Name = "tbDataDeEntradaFinal" };
            btAplicarFiltro = new Button { Text = "Aplicar", Location = new Point(685, 6), Size = new Size(70, 23) };
            btAplicarFiltro.Click += btAplicarFiltro_Click;
            btCancelarFiltro = new Button { Text = "Cancelar", Location = new Point(760, 6), Size = new Size(70, 23) };
            btCancelarFiltro.Click += btCancelarFiltro_Click;
            var lbLocalizar = new Label { Text = "Localizar:", AutoSize = true, Location = new Point(850, 11) };
            tbLocalizar = new TextBox { Location = new Point(910, 8), Size = new Size(180, 20), Name = "tbLocalizar" };
            pnlFiltro = new Panel { Dock = DockStyle.Top, Height = 36, Name = "pnlFiltro" };
            pnlFiltro.Controls.AddRange(new Control[] { cbLancadas, cbNaoLancadas, lbData, tbDataDeEntradaInicial, lbAte, tbDataDeEntradaFinal, btAplicarFiltro, btCancelarFiltro, lbLocalizar, tbLocalizar });

            grid = new DataGridView();
            ((ISupportInitialize)grid).BeginInit();
            SuspendLayout();
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToOrderColumns = true;
            grid.AllowUserToResizeRows = false;
            grid.AutoGenerateColumns = false;
            grid.BackgroundColor = SystemColors.Window;
            grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
            grid.ColumnHeadersDefaultCellStyle.Alignment = centro;
            grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid.Columns.AddRange(new DataGridViewColumn[] {
                coluna("Id", "Id", "#", centro, 50),
                coluna("DataDeEntrada", "Data de entrada", "dd/MM/yyyy", centro, 75),
                coluna("DataDeEmissao", "Data de emissão", "dd/MM/yyyy", centro, 75),
                coluna("NumeroNotaFiscal", "Número", "#", centro, 65),
                coluna("SerieNotaFiscal", "Série", null, centro, 40),
                coluna("NomeDoTipoDeEntrada", "Tipo de entrada", null, esquerda, 110),
                coluna("NomeDaEmpresa", "Destinatário", null, esquerda, 130),
                coluna("NumeroDaInscricaoEstadual", "Inscrição estadual", null, centro, 90),
                coluna("NomeDoFornecedor", "Fornecedor", null, esquerda, 200),
                coluna("NomeFantasiaDoFornecedor", "Nome fantasia", null, esquerda, 130),
                coluna("CnpjCpfDoFornecedor", "CNPJ/CPF", null, centro, 115),
                coluna("InscricaoEstadualDoFornecedor", "IE do fornecedor", null, centro, 90),
                coluna("NumerosDasOrdensDeCompra", "Ordens de compra", null, centro, 80),
                coluna("NumerosDosPedidos", "Pedido", null, centro, 80),
                coluna("NomeDoCliente", "Cliente", null, esquerda, 120),
                coluna("NomeDoLocalDeArmazenagem", "Local de armazenagem", null, esquerda, 130),
                coluna("NomeDaUnidadeDeNegocio", "Unidade de negócio", null, esquerda, 110),
                coluna("ValorBruto", "Valor bruto", "#,##0.00", direita, 90),
                coluna("ValorLiquido", "Valor líquido", "#,##0.00", direita, 90),
                coluna("ValorIntegrado", "Lançado em contas a pagar", "#,##0.00", direita, 90),
                coluna("SaldoAIntegrarComFinanceiro", "Saldo a lançar", "#,##0.00", direita, 90),
                coluna("ValorTotalLiquidoFrete", "Frete", "#,##0.00", direita, 80),
                coluna("DataDeVencimento", "Vencimento", "dd/MM/yyyy", centro, 75),
                coluna("SituacaoDeCompraSemOrdem", "Compra sem ordem", null, centro, 90),
                coluna("Tag1", "Tag1", null, esquerda, 90),
                coluna("CodigoDocumentoFiscalIcms", "Modelo", null, centro, 50),
                coluna("ModalidadeFrete", "Modalidade do frete", "#", centro, 70),
                coluna("ChaveDeAcesso", "Chave de acesso", null, centro, 280)});
            grid.Dock = DockStyle.Fill;
            grid.GridColor = SystemColors.ControlLight;
            grid.Name = "grid";
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.RowTemplate.Height = 18;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.CellDoubleClick += grid_CellDoubleClick;
            grid.ColumnHeaderMouseClick += grid_ColumnHeaderMouseClick;
            grid.CellPainting += grid_CellPainting;

            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1100, 480);
            Controls.Add(grid);
            Controls.Add(pnlFiltro);
            Controls.Add(toolBar);
            Font = new Font("Tahoma", 8.25F);
            KeyPreview = true;
            Name = "NotasFiscaisDeComprasView";
            Text = "Notas fiscais de fornecedores";
            Load += view_Load;
            KeyDown += view_KeyDown;
            ((ISupportInitialize)grid).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
