using System;
using System.Globalization;
using System.Windows.Forms;

namespace GRBase.components
{
    // A text box that takes only a number: digits, the decimal separator up to AllowedDecimalPlaces
    // decimals, and, where allowed, the group separator, a leading minus and spaces. With a
    // CustomFormat the number is rewritten in it on leaving the box.
    public class NumericTextBox : TextBox
    {
        public int AllowedDecimalPlaces { get; set; }
        public bool AllowGroupSeparator { get; set; }
        public bool AllowNegative { get; set; }
        public bool AllowSpace { get; set; }
        public string CustomFormat { get; set; }

        private static NumberFormatInfo formato => CultureInfo.CurrentCulture.NumberFormat;

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || char.IsControl(e.KeyChar)) return;
            e.Handled = !aceita(e.KeyChar);
        }

        private bool aceita(char c)
        {
            var texto = Text ?? string.Empty;
            var restante = texto.Remove(SelectionStart, SelectionLength);
            var separadorDecimal = formato.NumberDecimalSeparator;
            var posicaoDoSeparador = restante.IndexOf(separadorDecimal, StringComparison.Ordinal);
            if (char.IsDigit(c))
            {
                // No more decimals than allowed once the caret is past the decimal separator.
                if (posicaoDoSeparador >= 0 && SelectionStart > posicaoDoSeparador)
                    return restante.Length - posicaoDoSeparador - separadorDecimal.Length < AllowedDecimalPlaces;
                return true;
            }
            var s = c.ToString();
            if (s == separadorDecimal)
                return AllowedDecimalPlaces > 0 && posicaoDoSeparador < 0;
            if (s == formato.NumberGroupSeparator)
                return AllowGroupSeparator && (posicaoDoSeparador < 0 || SelectionStart <= posicaoDoSeparador);
            if (s == formato.NegativeSign)
                return AllowNegative && SelectionStart == 0 && !restante.StartsWith(formato.NegativeSign, StringComparison.Ordinal);
            if (c == ' ')
                return AllowSpace;
            return false;
        }

        protected override void OnLeave(EventArgs e)
        {
            if (!string.IsNullOrEmpty(CustomFormat) && decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var valor))
                Text = valor.ToString(CustomFormat, CultureInfo.CurrentCulture);
            base.OnLeave(e);
        }
    }
}
