/*
 * Fills a WPF grid with the given requisitions. The link button and a double click on the grid
 * both go through seleciona, which records the selected requisition before setting DialogResult;
 * setting DialogResult is what closes a window opened with ShowDialog.
 */
using System.Windows;
using System.Windows.Input;
using DataTransfer.DTO;

namespace ValnoVia.Views
{
    /// <summary>
    /// Picks the requisition a quotation map quotes, from the ones given. DialogResult is true when one
    /// was chosen.
    /// </summary>
    public partial class SelecaoDeRequisicaoDeCompraView : Window
    {
        public SelecaoDeRequisicaoDeCompraView(RequisicoesDeComprasProxyDTO requisicoes)
        {
            InitializeComponent();
            // A null argument leaves the grid with no rows.
            gridRequisicoes.ItemsSource = requisicoes?.Requisicoes;
        }

        public RequisicoesDeComprasProxyDTO.RequisicaoDTO RequisicaoSelecionada { get; private set; }

        private void seleciona()
        {
            // With no row selected nothing happens: the window stays open and
            // RequisicaoSelecionada keeps its value.
            if (!(gridRequisicoes.SelectedItem is RequisicoesDeComprasProxyDTO.RequisicaoDTO requisicao))
                return;
            RequisicaoSelecionada = requisicao;
            DialogResult = true;
        }

        private void btVincular_Click(object sender, RoutedEventArgs e)
        {
            seleciona();
        }

        private void gridRequisicoes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            seleciona();
        }
    }
}
