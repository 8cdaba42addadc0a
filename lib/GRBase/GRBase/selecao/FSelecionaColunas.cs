/*
 * Lets the user show or hide a grid's columns with checkboxes, then writes the choice back to the
 * columns and saves it under the form's name.
 */
using System.Linq;
using System.Windows.Forms;
using Facilities.classes;
using GRBase.generico;

namespace GRBase.selecao
{
    public class FSelecionaColunas : Form
    {
        private readonly CheckedListBox lista = new CheckedListBox { Dock = DockStyle.Fill, IntegralHeight = false, CheckOnClick = true };

        public FSelecionaColunas(string nomeDoFormulario, DataGridViewColumnCollection colunas)
        {
            ViewPadrao.FormataDialogo(this, "Selecionar colunas", 320, 400);
            FormBorderStyle = FormBorderStyle.Sizable;
            // Sorting by DisplayIndex keeps checkbox i and ordenadas[i] on the same column when
            // the callback maps them back.
            var ordenadas = colunas.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).ToList();
            foreach (var coluna in ordenadas)
                lista.Items.Add(string.IsNullOrEmpty(coluna.HeaderText) ? coluna.Name : coluna.HeaderText.Replace("\r", "").Replace('\n', ' '), coluna.Visible);
            Controls.Add(lista);
            Controls.Add(ViewPadrao.PainelDeBotoes(this, () =>
            {
                for (var i = 0; i < ordenadas.Count; i++)
                    ordenadas[i].Visible = lista.GetItemChecked(i);
                PreferenciasDeColunasCache.Salva(nomeDoFormulario, colunas);
                return true;
            }));
        }
    }
}
