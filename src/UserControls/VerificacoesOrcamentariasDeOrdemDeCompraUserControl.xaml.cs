/*
 * Loads the XAML-defined control and sets its DataContext to the purchase-order view model passed
 * in.
 */
using ValnoVia.ViewModels;

namespace ValnoVia.UserControls
{
    public partial class VerificacoesOrcamentariasDeOrdemDeCompraUserControl 
    {
        public VerificacoesOrcamentariasDeOrdemDeCompraUserControl(OrdemDeCompraViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
