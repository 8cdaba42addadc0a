/*
 * Shows a message above a row of caller-supplied buttons, right-aligned at the bottom. Enter
 * presses botaoPadrao and Escape presses the first button whose DialogResult is Cancel.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GRBase.generico
{
    public class FMensagem : Form
    {
        public FMensagem(string mensagem, List<Button> botoes, Button botaoPadrao)
        {
            // The width is at least 420 and grows with the buttons. For example, three buttons of
            // preferred width 100 with margin 6 give 3×106+16 = 334, so the width stays 420.
            ViewPadrao.FormataDialogo(this, Application.ProductName, System.Math.Max(420, botoes.Sum(b => b.GetPreferredSize(Size.Empty).Width + b.Margin.Horizontal) + 16), 130);
            var lbMensagem = new Label { Text = mensagem, Dock = DockStyle.Fill, Padding = new Padding(12), TextAlign = ContentAlignment.MiddleLeft };
            var painel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            // The panel flows right to left, so adding the buttons in reverse shows them on screen
            // in list order.
            for (var i = botoes.Count - 1; i >= 0; i--)
                painel.Controls.Add(botoes[i]);
            Controls.Add(lbMensagem);
            Controls.Add(painel);
            AcceptButton = botaoPadrao;
            CancelButton = botoes.FirstOrDefault(b => b.DialogResult == DialogResult.Cancel);
            ActiveControl = botaoPadrao;
        }
    }
}
