using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace GRBase.UserControls
{
    // A "Todos" check box (indeterminate when some are checked) over one check box per item of a SelecaoMultiplaViewModel, rebuilt when its items change.
    public abstract class SelecaoMultiplaUserControl : UserControl
    {
        private readonly StackPanel lista = new StackPanel();

        protected SelecaoMultiplaUserControl(SelecaoMultiplaViewModel viewModel)
        {
            DataContext = viewModel;
            var todos = new CheckBox { Content = "Todos", Margin = new Thickness(4, 4, 4, 6), FontWeight = FontWeights.Bold };
            todos.SetBinding(ToggleButtonIsChecked, new Binding(nameof(SelecaoMultiplaViewModel.IsTodosSelecionados)) { Mode = BindingMode.TwoWay });
            var painel = new DockPanel { MinWidth = 220 };
            DockPanel.SetDock(todos, Dock.Top);
            painel.Children.Add(todos);
            painel.Children.Add(new ScrollViewer { Content = lista, MaxHeight = 360, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = painel;
            // The view model's event keeps a reference to this control for as long as the view
            // model lives; other property changes are left to the bindings.
            viewModel.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(SelecaoMultiplaViewModel.Itens)) Preenche(viewModel); };
            Preenche(viewModel);
        }

        private static DependencyProperty ToggleButtonIsChecked => System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty;

        private void Preenche(SelecaoMultiplaViewModel viewModel)
        {
            // The old boxes are cleared first; each new one has its Item as DataContext, so its
            // two-way binding writes straight to Item.Selecionado.
            lista.Children.Clear();
            foreach (var item in viewModel.Itens)
            {
                var marca = new CheckBox { Content = item.Descricao, DataContext = item, Margin = new Thickness(4, 2, 4, 2) };
                marca.SetBinding(ToggleButtonIsChecked, new Binding(nameof(SelecaoMultiplaViewModel.Item.Selecionado)) { Mode = BindingMode.TwoWay });
                lista.Children.Add(marca);
            }
        }
    }

    public class SelecaoDeEmpresasUserControl : SelecaoMultiplaUserControl
    {
        /// <summary>
        /// The private constructor lets one new view model go both to the base constructor and to
        /// the typed ViewModel property.
        /// </summary>
        public SelecaoDeEmpresasUserControl() : this(new SelecaoDeEmpresasViewModel()) { }

        private SelecaoDeEmpresasUserControl(SelecaoDeEmpresasViewModel viewModel) : base(viewModel)
        {
            ViewModel = viewModel;
        }

        public SelecaoDeEmpresasViewModel ViewModel { get; }
    }

    public class SelecaoDeClientesFornecedoresUserControl : SelecaoMultiplaUserControl
    {
        public SelecaoDeClientesFornecedoresUserControl() : this(new SelecaoDeClientesFornecedoresViewModel()) { }

        private SelecaoDeClientesFornecedoresUserControl(SelecaoDeClientesFornecedoresViewModel viewModel) : base(viewModel)
        {
            ViewModel = viewModel;
        }

        public SelecaoDeClientesFornecedoresViewModel ViewModel { get; }
    }
}
