/*
 * Hosts a WPF grid of incoming invoices whose data, filters and commands live in a view model, and
 * acts as that view model's route to the user. The constructor builds the view model, loads the
 * XAML, binds the two and hands the view model delegates to its dialog methods. The view model
 * calls those delegates when it needs an invoice, supplier, unit, recipient, item or folder chosen
 * or edited, and gets back a flag, an object or null. Keys, buttons, menu items and grid events go
 * to view-model methods, except Excel and PDF export, which read the grid directly. Date pickers
 * and the company and supplier selection controls copy their choices into bound view-model state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.selectable;
using Facilities.classes;
using GRBase.cadastro.Views;
using GRBase.generico;
using GRBase.generico.Views;
using GRBase.Views;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using PdfUtility;
using Context = Presentation.Infra.Context.Context;
using FMensagem = GRBase.generico.FMensagem;
using Form = System.Windows.Forms.Form;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using ViewServices = GRBase.ViewServices;

namespace ValnoVia.UserControls
{
    public partial class NotasFiscaisDeEntradaView : UserControl
    {
        /// <summary>
        /// One instance is given to the view model and also used by the export handlers, so both
        /// share the same wait-cursor and error display.
        /// </summary>
        private readonly ViewServices viewServices = new ViewServices();
        /// <summary>
        /// Win32 handle of the host window; only EditaFiltro uses it, as the owner of its dialog.
        /// </summary>
        private readonly IntPtr parentOwner;
        private readonly NotasFiscaisDeEntradaViewModel viewModel;
        /// <summary>
        /// A single dialog instance is reused for every XML import instead of being created per
        /// click.
        /// </summary>
        private readonly System.Windows.Forms.OpenFileDialog openFileDialog =
                new System.Windows.Forms.OpenFileDialog();

        public NotasFiscaisDeEntradaView(IntPtr parentOwner)
        {
            this.parentOwner = parentOwner;
            // Built before InitializeComponent, so the view model already exists when the markup
            // loads and the DataContext is set.
            viewModel = new NotasFiscaisDeEntradaViewModel(viewServices);

            InitializeComponent();

            DataContext = viewModel;
            textBoxLocalizar.ViewModel = viewModel;

            // These delegates let the view model open dialogs without knowing any view type; they
            // are set here, before any user action can cause the view model to call them.
            viewModel.EditaNota = EditaNota;
            viewModel.EditaFornecedor = EditaFornecedor;
            viewModel.EditaUnidadeDeMedida = EditaUnidadeDeMedida;

            viewModel.ApresentaMensagemDeUnidadeDeMedidaNaoCadastrada = ApresentaMensagemDeUnidadeDeMedidaNaoCadastrada;

            viewModel.SelecionaDestinatario = SelecionaDestinatario;

            viewModel.SelecionaItem = SelecionaItem;
            viewModel.SelecionaItemComDefault = SelecionaItemComDefault;

            viewModel.SelecionaPasta = SelecionaPasta;
        }

        /// <summary>
        /// Not wired to the view model here. A null DialogResult, such as from closing the window,
        /// becomes false through GetValueOrDefault.
        /// </summary>
        public bool EditaFiltro(FiltroDeNotasFiscaisDeEntradaDTO filtro)
        {
            var view = new FiltroDeNotasFiscaisDeEntradaView(filtro);

            // The helper is not kept; setting Owner takes effect on the window immediately, tying
            // the WPF dialog to the host's handle.
            new WindowInteropHelper(view) { Owner = parentOwner };

            return view.ShowDialog().GetValueOrDefault();
        }

        public bool EditaNota(NotaFiscalDeCompraDTO nota, bool modoConsulta)
        {
            var view = new NotaFiscalDeCompraView(nota, modoConsulta);

            view.ShowDialog();

            // DialogResult is read before Dispose, and the form is disposed without a using block.
            var ok = view.DialogResult == System.Windows.Forms.DialogResult.OK;

            view.Dispose();

            return ok;
        }

        /// <summary>
        /// Returns false on any result other than OK. On OK the edited supplier object is added to
        /// the client/supplier cache after the form is disposed.
        /// </summary>
        public bool EditaFornecedor(ClienteFornecedorDTO fornecedor, bool modoConsulta)
        {
            using (Form view = new ClienteFornecedorView(fornecedor, false))
            {
                view.ShowDialog();

                if (view.DialogResult != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
            }

            Facilities.Caches.Cache.ClienteFornecedorCache.Adiciona(fornecedor);

            return true;
        }

        public bool EditaUnidadeDeMedida(UnidadeDeMedidaDTO unidade)
        {
            using (Form view = new UnidadeDeMedidaView(unidade))
            {
                view.ShowDialog();

                return view.DialogResult == System.Windows.Forms.DialogResult.OK;
            }
        }

        /// <summary>
        /// Returns null when the dialog ends with anything but OK, otherwise the company the dialog
        /// reports as chosen.
        /// </summary>
        public EmpresaDTO SelecionaDestinatario(List<EmpresaDTO> empresas, DestinatarioDeNotaFiscalDTO destinatario)
        {
            using (var view = new SelecaoDeDestinatarioDeNotaFiscalView(empresas, destinatario))
            {
                view.ShowDialog();

                return view.DialogResult != System.Windows.Forms.DialogResult.OK ? null : view.DestinatarioSelecionado;
            }
        }


        /// <summary>
        /// Returns the chosen button's caption, not a DialogResult, so the view model can compare
        /// it with its own caption properties. Example: the user clicks the second button,
        /// DialogResult is No, and the method returns viewModel.UtilizarOutraJaCadastrada.
        /// </summary>
        public string ApresentaMensagemDeUnidadeDeMedidaNaoCadastrada(string mensagem)
        {
            var btnIncluirUnidade = new System.Windows.Forms.Button
            {
                Text = viewModel.IncluirNoCadastro,
                AutoSize = true,
                DialogResult = System.Windows.Forms.DialogResult.OK
            };

            var btnUsarUnidadeJaCadastrada = new System.Windows.Forms.Button
            {
                Text = viewModel.UtilizarOutraJaCadastrada,
                AutoSize = true,
                DialogResult = System.Windows.Forms.DialogResult.No
            };

            var btnCancelar = new System.Windows.Forms.Button
            {
                Text = viewModel.Cancelar,
                AutoSize = true,
                DialogResult = System.Windows.Forms.DialogResult.Cancel
            };

            var buttons = new List<System.Windows.Forms.Button>
            {
                btnIncluirUnidade, btnUsarUnidadeJaCadastrada, btnCancelar
            };

            using (Form view = new FMensagem(
                    mensagem,
                    buttons,
                    btnIncluirUnidade
            ))
            {
                view.ShowDialog();

                // Any result other than OK or No, including closing the window, maps to the
                // Cancelar caption.
                return view.DialogResult == System.Windows.Forms.DialogResult.OK ? viewModel.IncluirNoCadastro :
                        view.DialogResult == System.Windows.Forms.DialogResult.No ? viewModel.UtilizarOutraJaCadastrada :
                        viewModel.Cancelar;
            }
        }

        /// <summary>
        /// Returns null unless the dialog ends with OK.
        /// </summary>
        public SelectableItem SelecionaItem(string titulo, ExtendedSelectableList opcoes)
        {
            using (var view = new SelecionaItemView(titulo, opcoes))
            {
                view.ShowDialog();

                return view.DialogResult == System.Windows.Forms.DialogResult.OK ? view.ItemSelecionado : null;
            }
        }

        /// <summary>
        /// Same as SelecionaItem, but the view also receives idItemDefault.
        /// </summary>
        public SelectableItem SelecionaItemComDefault(string titulo, ExtendedSelectableList opcoes, int idItemDefault)
        {
            using (var view = new SelecionaItemView(titulo, opcoes, idItemDefault))
            {
                view.ShowDialog();

                return view.DialogResult == System.Windows.Forms.DialogResult.OK ? view.ItemSelecionado : null;
            }
        }

        /// <summary>
        /// Returns null unless OK; idPasta is passed to the folder view along with the list.
        /// </summary>
        public PastaProxy SelecionaPasta(string titulo, IEnumerable<PastaProxy> pastas, int idPasta)
        {
            using (var view = new SelecionaPastaView(titulo, pastas, idPasta))
            {
                view.ShowDialog();

                return view.DialogResult == System.Windows.Forms.DialogResult.OK ? view.PastaSelecionada : null;
            }
        }

        /// <summary>
        /// Only these four keys act; other keys pass through, and e.Handled is never set.
        /// </summary>
        private void view_OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Insert:
                    viewModel.IncluiNota();
                    break;
                case Key.Delete:
                    viewModel.ExcluiNota();
                    break;
                case Key.F2:
                    viewModel.AlteraNota();
                    break;
                case Key.F5:
                    viewModel.Atualiza();
                    break;
            }
        }

        private void btIncluir_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.IncluiNota();
        }

        private void btAlterar_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.AlteraNota();
        }

        private void btImportarXml_Click(object sender, EventArgs e)
        {
            // If the file dialog is cancelled, nothing is imported; otherwise the chosen path goes
            // to the view model.
            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            viewModel.ImportaNota(openFileDialog.FileName);
        }

        private void btAtualizar_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.Atualiza();
        }

        private void miExportarParaExcel_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                viewServices.ShowWaitCursor();

                // Exports the grid as displayed, so only what the grid currently shows is
                // exported.
                ExcelUtility.WpfXlsViewer.View(gridNotas, Context.NomeDoAplicativo, "Notas Fiscais de Entrada");
            }
            catch (System.Exception ex)
            {
                viewServices.ShowError(ex);
            }
            finally
            {
                // Runs on success and on error, so the wait cursor is always cleared; exceptions
                // are shown, not rethrown.
                viewServices.ShowDefaultCursor();
            }
        }

        private void miExportarParaPdf_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new FConfiguraImpressao();

                // Cancelling returns inside the try, so the finally still calls ShowDefaultCursor
                // even though no wait cursor was shown.
                if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                viewServices.ShowWaitCursor();

                var papelIndex = dlg.cbPapel.SelectedIndex;
                // Only the exact text "Paisagem" selects landscape; any other text gives portrait.
                var orientacaoLandscape = dlg.cbOrientacao.Text == "Paisagem";

                // The grid is built into a PDF, FileWriter.Write writes it out, and PdfViewer
                // opens the result.
                PdfViewer.View(FileWriter.Write(
                        WpfPdfBuilder.Build(papelIndex, gridNotas, "Notas Fiscais de Entrada", null,
                                Context.NomeDoAplicativo, orientacaoLandscape
                        )));
            }
            catch (System.Exception ex)
            {
                viewServices.ShowError(ex);
            }
            finally
            {
                viewServices.ShowDefaultCursor();
            }
        }

        private void miExcluir_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.ExcluiNota();
        }

        private void miSelecionarColunas_OnClick(object sender, RoutedEventArgs e)
        {
            // The control's type name is passed with the grid, so this view's column choices stay
            // separate from other views that use the same dialog.
            var view = new SelecaoDeColunasView(gridNotas, GetType().Name);

            if (view.ShowDialog().GetValueOrDefault())
            {
                gridNotas.UpdateLayout();
            }
        }

        private void dpDataInicial_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            var dp = sender as DatePicker;

            // Clearing dp.Text at the end raises this event again with no date; this check stops
            // that second call.
            if (!dp.SelectedDate.HasValue)
            {
                return;
            }

            var tb = tbDataInicial;

            // Example: day 5 of month 3 becomes "05/03/" followed by the four-digit year.
            tb.Text = dp.SelectedDate.Value.ToString("dd/MM/yyyy");

            // A TextBox binding updates on lost focus by default, so setting Text in code would
            // not reach the view model without this explicit UpdateSource.
            tb.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            // Clears the picker so it holds no date of its own, leaving the text box as the only
            // place the date is stored.
            dp.Text = "";
        }

        private void dpDataFinal_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            var dp = sender as DatePicker;

            if (!dp.SelectedDate.HasValue)
            {
                return;
            }

            var tb = tbDataFinal;

            tb.Text = dp.SelectedDate.Value.ToString("dd/MM/yyyy");

            tb.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            dp.Text = "";
        }

        private void tbData_OnGotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox) sender; 

            // Selecting through the dispatcher runs after the focus event finishes, so a mouse
            // click that moves the caret does not undo the selection.
            textBox.Dispatcher.BeginInvoke(new System.Action(() => textBox.SelectAll())); 
        }

        private void btEmpresas_OnClick(object sender, RoutedEventArgs e)
        {
            // Setup happens on the first click that finds Empresas null. After a non-null list is
            // assigned, later clicks skip this block and the handler is not attached twice.
            if (selecaoDeEmpresasUserControl.ViewModel.Empresas == null)
            {
                selecaoDeEmpresasUserControl.ViewModel.Empresas = viewModel.Empresas;
                selecaoDeEmpresasUserControl.ViewModel.IdsSelecionados = viewModel.IdsEmpresasSelecionadas;

                selecaoDeEmpresasUserControl.ViewModel.PropertyChanged += selecaoDeEmpresas_PropertyChanged;
            }
        }

        private void selecaoDeEmpresas_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IdsSelecionados")
            {
                // ToList copies the ids, so the view model holds its own list rather than the
                // control's collection.
                viewModel.IdsEmpresasSelecionadas = selecaoDeEmpresasUserControl.ViewModel.IdsSelecionados.ToList();
            }
        }

        private void btFornecedores_OnClick(object sender, RoutedEventArgs e)
        {
            // Same one-time setup as the company selector, here for suppliers.
            if (selecaoDeFornecedoresUserControl.ViewModel.ClientesFornecedores == null)
            {
                selecaoDeFornecedoresUserControl.ViewModel.ClientesFornecedores = viewModel.Fornecedores;
                selecaoDeFornecedoresUserControl.ViewModel.IdsSelecionados = viewModel.IdsFornecedoresSelecionados;

                selecaoDeFornecedoresUserControl.ViewModel.PropertyChanged += selecaoDeFornecedores_PropertyChanged;
            }
        }

        private void selecaoDeFornecedores_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IdsSelecionados")
            {
                viewModel.IdsFornecedoresSelecionados = selecaoDeFornecedoresUserControl.ViewModel.IdsSelecionados.ToList();
            }
        }

        private void btOk_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.AplicaFiltros();
        }

        private void btCancelar_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.CancelaFiltros();
        }

        private void gridNotas_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Replaces the selection list on every change. Cast requires every selected row to be
            // a NotaVM.
            viewModel.NotasSelecionadas = gridNotas.SelectedItems.Cast<NotasFiscaisDeEntradaViewModel.NotaVM>().ToList();
        }

        private void gridNotas_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click anywhere on the grid runs the edit, the same as F2 or the Alterar
            // button.
            viewModel.AlteraNota();
        }
    }
}
