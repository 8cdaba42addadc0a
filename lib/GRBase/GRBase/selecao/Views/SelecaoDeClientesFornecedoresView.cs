/*
 * Every filter change clears the CheckedListBox and refills it from the sorted customers, so the
 * checked ids are kept in a separate set. The ItemCheck handler records each click in that set,
 * and Filtra restores each visible row's check from it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using GRBase.generico;

namespace GRBase.selecao.Views
{
    // Checks any number of customers/suppliers, those of idsSelecionados coming checked; a text filters the list by name or CNPJ/CPF.
    public class SelecaoDeClientesFornecedoresView : Form
    {
        private readonly List<ClienteFornecedorDTO> fornecedores;
        /// <summary>
        /// Ids checked so far, including rows hidden by the current filter.
        /// </summary>
        private readonly HashSet<int> marcados;
        private readonly TextBox tbFiltro = new TextBox { Dock = DockStyle.Top };
        private readonly CheckedListBox lista = new CheckedListBox { Dock = DockStyle.Fill, IntegralHeight = false, CheckOnClick = true, DisplayMember = "Descricao" };
        /// <summary>
        /// True while Filtra refills the list, so the ItemCheck handler ignores any check events
        /// that the refill raises.
        /// </summary>
        private bool preenchendo;

        public SelecaoDeClientesFornecedoresView(List<ClienteFornecedorDTO> fornecedores, List<int> idsSelecionados)
        {
            this.fornecedores = fornecedores.OrderBy(f => f.Nome).ToList();
            marcados = new HashSet<int>(idsSelecionados ?? new List<int>());
            ViewPadrao.FormataDialogo(this, "Selecione os fornecedores", 460, 400);
            FormBorderStyle = FormBorderStyle.Sizable;
            var rotulo = new Label { Text = "Localizar:", Dock = DockStyle.Top, Height = 18, Padding = new Padding(2, 2, 0, 0) };
            lista.ItemCheck += (s, e) =>
            {
                if (preenchendo) return;
                var item = (Item)lista.Items[e.Index];
                // NewValue is the state about to be applied, because ItemCheck fires before the
                // check changes.
                if (e.NewValue == CheckState.Checked) marcados.Add(item.Id); else marcados.Remove(item.Id);
            };
            tbFiltro.TextChanged += (s, e) => Filtra();
            // The Fill list is added first, so it takes only the space left below the label and
            // filter docked at the top.
            Controls.Add(lista);
            Controls.Add(tbFiltro);
            Controls.Add(rotulo);
            Controls.Add(ViewPadrao.PainelDeBotoes(this, null));
            Filtra();
        }

        /// <summary>
        /// Ids come back in name order and only for records in fornecedores; a preselected id with
        /// no matching record is dropped.
        /// </summary>
        public List<int> IdsSelecionados => fornecedores.Where(f => marcados.Contains(f.Id)).Select(f => f.Id).ToList();

        private void Filtra()
        {
            // The text is trimmed and uppercased, so " silva " finds "Silva Ltda" by name or trade
            // name; CpfCnpj is searched with the same text.
            var texto = tbFiltro.Text.Trim().ToUpper();
            preenchendo = true;
            lista.BeginUpdate();
            lista.Items.Clear();
            foreach (var fornecedor in fornecedores.Where(f => texto.Length == 0 || (f.Nome ?? "").ToUpper().Contains(texto)
                || (f.NomeFantasia ?? "").ToUpper().Contains(texto) || (f.CpfCnpj ?? "").Contains(texto)))
                lista.Items.Add(new Item { Id = fornecedor.Id, Descricao = $"{fornecedor.Nome} - {fornecedor.CpfCnpj}" }, marcados.Contains(fornecedor.Id));
            lista.EndUpdate();
            preenchendo = false;
        }

        private class Item
        {
            public int Id { get; set; }
            public string Descricao { get; set; }
            public override string ToString() => Descricao;
        }
    }
}
