/*
 * Keeps one TextBox as its content: each text change is copied to the current view model's
 * TextToSearch, and assigning a view model shows that model's text.
 */
using System.Windows;
using System.Windows.Controls;
using GRBase.Interfaces;

namespace GRBase.UserControls
{
    // The search box of the WPF lists: what is typed goes, as typed, to ViewModel.TextToSearch.
    public class TextBoxLocalizarUserControl : UserControl
    {
        private readonly TextBox textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center, ToolTip = "Localizar" };
        private ISearchable viewModel;

        public TextBoxLocalizarUserControl()
        {
            textBox.TextChanged += (s, e) => { if (viewModel != null) viewModel.TextToSearch = textBox.Text; };
            Content = textBox;
        }

        public ISearchable ViewModel
        {
            get => viewModel;
            set
            {
                viewModel = value;
                // Because viewModel is already set, any TextChanged this raises writes the shown
                // text back to the new model.
                textBox.Text = value?.TextToSearch ?? string.Empty;
            }
        }
    }
}
