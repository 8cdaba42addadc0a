/*
 * Modal single-choice list of PastaProxy folders sorted by Nome; a double-click or the button
 * panel confirms, and PastaSelecionada returns the folder, or null if none is selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.Proxy;

namespace GRBase.generico.Views
{
    // Picks one of the documents' folders; the one given by idPasta comes selected.
    public class SelecionaPastaView : Form
    {
        private readonly ListBox lista = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = "Nome" };

        public SelecionaPastaView(string titulo, IEnumerable<PastaProxy> pastas, int idPasta)
        {
            ViewPadrao.FormataDialogo(this, titulo, 400, 300);
            FormBorderStyle = FormBorderStyle.Sizable;
            lista.Items.AddRange(pastas.OrderBy(p => p.Nome).Cast<object>().ToArray());
            // If idPasta is not in the list, the first folder after sorting is selected, e.g.
            // folders B and A select A; an empty list selects nothing.
            lista.SelectedItem = lista.Items.Cast<PastaProxy>().FirstOrDefault(p => p.Id == idPasta) ?? lista.Items.Cast<object>().FirstOrDefault();
            lista.DoubleClick += (s, e) => { if (lista.SelectedItem != null) DialogResult = DialogResult.OK; };
            Controls.Add(lista);
            Controls.Add(ViewPadrao.PainelDeBotoes(this, () => lista.SelectedItem != null));
        }

        public PastaProxy PastaSelecionada => lista.SelectedItem as PastaProxy;
    }
}
