/*
 * Checkbox dialog that edits the IsSelected flags of a SelectableList, with buttons that check or
 * clear every entry.
 */
using System.Windows.Forms;
using Domain.selectable;
using GRBase.generico;

namespace GRBase.selecao
{
    public class FSelecionaOpcoes : Form
    {
        private readonly CheckedListBox lista = new CheckedListBox { Dock = DockStyle.Fill, IntegralHeight = false, CheckOnClick = true };

        public FSelecionaOpcoes(SelectableList opcoes)
        {
            ViewPadrao.FormataDialogo(this, "Filtrar", 360, 360);
            FormBorderStyle = FormBorderStyle.Sizable;
            // Entries are added in list order, so checkbox i stands for opcoes[i]; a null Caption
            // shows as blank.
            foreach (var opcao in opcoes)
                lista.Items.Add(opcao.Caption ?? "", opcao.IsSelected);
            var btTodos = new Button { Text = "Todos", Width = 80 };
            var btNenhum = new Button { Text = "Nenhum", Width = 80 };
            btTodos.Click += (s, e) => marcaTodos(true);
            btNenhum.Click += (s, e) => marcaTodos(false);
            var botoes = ViewPadrao.PainelDeBotoes(this, () =>
            {
                for (var i = 0; i < opcoes.Count; i++)
                    opcoes[i].IsSelected = lista.GetItemChecked(i);
                return true;
            });
            // Both extra buttons go into the same panel as the buttons it creates.
            botoes.Controls.AddRange(new Control[] { btNenhum, btTodos });
            Controls.Add(lista);
            Controls.Add(botoes);
        }

        private void marcaTodos(bool marcado)
        {
            for (var i = 0; i < lista.Items.Count; i++)
                lista.SetItemChecked(i, marcado);
        }
    }
}
