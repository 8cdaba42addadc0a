/*
 * The constructor copies the DTO's title, return handling and maximum length onto tbTexto and
 * shows its text. tbTexto_TextChanged keeps the counter current, and btOk_Click alone writes the
 * trimmed text back and sets DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using DataTransfer.DTO;

namespace GRBase.Views
{
    // Asks for a justification: the text is checked against the DTO's minimum and maximum length
    // (and whether it may be empty) before it is written back and the window confirmed.
    public partial class JustificativaView : Window
    {
        private readonly JustificativaDTO justificativa;

        public JustificativaView(JustificativaDTO justificativa)
        {
            InitializeComponent();
            this.justificativa = justificativa;
            if (!string.IsNullOrEmpty(justificativa.Titulo)) Title = justificativa.Titulo;
            tbTexto.AcceptsReturn = justificativa.IsAceitarReturn;
            if (justificativa.ComprimentoMaximo > 0) tbTexto.MaxLength = justificativa.ComprimentoMaximo;
            tbTexto.Text = justificativa.Texto ?? string.Empty;
            atualizaContador();
            Loaded += (s, e) => tbTexto.Focus();
        }

        private void tbTexto_TextChanged(object sender, TextChangedEventArgs e)
        {
            atualizaContador();
        }

        private void atualizaContador()
        {
            // These null checks let the counter run before tbContador or justificativa has been
            // assigned.
            if (tbContador == null) return;
            // The count is of trimmed text, so it can be lower than what MaxLength limits: with a
            // maximum of 200, "  abc  " shows 3/200.
            var tamanho = tbTexto.Text.Trim().Length;
            tbContador.Text = justificativa != null && justificativa.ComprimentoMaximo > 0 ? $"{tamanho}/{justificativa.ComprimentoMaximo}" : tamanho.ToString();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            var texto = tbTexto.Text.Trim();
            if (justificativa.IsTextoObrigatorio && texto.Length == 0)
            {
                MessageBox.Show(this, "Informe a justificativa!", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // An empty text skips the minimum check, so with IsTextoObrigatorio off and
            // ComprimentoMinimo 10 an empty answer is accepted while "abc" is refused.
            if (texto.Length > 0 && texto.Length < justificativa.ComprimentoMinimo)
            {
                MessageBox.Show(this, $"A justificativa deve ter no mínimo {justificativa.ComprimentoMinimo} caracteres!", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            justificativa.Texto = texto;
            DialogResult = true;
        }
    }
}
