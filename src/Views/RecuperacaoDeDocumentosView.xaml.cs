/*
 * Code-behind for a window whose view model is built from a company id and the list of missing
 * NSUs and bound as DataContext. Recovery runs either from the recover button or from pressing
 * Enter anywhere in the window, and a text box selects all its text when it gets focus.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ValnoVia.ViewModels;
using Action = System.Action;
using TextBox = System.Windows.Controls.TextBox;

namespace ValnoVia.Views
{
    public partial class RecuperacaoDeDocumentosView
    {
        private readonly RecuperacaoDeDocumentosViewModel viewModel;

        public RecuperacaoDeDocumentosView(int idEmpresa, List<string> nsusAusentes)
        {
            InitializeComponent();

            viewModel = new RecuperacaoDeDocumentosViewModel(idEmpresa, nsusAusentes);

            this.DataContext = viewModel;
        }

        private void view_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            // Moving focus to the button takes it off any text box first, so a text box binding
            // that updates on lost focus commits its value before Recupera runs.
            btRecuperar.Focus();

            btRecuperar_Click(sender, e);
        }

        private void btRecuperar_Click(object sender, RoutedEventArgs e)
        {
            if (btRecuperar.IsDefault && !btRecuperar.IsFocused)
            {
                btRecuperar.Focus();
            }

            viewModel.Recupera();
        }

        private void textBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Deferred through the dispatcher because selecting at once can be undone by the mouse
            // click that gave the box focus.
            textBox.Dispatcher.BeginInvoke(new Action(() => textBox.SelectAll()));
        }
    }
}
