using System;
using System.Drawing;
using System.Windows.Forms;
using GRBase.components;

namespace ValnoVia.Views
{
    // The pieces the code-built dialogs (the invoice's item and freight bill, the purchase order's item) lay out their fields with.
    internal static class CamposDeDialogo
    {
        internal static TextBox texto(int largura, bool somenteLeitura)
        {
            return new TextBox { Width = largura, ReadOnly = somenteLeitura };
        }

        internal static NumericTextBox numero(string nome, int decimais, int largura)
        {
            return new NumericTextBox { Name = nome, Width = largura, AllowedDecimalPlaces = decimais, TextAlign = HorizontalAlignment.Right };
        }

        internal static Label rotulo(string texto)
        {
            return new Label { Text = texto, AutoSize = true, Padding = new Padding(0, 4, 0, 0) };
        }

        internal static Button botao(string texto, EventHandler clique, int largura = 32)
        {
            var botao = new Button { Text = texto, Width = largura, Height = 22 };
            botao.Click += clique;
            return botao;
        }

        // One row of painel: the label at the left, then the controls side by side from x = inicio (a label as wide as its text).
        internal static Panel linha(Control painel, int largura, int inicio, Font fonte, string rotulo, params Control[] controles)
        {
            var linha = new Panel { Width = largura, Height = 4, Margin = new Padding(0, 1, 0, 1) };
            linha.Controls.Add(new Label { Text = rotulo, AutoSize = true, Location = new Point(0, 4) });
            var x = inicio;
            foreach (var controle in controles)
            {
                controle.Location = new Point(x, 0);
                linha.Controls.Add(controle);
                x += (controle is Label texto ? TextRenderer.MeasureText(texto.Text, fonte).Width + 2 : controle.Width) + 4;
                linha.Height = Math.Max(linha.Height, controle.Height + 2);
            }
            painel.Controls.Add(linha);
            return linha;
        }
    }
}
