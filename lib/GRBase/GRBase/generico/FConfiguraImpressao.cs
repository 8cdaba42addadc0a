/*
 * Small print setup dialog with two drop-down lists, one for paper and one for orientation, plus
 * the standard button panel with no validation. The lists are public fields so the caller reads
 * the choices after the dialog closes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GRBase.generico
{
    public class FConfiguraImpressao : Form
    {
        /// <summary>
        /// Items are plain strings; the caller reads the selected text or index.
        /// </summary>
        public ComboBox cbPapel;
        public ComboBox cbOrientacao;

        public FConfiguraImpressao()
        {
            ViewPadrao.FormataDialogo(this, "Configurar impressão", 260, 120);
            var painel = new Panel { Dock = DockStyle.Fill };
            cbPapel = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 12), Width = 140 };
            cbPapel.Items.AddRange(new object[] { "A4", "Carta", "Ofício", "A3" });
            // Defaults to the first entries, A4 and Retrato, so both lists always have a
            // selection.
            cbPapel.SelectedIndex = 0;
            cbOrientacao = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 42), Width = 140 };
            cbOrientacao.Items.AddRange(new object[] { "Retrato", "Paisagem" });
            cbOrientacao.SelectedIndex = 0;
            painel.Controls.AddRange(new Control[]
            {
                new Label { Text = "Papel:", Location = new Point(12, 16), AutoSize = true }, cbPapel,
                new Label { Text = "Orientação:", Location = new Point(12, 46), AutoSize = true }, cbOrientacao
            });
            Controls.Add(painel);
            Controls.Add(ViewPadrao.PainelDeBotoes(this, null));
        }
    }
}
