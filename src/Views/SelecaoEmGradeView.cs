/*
 * Base for modal pickers: a subclass declares columns with Coluna, fills rows with Carrega and may
 * override Aceita to read the choice before closing. Each Coluna call adds a grid column and a
 * getter in step, and Carrega turns each item into a row whose Tag holds the item, which Marcados
 * and Atual read back. Searching only toggles row visibility, so items and checks are never
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Facilities.classes;
using GRBase.generico;

namespace ValnoVia.Views
{
    /// <summary>
    /// The pickers the purchase-invoice editor opens: a grid over a list, a search box that hides the rows
    /// not containing its text, OK and Cancel. With marcacao the first column holds a check box per row
    /// (several rows are chosen); without it the current row is the choice and a double click confirms.
    /// Rows are filled by hand (not bound), so the checks survive the search.
    /// </summary>
    public class SelecaoEmGradeView<T> : GenericFormModal where T : class
    {
        private readonly bool marcacao;
        protected DataGridView grid;
        protected TextBox tbBusca;
        protected Label lbBusca;
        protected Button btOk;
        protected Button btCancelar;
        private FlowLayoutPanel panelBotoes;
        private Panel panelBusca;
        /// <summary>
        /// Cell getters in column order; the getter at index i fills the column named coluna0,
        /// coluna1 and so on, which sit after the check-box column when marcacao is set.
        /// </summary>
        private readonly List<Func<T, object>> valores = new List<Func<T, object>>();

        protected SelecaoEmGradeView(string titulo, bool marcacao) : base()
        {
            this.marcacao = marcacao;
            InitializeComponent();
            Text = titulo;
            // Added before any Coluna call so it stays at index 0, where Marcados and the search
            // filter look for it.
            if (marcacao)
                grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Selecionado", HeaderText = "", Width = 28, SortMode = DataGridViewColumnSortMode.NotSortable });
        }

        protected void Coluna(string titulo, Func<T, object> valor, string formato, DataGridViewContentAlignment alinhamento, int largura)
        {
            var coluna = DataGridFacilities.Coluna(null, titulo, formato, alinhamento, largura);
            coluna.Name = "coluna" + valores.Count;
            grid.Columns.Add(coluna);
            valores.Add(valor);
        }

        protected void Carrega(IEnumerable<T> itens, Func<T, bool> marcado = null)
        {
            grid.Rows.Clear();
            foreach (var item in itens ?? Enumerable.Empty<T>())
            {
                var celulas = new List<object>();
                if (marcacao) celulas.Add(marcado != null && marcado(item));
                celulas.AddRange(valores.Select(v => v(item)));
                var indice = grid.Rows.Add(celulas.ToArray());
                grid.Rows[indice].Tag = item;
            }
            grid.ClearSelection();
        }

        /// <summary>The checked rows, in the list's order (with marcacao).</summary>
        protected List<T> Marcados => grid.Rows.Cast<DataGridViewRow>().Where(r => true.Equals(r.Cells[0].Value)).Select(r => (T)r.Tag).ToList();

        /// <summary>The current visible row (without marcacao).</summary>
        protected T Atual => grid.CurrentRow != null && grid.CurrentRow.Visible ? (T)grid.CurrentRow.Tag : null;

        /// <summary>Takes the choice before the dialog closes with OK; false keeps it open.</summary>
        protected virtual bool Aceita()
        {
            if (marcacao ? Marcados.Any() : Atual != null) return true;
            showInfo("Nenhum item selecionado!");
            return false;
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // Commits a cell still in edit, such as a check box, before Aceita reads the cells.
            grid.EndEdit();
            if (Aceita()) Fecha(true);
        }

        private void btCancelar_Click(object sender, EventArgs e)
        {
            Fecha(false);
        }

        private void grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // The check box is written to the cell at once, not when the row loses focus.
            if (marcacao && e.ColumnIndex == 0 && e.RowIndex >= 0) grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // In single-choice mode a double click on a data row acts as OK; header double clicks
            // have RowIndex -1 and are ignored.
            if (!marcacao && e.RowIndex >= 0) btOk_Click(btOk, EventArgs.Empty);
        }

        private void tbBusca_TextChanged(object sender, EventArgs e)
        {
            var texto = tbBusca.Text.Trim();
            // After any change of search text no row is current, so Atual gives null until the
            // user picks a row again.
            grid.CurrentCell = null;
            // A row stays visible when any data cell's displayed text contains the trimmed search
            // text, ignoring case, with the check-box column skipped; e.g. searching 1.234 matches
            // a Número of 1234 shown with #,##0 under a culture that groups with dots.
            foreach (DataGridViewRow linha in grid.Rows)
                linha.Visible = texto.Length == 0 || linha.Cells.Cast<DataGridViewCell>().Where(c => !marcacao || c.ColumnIndex > 0)
                    .Any(c => (c.FormattedValue?.ToString() ?? string.Empty).IndexOf(texto, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        /// <summary>
        /// The grid is added to Controls before the docked panels, so they take their top and
        /// bottom strips and the grid fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            grid = new DataGridView();
            panelBusca = new Panel();
            lbBusca = new Label();
            tbBusca = new TextBox();
            panelBotoes = new FlowLayoutPanel();
            btCancelar = new Button();
            btOk = new Button();
            ((System.ComponentModel.ISupportInitialize)grid).BeginInit();
            panelBusca.SuspendLayout();
            panelBotoes.SuspendLayout();
            SuspendLayout();
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.BackgroundColor = Color.White;
            grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid.Dock = DockStyle.Fill;
            grid.GridColor = SystemColors.ControlLight;
            grid.MultiSelect = false;
            grid.Name = "grid";
            grid.RowHeadersVisible = false;
            grid.RowTemplate.Height = 18;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.CellContentClick += grid_CellContentClick;
            grid.CellDoubleClick += grid_CellDoubleClick;
            lbBusca.AutoSize = true;
            lbBusca.Location = new Point(6, 10);
            lbBusca.Name = "lbBusca";
            lbBusca.Text = "Localizar:";
            tbBusca.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbBusca.Location = new Point(70, 6);
            tbBusca.Name = "tbBusca";
            tbBusca.Size = new Size(610, 21);
            tbBusca.TextChanged += tbBusca_TextChanged;
            panelBusca.Controls.Add(lbBusca);
            panelBusca.Controls.Add(tbBusca);
            panelBusca.Dock = DockStyle.Top;
            panelBusca.Height = 32;
            panelBusca.Name = "panelBusca";
            btCancelar.Name = "btCancelar";
            btCancelar.Size = new Size(85, 25);
            btCancelar.Text = "Cancelar";
            btCancelar.Click += btCancelar_Click;
            btOk.Name = "btOk";
            btOk.Size = new Size(85, 25);
            btOk.Text = "OK";
            btOk.Click += btOk_Click;
            panelBotoes.Controls.Add(btCancelar);
            panelBotoes.Controls.Add(btOk);
            panelBotoes.Dock = DockStyle.Bottom;
            panelBotoes.FlowDirection = FlowDirection.RightToLeft;
            panelBotoes.Height = 36;
            panelBotoes.Name = "panelBotoes";
            panelBotoes.Padding = new Padding(4);
            AcceptButton = btOk;
            CancelButton = btCancelar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(690, 360);
            Controls.Add(grid);
            Controls.Add(panelBusca);
            Controls.Add(panelBotoes);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)grid).EndInit();
            panelBusca.ResumeLayout(false);
            panelBusca.PerformLayout();
            panelBotoes.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
