/*
 * Modal list for choosing one item of an ExtendedSelectableList, each shown by its Caption; a
 * double-click or the button panel confirms, and ItemSelecionado returns the choice.
 */
using System.Linq;
using System.Windows.Forms;
using Domain.selectable;

namespace GRBase.generico.Views
{
    public class SelecionaItemView : Form
    {
        private readonly ListBox lista = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = "Caption" };

        public SelecionaItemView(string titulo, ExtendedSelectableList opcoes)
        {
            ViewPadrao.FormataDialogo(this, titulo, 400, 300);
            FormBorderStyle = FormBorderStyle.Sizable;
            lista.Items.AddRange(opcoes.Cast<object>().ToArray());
            // The first item comes selected; an empty list leaves nothing selected, so
            // ItemSelecionado is null.
            if (lista.Items.Count > 0) lista.SelectedIndex = 0;
            lista.DoubleClick += (s, e) => { if (lista.SelectedItem != null) DialogResult = DialogResult.OK; };
            Controls.Add(lista);
            Controls.Add(ViewPadrao.PainelDeBotoes(this, () => lista.SelectedItem != null));
        }

        public SelecionaItemView(string titulo, ExtendedSelectableList opcoes, int idItemDefault) : this(titulo, opcoes)
        {
            // If no item's Id matches idItemDefault, the first item stays selected.
            var padrao = opcoes.FirstOrDefault(o => o.Id == idItemDefault);
            if (padrao != null) lista.SelectedItem = padrao;
        }

        public SelectableItem ItemSelecionado => lista.SelectedItem as SelectableItem;
    }
}
