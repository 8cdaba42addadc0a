/*
 * Completes partly typed dates into dd/MM/yyyy. A key filter keeps typing to digits and '/'. When
 * focus leaves, the trimmed text is tried against a fixed list of formats; if one reads it, the
 * text is replaced by the formatted date and written to the Text binding.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace GRBase.components
{
    // A date box: takes digits and '/', and on leaving completes what was typed ("5/3", "050324",
    // "5/3/24") into dd/MM/yyyy, the format its TextBox is bound with.
    public class DateTextBox : UserControl
    {
        /// <summary>
        /// Tried in order with the invariant culture, so '/' is the only separator read. For
        /// example "5/3/24" is read by "d/M/yy" and becomes 05/03/2024.
        /// </summary>
        private static readonly string[] formatos = { "d/M/yyyy", "d/M/yy", "ddMMyyyy", "ddMMyy", "d/M" };

        public DateTextBox()
        {
            TextBox = new TextBox { Dock = DockStyle.Fill, MaxLength = 10 };
            TextBox.KeyPress += textBox_KeyPress;
            TextBox.Leave += textBox_Leave;
            Controls.Add(TextBox);
            Size = new System.Drawing.Size(80, 21);
        }

        public TextBox TextBox { get; }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as Backspace still pass, so editing keys keep working.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '/')
                e.Handled = true;
        }

        private void textBox_Leave(object sender, EventArgs e)
        {
            var texto = TextBox.Text.Trim();
            if (texto.Length == 0) return;
            // Text that no format reads is left exactly as typed, and no binding write happens.
            if (DateTime.TryParseExact(texto, formatos, CultureInfo.InvariantCulture, DateTimeStyles.None, out var data))
            {
                var formatado = data.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                if (formatado != TextBox.Text)
                {
                    TextBox.Text = formatado;
                    // Pushes the completed text to the source at once. Bindings whose update mode
                    // is Never are skipped.
                    foreach (Binding binding in TextBox.DataBindings)
                        if (binding.PropertyName == "Text" && binding.DataSourceUpdateMode != DataSourceUpdateMode.Never) binding.WriteValue();
                }
            }
        }
    }
}
