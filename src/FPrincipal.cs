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
            mnuCompras.DropDownItems.Add("Notas fiscais de fornecedores", null, (s, e) => AbreTela(new Views.NotasFiscaisDeComprasView()));
            mnuCompras.DropDownItems.Add("Itens de notas fiscais de fornecedores", null, (s, e) => AbreTela(new Views.ItensDeNotasFiscaisDeFornecedoresView()));
            mnuCompras.DropDownItems.Add("Compras frotas", null, (s, e) => AbreTela(new Views.ComprasFrotasView()));
            // WPF: its host is created here, on demand, so the rest of the program never loads WPF (it does not run under Mono).
            mnuCompras.DropDownItems.Add("Mapa de cotações", null, (s, e) => AbreTela(new GRBase.generico.GenericFormChild { Text = "Mapa de cotações", Size = new System.Drawing.Size(1200, 700),
                Controls = { new System.Windows.Forms.Integration.ElementHost { Dock = DockStyle.Fill, Child = new UserControls.MapaDeCotacoesUserControl { Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag) } } } }));
            // WPF as well; its host is made an MDI child first, so the handle that owns the list's dialogs is the one shown.
            mnuCompras.DropDownItems.Add("Notas fiscais de entrada", null, (s, e) =>
            {
                var tela = new GRBase.generico.GenericFormChild { Text = "Notas fiscais de entrada", Size = new System.Drawing.Size(1200, 700), MdiParent = this };
                tela.Controls.Add(new System.Windows.Forms.Integration.ElementHost { Dock = DockStyle.Fill, Child = new UserControls.NotasFiscaisDeEntradaView(tela.Handle) { Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag) } });
                AbreTela(tela);
            });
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
