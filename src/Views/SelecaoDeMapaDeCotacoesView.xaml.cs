/*
 * Loads the quotation maps from the server in the constructor and binds them to the grid. A load
 * error is shown, and the grid stays empty. Open or a double-click records the selected map's id
 * and sets DialogResult to true, which must happen in a window shown with ShowDialog, because WPF
 * throws otherwise.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DataTransfer.DTO;
using GRBase;
using WebserviceClients.Rest;

namespace ValnoVia.Views
{
    /// <summary>
    /// Picks one of the stored quotation maps, newest first. DialogResult is true when one was chosen.
    /// </summary>
    public partial class SelecaoDeMapaDeCotacoesView : Window
    {
        public SelecaoDeMapaDeCotacoesView()
        {
            InitializeComponent();
            try
            {
                gridMapas.ItemsSource = RestClient.Get<List<MapaDeCotacoesDTO>>("ComprasAPI/MapasDeCotacoes");
            }
            catch (Exception ex)
            {
                new ViewServices().ShowError(ex);
            }
        }

        /// <summary>
        /// IdMapaSelecionado stays 0 when no map was chosen.
        /// </summary>
        public int IdMapaSelecionado { get; private set; }

        private void seleciona()
        {
            // With nothing selected, the window stays open.
            if (!(gridMapas.SelectedItem is MapaDeCotacoesDTO mapa))
                return;
            IdMapaSelecionado = mapa.Id;
            DialogResult = true;
        }

        private void btAbrir_Click(object sender, RoutedEventArgs e)
        {
            seleciona();
        }

        private void gridMapas_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // This acts on the current selection wherever the double-click lands in the grid.
            seleciona();
        }
    }
}
