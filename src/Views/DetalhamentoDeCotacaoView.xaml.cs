using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DataTransfer.DTO;
using ValnoVia.ViewModels;

namespace ValnoVia.Views
{
    /// <summary>
    /// The price breakdown of one product for one supplier of a quotation map. The DTO is edited in
    /// place; DialogResult is true when saved without errors.
    /// </summary>
    public partial class DetalhamentoDeCotacaoView : Window
    {
        private readonly DetalhamentoDeCotacaoViewModel viewModel;

        public DetalhamentoDeCotacaoView(DetalhamentoDeCotacaoDTO detalhamento, bool isModoConsulta)
        {
            InitializeComponent();
            // Numbers read and shown as the program's culture writes them ("10,50").
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            viewModel = new DetalhamentoDeCotacaoViewModel(detalhamento, isModoConsulta);
            DataContext = viewModel;
            Loaded += (s, e) => txValorUnitario.Focus();
        }

        private void btSalvar_Click(object sender, RoutedEventArgs e)
        {
            // Focusing the button first commits the value of the focused box.
            if (!btSalvar.IsFocused)
                btSalvar.Focus();
            if (viewModel.AplicaAlteracoes())
                DialogResult = true;
        }

        private void textBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            textBox.Dispatcher.BeginInvoke(new Action(textBox.SelectAll));
        }
    }
}
