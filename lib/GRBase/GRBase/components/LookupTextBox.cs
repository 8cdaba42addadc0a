/*
 * Picks one LookupItem by typing. Each change of the focused text filters the items and shows them
 * in a ListBox that is hosted on the form, not in this control. Choosing an item through Enter, a
 * click or an exact typed match sets the text and SelectedId. When focus leaves, typed text is
 * either resolved to a single item or replaced by the chosen item's text. Two flags coordinate
 * this: atualizandoTexto keeps code-driven text changes from opening the list, and digitado marks
 * that the user typed since the last choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Presentation.Infra.Lookup;

namespace GRBase.components
{
    // A text box with a drop-down list of LookupItem: typing filters the list (by description, and by
    // id when IsIdVisible), Up/Down move in it, Enter or a click picks an item, which sets SelectedId.
    // Leaving the box with a text that is not an item's restores the chosen item's text; an empty text
    // clears the choice when IsNullableId.
    public class LookupTextBox : UserControl
    {
        /// <summary>
        /// Raised when items are read while DataSource is null. A handler that sets DataSource is
        /// seen by that same read, because the field is read again after the invoke.
        /// </summary>
        public delegate void DataSourceNeededHandler(EventArgs e);

        public event DataSourceNeededHandler DataSourceNeeded;
        public event EventHandler SelectedIdChanged;

        /// <summary>
        /// Moved onto the form by abreLista, so it can extend below this control's own bounds.
        /// </summary>
        private readonly ListBox lista = new ListBox { Visible = false, IntegralHeight = false, TabStop = false, FormattingEnabled = true };
        private object dataSource;
        private int? selectedId;
        /// <summary>
        /// True only while defineTexto writes the text, so textBox_TextChanged ignores that change.
        /// </summary>
        private bool atualizandoTexto;
        /// <summary>
        /// Set by typing and cleared by any choice or restore. While it is false, confirmaTexto
        /// only closes the list.
        /// </summary>
        private bool digitado;

        public LookupTextBox()
        {
            TextBox = new TextBox { Dock = DockStyle.Fill };
            TextBox.TextChanged += textBox_TextChanged;
            TextBox.KeyDown += textBox_KeyDown;
            // Enter on an open list picks from it: it must not reach the form's accept button first.
            TextBox.PreviewKeyDown += (s, e) => e.IsInputKey |= e.KeyCode == Keys.Enter && lista.Visible;
            TextBox.Leave += textBox_Leave;
            // escolhe may already have focused NextControl; TextBox.Focus() then brings focus back
            // here. The list's Leave that follows finds digitado false and only closes the list.
            lista.MouseClick += (s, e) => { escolheDaLista(); TextBox.Focus(); };
            lista.Leave += (s, e) => confirmaTexto();
            // Items are shown with legenda, so the id prefix appears in the list only, never in
            // the text box.
            lista.Format += (s, e) => e.Value = legenda((LookupItem)e.ListItem);
            Controls.Add(TextBox);
            Size = new Size(200, 21);
        }

        public TextBox TextBox { get; }
        public bool IsIdVisible { get; set; }
        public bool IsNullableId { get; set; }
        public int LookupHeight { get; set; } = 150;
        public Control NextControl { get; set; }

        [DefaultValue(null)]
        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                // Lets a SelectedId assigned before the source arrives show its text once the
                // items exist.
                mostraTextoDoSelecionado();
            }
        }

        [DefaultValue(null)]
        public int? SelectedId
        {
            get => selectedId;
            set
            {
                // Assigning the current value raises no event and writes nothing.
                if (selectedId == value) return;
                selectedId = value;
                mostraTextoDoSelecionado();
                SelectedIdChanged?.Invoke(this, EventArgs.Empty);
                // Order: text first, then SelectedIdChanged, then the null write to the source.
                if (value == null) escreveNuloNaFonte();
            }
        }

        // Mono's Binding does not write a null back to a nullable property: a cleared choice is
        // written to the bound source here (where the binding already wrote it, nothing changes).
        private void escreveNuloNaFonte()
        {
            foreach (Binding binding in DataBindings)
            {
                if (binding.PropertyName != nameof(SelectedId) || binding.DataSourceUpdateMode == DataSourceUpdateMode.Never) continue;
                var fonte = binding.BindingManagerBase?.Current;
                var propriedade = fonte == null ? null : TypeDescriptor.GetProperties(fonte).Find(binding.BindingMemberInfo.BindingField, true);
                if (propriedade != null && !propriedade.IsReadOnly && Nullable.GetUnderlyingType(propriedade.PropertyType) != null && propriedade.GetValue(fonte) != null)
                    propriedade.SetValue(fonte, null);
            }
        }

        private IEnumerable<LookupItem> itens
        {
            get
            {
                // DataSourceNeeded is raised only while no source is set. An unusable source
                // yields an empty sequence.
                if (dataSource == null) DataSourceNeeded?.Invoke(EventArgs.Empty);
                return (dataSource as IEnumerable)?.OfType<LookupItem>() ?? Enumerable.Empty<LookupItem>();
            }
        }

        /// <summary>
        /// With IsIdVisible, id 12 and description "Soja" give "12 - Soja".
        /// </summary>
        private string legenda(LookupItem item) => IsIdVisible ? $"{item.Id} - {item.Descricao}" : item.Descricao;

        private void mostraTextoDoSelecionado()
        {
            // With no choice, or no source, the current text is kept rather than cleared.
            if (selectedId == null || dataSource == null) return;
            var item = (dataSource as IEnumerable)?.OfType<LookupItem>().FirstOrDefault(i => i.Id == selectedId);
            if (item != null) defineTexto(item.Descricao);
        }

        private void defineTexto(string texto)
        {
            if (TextBox.Text == texto) return;
            atualizandoTexto = true;
            try { TextBox.Text = texto; }
            finally { atualizandoTexto = false; }
        }

        private List<LookupItem> filtra(string texto)
        {
            // Empty text keeps every item. Otherwise an item matches when its description contains
            // the text, ignoring case. With IsIdVisible it also matches when its id starts with
            // the text, so "1" matches ids 1, 12 and 105.
            texto = (texto ?? string.Empty).Trim();
            return itens.Where(i => texto.Length == 0
                || (i.Descricao ?? string.Empty).IndexOf(texto, StringComparison.CurrentCultureIgnoreCase) >= 0
                || (IsIdVisible && i.Id.ToString().StartsWith(texto))).ToList();
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // Changes made while the box has no focus, such as binding updates, never open the
            // list.
            if (atualizandoTexto || !TextBox.Focused) return;
            digitado = true;
            abreLista(filtra(TextBox.Text));
        }

        /// <summary>
        /// Does nothing when the control is on no form. The list is placed just under this control,
        /// translated into form coordinates, with this control's width and LookupHeight as height.
        /// It stays hidden when nothing matches.
        /// </summary>
        private void abreLista(List<LookupItem> filtrados)
        {
            var form = FindForm();
            if (form == null) return;
            if (lista.Parent != form)
            {
                lista.Parent?.Controls.Remove(lista);
                form.Controls.Add(lista);
            }
            lista.DataSource = filtrados;
            var posicao = form.PointToClient(Parent.PointToScreen(new Point(Left, Bottom)));
            lista.Bounds = new Rectangle(posicao, new Size(Width, LookupHeight));
            lista.Visible = filtrados.Count > 0;
            lista.BringToFront();
        }

        private void fechaLista()
        {
            lista.Visible = false;
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                case Keys.Up:
                    // Up or Down with the list closed opens it with every item.
                    if (!lista.Visible) abreLista(filtra(string.Empty));
                    if (lista.Items.Count == 0) break;
                    var indice = lista.SelectedIndex + (e.KeyCode == Keys.Down ? 1 : -1);
                    // The index is clamped to the list: Up on the first item stays on it, and Down
                    // on the last stays on it.
                    lista.SelectedIndex = Math.Max(0, Math.Min(lista.Items.Count - 1, indice));
                    e.Handled = true;
                    break;
                case Keys.Enter:
                    if (lista.Visible)
                    {
                        escolheDaLista();
                        // SuppressKeyPress also keeps the Enter character from reaching the text
                        // box.
                        e.Handled = e.SuppressKeyPress = true;
                    }
                    break;
                case Keys.Escape:
                    if (lista.Visible)
                    {
                        fechaLista();
                        restauraTexto();
                        e.Handled = e.SuppressKeyPress = true;
                    }
                    break;
            }
        }

        private void escolheDaLista()
        {
            // With no selected item, the list is only closed.
            if (lista.SelectedItem is LookupItem item) escolhe(item);
            fechaLista();
        }

        private void escolhe(LookupItem item)
        {
            // Cleared before NextControl gets focus, so the Leave that focus change causes skips
            // confirmaTexto.
            digitado = false;
            // Setting the text first makes the SelectedId setter's own text update a no-op. If the
            // id is unchanged, the text is still corrected.
            defineTexto(item.Descricao);
            SelectedId = item.Id;
            NextControl?.Focus();
        }

        private void textBox_Leave(object sender, EventArgs e)
        {
            // A click on the list moves the focus to it: the list then picks the item.
            if (lista.Visible && lista.RectangleToScreen(lista.ClientRectangle).Contains(MousePosition)) return;
            confirmaTexto();
        }

        // On leaving: an empty text clears a nullable choice; a text matching one item picks it;
        // anything else gives back the chosen item's text.
        private void confirmaTexto()
        {
            fechaLista();
            if (!digitado) return;
            digitado = false;
            var texto = TextBox.Text.Trim();
            if (texto.Length == 0 && IsNullableId)
            {
                SelectedId = null;
                return;
            }
            // Exact matches win: a description equal to the text ignoring case, or an equal id
            // when ids are visible. Only when there are none does the plain filter count. With
            // "Soja" and "Soja safrinha", typing "soja" picks "Soja"; typing "saf" picks "Soja
            // safrinha"; typing "a" matches both, so the text is restored.
            var iguais = filtra(texto).Where(i => string.Equals(i.Descricao, texto, StringComparison.CurrentCultureIgnoreCase) || (IsIdVisible && i.Id.ToString() == texto)).ToList();
            var candidatos = iguais.Count > 0 ? iguais : filtra(texto);
            // Empty text on a non-nullable lookup always falls to restauraTexto, whatever the item
            // count.
            if (texto.Length > 0 && candidatos.Count == 1)
                escolhe(candidatos[0]);
            else
                restauraTexto();
        }

        private void restauraTexto()
        {
            digitado = false;
            var item = itens.FirstOrDefault(i => i.Id == selectedId);
            // With no chosen item, or none with that id, the box is emptied.
            defineTexto(item?.Descricao ?? string.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The list lives in the form's controls, not in this control's, so it must be
                // detached and disposed here.
                lista.Parent?.Controls.Remove(lista);
                lista.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
