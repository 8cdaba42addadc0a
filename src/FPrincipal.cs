using System;
using System.Windows.Forms;

namespace ValnoVia
{
    // The main window: an MDI parent whose menu opens each top-level screen of the module.
    public class FPrincipal : Form
    {
        private readonly MenuStrip menu = new MenuStrip();
        private readonly ToolStripMenuItem mnuCompras = new ToolStripMenuItem("Compras");
        private readonly ToolStripMenuItem mnuJanelas = new ToolStripMenuItem("Janelas");

        public FPrincipal()
        {
            Text = "ValnoVia - Compras";
            IsMdiContainer = true;
            Size = new System.Drawing.Size(1280, 800);
            WindowState = FormWindowState.Maximized;
            menu.Items.AddRange(new ToolStripItem[] { mnuCompras, mnuJanelas });
            mnuCompras.DropDownItems.Add("054 - Fretes de compras", null, (s, e) => AbreTela(new FListaFretesDeCompras()));
            mnuCompras.DropDownItems.Add("102 - Acompanhamento de ordens de compras", null, (s, e) => AbreTela(new FRelatorioDeItensDeOrdensDeCompra()));
            menu.MdiWindowListItem = mnuJanelas;
            MainMenuStrip = menu;
            Controls.Add(menu);
        }

        private void AbreTela(Form tela)
        {
            tela.MdiParent = this;
            tela.Show();
        }
    }
}
