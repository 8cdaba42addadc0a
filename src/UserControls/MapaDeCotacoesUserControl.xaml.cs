/*
 * Shows quotation maps as tabs, each holding a DataGrid of quotations with up to six supplier
 * columns, and serves as the IMapaDeCotacoesView that MapaDeCotacoesViewModel calls back into. The
 * view model uses it to open modal selection and edit dialogs and to switch tabs, while button,
 * key and grid events here pass work on to the view model or to the selected tab's MapaVM. Most
 * handlers reach that MapaVM through SelectedTabItem's DataContext, so they act on whichever tab
 * is selected. Whenever tab containers are generated, the selection changes or a map is opened, it
 * refreshes the attached-documents panel and then the grid's column visibility.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DataTransfer.DTO;
using static DataTransfer.DTO.RequisicoesDeComprasProxyDTO;
using GRBase;
using GRBase.selecao.Views;
using ValnoVia.Interfaces;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using GRFinanceiro.UserControls;
using Infra.TypeExtension;
using Presentation.Infra.Wpf;

namespace ValnoVia.UserControls
{
    public partial class MapaDeCotacoesUserControl : UserControl,
        IMapaDeCotacoesView
    {
        #region Fields

        /// <summary>
        /// Used only to show the error dialog for exceptions caught in AtivaMapa and
        /// AtualizaDocumentosAnexados.
        /// </summary>
        private readonly ViewServices viewServices = new ViewServices();
        /// <summary>
        /// Built with this control as its view, so view and view model hold references to each
        /// other for the control's lifetime.
        /// </summary>
        private readonly MapaDeCotacoesViewModel viewModel;

        #endregion Fields

        #region Constructors

        public MapaDeCotacoesUserControl()
        {
            // Must run first: it creates tabControlMapas, which the subscription below uses.
            InitializeComponent();

            viewModel = new MapaDeCotacoesViewModel(this);
            DataContext = viewModel;
            // Sizes the control against the desktop work area; a 1920 x 1040 work area gives 1824
            // x 936.
            Width = SystemParameters.WorkArea.Width * 0.95;
            Height = SystemParameters.WorkArea.Height * 0.9;

            // Tab containers are generated asynchronously, so SelectedTabItem can be null right
            // after the items change; this event lets the refresh run once the containers exist.
            tabControlMapas.ItemContainerGenerator.StatusChanged +=
                ItemContainerGenerator_StatusChanged;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Returns null when nothing is selected (index -1), and also while the container for the
        /// selected index has not been generated yet, because ContainerFromIndex then yields
        /// nothing and the as cast gives null.
        /// </summary>
        public TabItem SelectedTabItem
        {
            get
            {
                if (tabControlMapas.SelectedIndex < 0)
                    return null;

                return tabControlMapas.ItemContainerGenerator.ContainerFromIndex(tabControlMapas.SelectedIndex) as
                    TabItem;
            }
        }

        /// <summary>
        /// Finds the ContentPresenter whose Content is the same object as the selected tab's
        /// DataContext, then returns the first DataGrid inside it. The test uses != on object, so
        /// it matches by reference, not by equality.
        /// </summary>
        public DataGrid CurrentDataGrid
        {
            get
            {
                var tabItem = SelectedTabItem;
                if (tabItem is null)
                    return null;

                var contentPresenters = tabControlMapas.FindVisualChildren<ContentPresenter>();
                var contentPresenter = default(ContentPresenter);
                foreach (var presenter in contentPresenters)
                {
                    if (presenter.Content != tabItem.DataContext)
                        continue;
                    contentPresenter = presenter;
                    break;
                }

                // Null if no presenter matched, for example while the selected tab's content is
                // not yet in the visual tree.
                return contentPresenter?.FindChild<DataGrid>();
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns the chosen map id, or null when the dialog closes with DialogResult false or
        /// null.
        /// </summary>
        public int? SelecionaMapa()
        {
            var view = new SelecaoDeMapaDeCotacoesView();
            view.ShowDialog();

            if (view.DialogResult != true)
                return null;

            return view.IdMapaSelecionado;
        }

        /// <summary>
        /// Column layout the grid template must keep: column 0 is visible and column 3 editable
        /// only when maps may be created without a requisition, and columns 4 to 9 belong to
        /// suppliers 1 to 6. The grid needs at least ten columns. gridCotacoes_OnLoaded applies the
        /// same rules, so both must change together.
        /// </summary>
        public void AtribuiVisibilidadeDasColunas()
        {
            var dataGrid = CurrentDataGrid;
            if (dataGrid is null)
                return;
            // A direct cast, so it throws if the grid's DataContext is not a MapaVM.
            var mapaVm = (MapaDeCotacoesViewModel.MapaVM)dataGrid.DataContext;

            dataGrid.Columns[0].Visibility = viewModel.IsInclusaoDeMapaSemRequisicaoPermitida
                ? Visibility.Visible
                : Visibility.Collapsed;
            dataGrid.Columns[3].IsReadOnly = !viewModel.IsInclusaoDeMapaSemRequisicaoPermitida;
            dataGrid.Columns[4].Visibility = mapaVm.IsFornecedor1Visivel ? Visibility.Visible : Visibility.Collapsed;
            dataGrid.Columns[5].Visibility = mapaVm.IsFornecedor2Visivel ? Visibility.Visible : Visibility.Collapsed;
            dataGrid.Columns[6].Visibility = mapaVm.IsFornecedor3Visivel ? Visibility.Visible : Visibility.Collapsed;
            dataGrid.Columns[7].Visibility = mapaVm.IsFornecedor4Visivel ? Visibility.Visible : Visibility.Collapsed;
            dataGrid.Columns[8].Visibility = mapaVm.IsFornecedor5Visivel ? Visibility.Visible : Visibility.Collapsed;
            dataGrid.Columns[9].Visibility = mapaVm.IsFornecedor6Visivel ? Visibility.Visible : Visibility.Collapsed;
            // Forces an immediate measure and arrange so the new column visibility shows at once.
            UpdateLayout();
        }

        /// <summary>
        /// Returns the items picked in the dialog, or null if it was not confirmed.
        /// </summary>
        public List<ItemDeEstoqueDTO> SelecionaItensDeEstoque(List<ItemDeEstoqueDTO> itens)
        {
            var view = new SelecaoDeItensDeEstoqueView(itens);
            view.ShowDialog();

            if (view.DialogResult != true)
                return null;

            return view.ItensSelecionados;
        }

        /// <summary>
        /// This dialog reports a Windows Forms DialogResult, so success means OK rather than true;
        /// any other result returns null.
        /// </summary>
        public List<int> SelecionaFornecedores(List<ClienteFornecedorDTO> fornecedores, List<int> idsSelecionados)
        {
            var view = new SelecaoDeClientesFornecedoresView(fornecedores, idsSelecionados);
            view.ShowDialog();

            if (view.DialogResult != System.Windows.Forms.DialogResult.OK)
                return null;

            return view.IdsSelecionados;
        }

        /// <summary>
        /// Selects the tab at the given index and refreshes the documents panel. Any exception is
        /// shown to the user here and is not passed back to the calling view model.
        /// </summary>
        public void AtivaMapa(int indice)
        {
            try
            {
                tabControlMapas.SelectedIndex = indice;
                AtualizaDocumentosAnexados();
            }
            catch (Exception ex)
            {
                viewServices.ShowError(ex);
            }
        }

        /// <summary>
        /// Returns null unless the dialog was confirmed.
        /// </summary>
        public RequisicaoDTO SelecionaRequisicaoDeCompra(RequisicoesDeComprasProxyDTO requisicoes)
        {
            var view = new SelecaoDeRequisicaoDeCompraView(requisicoes);
            view.ShowDialog();
            return view.DialogResult == true ? view.RequisicaoSelecionada : null;
        }

        /// <summary>
        /// Returns true only when the Windows Forms dialog closed with OK.
        /// </summary>
        public bool EditaOrdemDeCompra(OrdemDeCompraDTO ordem, bool isModoConsulta)
        {
            var view = new OrdemDeCompraView(ordem, isModoConsulta);
            view.ShowDialog();

            return view.DialogResult == System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// A null DialogResult, for example from a window closed without a result, counts as false.
        /// </summary>
        public bool EditaDetalhamentoDeCotacao(DetalhamentoDeCotacaoDTO detalhamento, bool isModoConsulta)
        {
            var view = new DetalhamentoDeCotacaoView(detalhamento, isModoConsulta);
            view.ShowDialog();
            return view.DialogResult ?? false;
        }

        /// <summary>
        /// Copies the selected map's attached documents and id, plus a fixed origin label, into the
        /// ConsultaDeDocumentosAnexadosUserControl inside the selected tab. It does nothing when no
        /// MapaVM is selected or when that control or its ViewModel is not available yet.
        /// </summary>
        private void AtualizaDocumentosAnexados()
        {
            try
            {
                var mapaVm = SelectedTabItem?.DataContext as MapaDeCotacoesViewModel.MapaVM;
                if (mapaVm is null)
                    return;

                var consultaUserControl = encontraTabAtual<ConsultaDeDocumentosAnexadosUserControl>();
                if (consultaUserControl?.ViewModel is null)
                    return;

                consultaUserControl.ViewModel.DocumentosAnexados = mapaVm.Mapa.DocumentosAnexados;
                consultaUserControl.ViewModel.IdOrigem = mapaVm.Mapa.Id;
                consultaUserControl.ViewModel.Origem = "Mapa de Cotação";
            }
            catch (Exception ex)
            {
                viewServices.ShowError(ex);
            }
        }

        /// <summary>
        /// Only the ContainersGenerated status is acted on; in the other statuses the tab
        /// containers are not ready and both refresh calls would find nothing.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (tabControlMapas.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                AtualizaDocumentosAnexados();
                AtribuiVisibilidadeDasColunas();
            }
        }

        /// <summary>
        /// Same presenter lookup as CurrentDataGrid, generalised: returns the first element of type
        /// T under the selected tab's content, or null if no presenter matches.
        /// </summary>
        private T encontraTabAtual<T>()
            where T : FrameworkElement
        {
            var tabItem = SelectedTabItem;
            if (tabItem is null)
                return null;

            var contentPresenters = tabControlMapas.FindVisualChildren<ContentPresenter>();
            var contentPresenter = default(ContentPresenter);
            foreach (var presenter in contentPresenters)
            {
                if (presenter.Content != tabItem.DataContext)
                    continue;
                contentPresenter = presenter;
                break;
            }

            if (contentPresenter != null)
            {
                return contentPresenter.FindChild<T>();
            }

            return null;
        }

        /// <summary>
        /// Return saves the current grid's map, Insert always creates a new map, and Delete removes
        /// the current map. Because of the when guard, Return with no grid map matches no case and
        /// does nothing.
        /// </summary>
        private void view_OnKeyDown(object sender, KeyEventArgs e)
        {
            var mapaVM = CurrentDataGrid?.DataContext as MapaDeCotacoesViewModel.MapaVM;
            switch (e.Key)
            {
                case Key.Return when mapaVM != null:
                    mapaVM.Salva();
                    break;

                case Key.Insert:
                    viewModel.CriaNovoMapa();
                    break;

                case Key.Delete:
                {
                    if (mapaVM != null)
                        viewModel.ExcluiMapa(mapaVM);
                    break;
                }
            }
        }

        /// <summary>
        /// Stores the chosen date in the selected map as a dd/MM/yyyy string, with a two-digit day
        /// and month and a four-digit year. Then it clears the picker's text. If clearing raises
        /// this event again with no date, the early return ends that call.
        /// </summary>
        private void dpDataDeCriacao_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            var datePicker = (DatePicker)sender;
            if (datePicker?.SelectedDate is null)
                return;

            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).DataDeCriacao =
                datePicker.SelectedDate.Value.ToString("dd/MM/yyyy");
            datePicker.Text = "";
        }

        private void textBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            // SelectAll is queued on the dispatcher so it runs after the current focus event has
            // finished, not inside it.
            textBox.Dispatcher.BeginInvoke(new Action(textBox.SelectAll));
        }

        /// <summary>
        /// The button's DataContext is the MapaVM of the tab that holds it, so the click acts on
        /// that map even when it is not the selected tab.
        /// </summary>
        private void btVincularRequisicao_OnClick(object sender, RoutedEventArgs e)
        {
            ((MapaDeCotacoesViewModel.MapaVM)((FrameworkElement)sender).DataContext).VinculaRequisicao();
        }

        private void btDesvincularRequisicao_OnClick(object sender, RoutedEventArgs e)
        {
            ((MapaDeCotacoesViewModel.MapaVM)((FrameworkElement)sender).DataContext).DesvinculaRequisicao();
        }

        /// <summary>
        /// When no tab is selected, mapaVM is null and is still passed to the view model.
        /// </summary>
        private void btAdicionarProdutos_OnClick(object sender, RoutedEventArgs e)
        {
            var mapaVM = SelectedTabItem?.DataContext as MapaDeCotacoesViewModel.MapaVM;
            viewModel.AdicionaItensDeEstoque(mapaVM);
        }

        private void btAdicionarFornecedores_OnClick(object sender, RoutedEventArgs e)
        {
            var mapaVM = SelectedTabItem?.DataContext as MapaDeCotacoesViewModel.MapaVM;
            viewModel.AdicionaFornecedores(mapaVM);
        }

        /// <summary>
        /// When a default button fires without holding focus, as from the Enter key, it takes focus
        /// first. A control bound to update on lost focus then pushes its value before Salva reads
        /// it. The documents panel is refreshed only when Salva reports success.
        /// </summary>
        private void btSalvar_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button.IsDefault && !button.IsFocused)
                button.Focus();
            if ((CurrentDataGrid.DataContext as MapaDeCotacoesViewModel.MapaVM).Salva())
            {
                AtualizaDocumentosAnexados();
            }
        }

        private void btDesfazer_OnClick(object sender, RoutedEventArgs e)
        {
            ((MapaDeCotacoesViewModel.MapaVM)CurrentDataGrid.DataContext).DesfazAlteracoes();
        }

        /// <summary>
        /// Marks the routed GotFocus event handled so it goes no further, then selects the cell's
        /// content.
        /// </summary>
        private void cell_OnGotFocus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var cell = (DataGridCell)sender;
            if (cell is null)
                return;

            cell.SelectContent();
        }

        /// <summary>
        /// The button sits in a quotation row, so its DataContext is that row's CotacaoVM.
        /// </summary>
        private void btExcluirCotacao_OnClick(object sender, RoutedEventArgs e)
        {
            ((MapaDeCotacoesViewModel.CotacaoVM)((FrameworkElement)sender).DataContext).Exclui();
        }

        /// <summary>
        /// Highlights the lowest prices in the selected map; a direct cast, so there must be a
        /// selected MapaVM tab.
        /// </summary>
        private void btDestacarMenoresPrecos_OnClick(object sender, RoutedEventArgs e)
        {
            var mapaVM = (MapaDeCotacoesViewModel.MapaVM)SelectedTabItem.DataContext;
            viewModel.DestacaMenoresPrecos(mapaVM);
        }

        private void btRemoverDestaques_OnClick(object sender, RoutedEventArgs e)
        {
            var mapaVM = (MapaDeCotacoesViewModel.MapaVM)SelectedTabItem.DataContext;
            viewModel.RemoveDestaques(mapaVM);
        }

        private void btNovo_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.CriaNovoMapa();
        }

        private void btExcluir_OnClick(object sender, RoutedEventArgs e)
        {
            var mapaVM = SelectedTabItem?.DataContext as MapaDeCotacoesViewModel.MapaVM;
            viewModel.ExcluiMapa(mapaVM);
        }

        /// <summary>
        /// Opens the popup that offers the Excel and PDF export items below.
        /// </summary>
        private void btExportar_OnClick(object sender, RoutedEventArgs e)
        {
            popupExportar.IsOpen = true;
        }

        /// <summary>
        /// Reads the selected container the same way as SelectedTabItem, but with a direct TabItem
        /// cast.
        /// </summary>
        private void miExportarParaExcel_OnClick(object sender, RoutedEventArgs e)
        {
            var mapaVM =
                ((TabItem)tabControlMapas.ItemContainerGenerator.ContainerFromIndex(tabControlMapas.SelectedIndex)).
                    DataContext as MapaDeCotacoesViewModel.MapaVM;

            viewModel.ExportaParaExcel(mapaVM);
        }

        private void miExportarParaPdf_OnClick(object sender, RoutedEventArgs e)
        {
            var mapaVM =
                ((TabItem)tabControlMapas.ItemContainerGenerator.ContainerFromIndex(tabControlMapas.SelectedIndex)).
                    DataContext as MapaDeCotacoesViewModel.MapaVM;

            viewModel.ExportaParaPdf(mapaVM);
        }

        /// <summary>
        /// Opening a map changes the tabs, so the documents panel and the column visibility are
        /// refreshed straight after.
        /// </summary>
        private void btAbrir_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.AbreMapa();
            AtualizaDocumentosAnexados();
            AtribuiVisibilidadeDasColunas();
        }

        /// <summary>
        /// Each selection change needs the new tab's attached documents and its own supplier-column
        /// visibility.
        /// </summary>
        private void tabControlMapas_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AtualizaDocumentosAnexados();
            AtribuiVisibilidadeDasColunas();
        }

        /// <summary>
        /// Runs for each tab's grid when it loads. It uses the sender grid instead of
        /// CurrentDataGrid, so it also works while the selected tab's content is still being built.
        /// The column rules match AtribuiVisibilidadeDasColunas, but here there is no UpdateLayout.
        /// </summary>
        private void gridCotacoes_OnLoaded(object sender, RoutedEventArgs e)
        {
            var dataGrid = sender as DataGrid;

            var mapaVM = (MapaDeCotacoesViewModel.MapaVM)dataGrid.DataContext;
            dataGrid.Columns[0].Visibility = viewModel.IsInclusaoDeMapaSemRequisicaoPermitida
                ? Visibility.Visible
                : Visibility.Collapsed;
            dataGrid.Columns[3].IsReadOnly = !viewModel.IsInclusaoDeMapaSemRequisicaoPermitida;
            dataGrid.Columns[4].Visibility = mapaVM.IsFornecedor1Visivel ? Visibility.Visible : Visibility.Collapsed;
            dataGrid.Columns[5].Visibility = mapaVM.IsFornecedor2Visivel ? Visibility.Visible : Visibility.Collapsed;
            dataGrid.Columns[6].Visibility = mapaVM.IsFornecedor3Visivel ? Visibility.Visible : Visibility.Collapsed;
            dataGrid.Columns[7].Visibility = mapaVM.IsFornecedor4Visivel ? Visibility.Visible : Visibility.Collapsed;
            dataGrid.Columns[8].Visibility = mapaVM.IsFornecedor5Visivel ? Visibility.Visible : Visibility.Collapsed;
            dataGrid.Columns[9].Visibility = mapaVM.IsFornecedor6Visivel ? Visibility.Visible : Visibility.Collapsed;

            AtualizaDocumentosAnexados();
        }

        /// <summary>
        /// Deferred at Background priority so the new current cell's visuals exist. It then focuses
        /// and selects the cell's TextBox if that box is enabled and visible. It stops when there
        /// is no current column or no cell can be found.
        /// </summary>
        private void gridCotacoes_OnCurrentCellChanged(object sender, EventArgs e)
        {
            var dataGrid = (DataGrid)sender;
            dataGrid?.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var currentCell = dataGrid.CurrentCell;
                    if (currentCell.Column is null)
                        return;

                    var cell = dataGrid.TryFindCell(currentCell);
                    if (cell is null) return;

                    var textBox = cell.FindVisualChild<TextBox>();

                    if (!(textBox is null) && (textBox.IsEnabled && textBox.IsVisible))
                    {
                        textBox.Focus();
                        textBox.SelectAll();
                    }
                }),
                System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// ContainerFromElement finds the TabItem that contains the clicked close button, so the
        /// tab that closes is the one whose button was pressed, not the selected one.
        /// </summary>
        private void btFecharMapa_OnClick(object sender, RoutedEventArgs e)
        {
            var target = (Button)sender;
            if (target is null) return;

            var tabItem = (TabItem)ItemsControl.
                ContainerFromElement(tabControlMapas, target);

            var mapaVm = tabItem?.DataContext as MapaDeCotacoesViewModel.MapaVM;
            if (mapaVm is null) return;

            viewModel.FechaMapa(mapaVm);
        }

        /// <summary>
        /// Opens the button's context menu on a left click instead of only on a right click.
        /// </summary>
        private void btAcoes_OnClick(object sender, RoutedEventArgs e)
        {
            var target = (Button)sender;
            if (target is null) return;
            target.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Supplier buttons pass a zero-based slot: supplier 1 is index 0 and supplier 6 is index
        /// 5. The same mapping is used for generating and changing purchase orders below.
        /// </summary>
        private void btExcluirFornecedor1_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).ExcluiFornecedor(0);
        }

        private void btExcluirFornecedor2_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).ExcluiFornecedor(1);
        }

        private void btExcluirFornecedor3_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).ExcluiFornecedor(2);
        }

        private void btExcluirFornecedor4_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).ExcluiFornecedor(3);
        }

        private void btExcluirFornecedor5_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).ExcluiFornecedor(4);
        }

        private void btExcluirFornecedor6_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).ExcluiFornecedor(5);
        }

        /// <summary>
        /// Generates a purchase order for supplier slot 0 of the selected map; the next five
        /// handlers do slots 1 to 5.
        /// </summary>
        private void btGerarOCFornecedor1_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).GeraOrdemDeCompra(0);
        }

        private void btGerarOCFornecedor2_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).GeraOrdemDeCompra(1);
        }

        private void btGerarOCFornecedor3_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).GeraOrdemDeCompra(2);
        }

        private void btGerarOCFornecedor4_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).GeraOrdemDeCompra(3);
        }

        private void btGerarOCFornecedor5_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).GeraOrdemDeCompra(4);
        }

        private void btGerarOCFornecedor6_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).GeraOrdemDeCompra(5);
        }

        /// <summary>
        /// Changes the purchase order for supplier slot 0; the handlers that follow cover slots 1
        /// to 5.
        /// </summary>
        private void btAlterarOCFornecedor1_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).AlteraOrdemDeCompra(0);
        }

        private void btAlterarOCFornecedor2_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).AlteraOrdemDeCompra(1);
        }

        private void btAlterarOCFornecedor3_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).AlteraOrdemDeCompra(2);
        }

        private void btAlterarOCFornecedor4_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).AlteraOrdemDeCompra(3);
        }

        private void btAlterarOCFornecedor5_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).AlteraOrdemDeCompra(4);
        }

        private void btAlterarOCFornecedor6_OnClick(object sender, RoutedEventArgs e)
        {
            (SelectedTabItem.DataContext as MapaDeCotacoesViewModel.MapaVM).AlteraOrdemDeCompra(5);
        }

        /// <summary>
        /// The button's Tag holds the one-based supplier number as a string, so a Tag of "3" gives
        /// fornecedorIndex 2.
        /// </summary>
        private void btDetalharCotacao_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            var cotacao = button.DataContext as MapaDeCotacoesViewModel.CotacaoVM;
            var fornecedorIndex = ((string)button.Tag).ToInt() - 1;
            viewModel.DetalhaCotacao(cotacao, fornecedorIndex);
        }

        /// <summary>
        /// Toggles the box by hand and marks the event handled, so the checkbox's own click
        /// handling does not toggle it a second time. A null IsChecked counts as unchecked and
        /// becomes true.
        /// </summary>
        private void ckIsSelecionado_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var checkBox = (CheckBox)sender;
            checkBox.IsChecked = !checkBox.IsChecked.GetValueOrDefault();
            e.Handled = true;
        }

        #endregion Methods
    }
}
