/*
 * Helpers for Windows Forms grids: wrapping headers, reading and restoring the selected rows,
 * building read-only columns, and giving the last row index. SelectedIndexes and SelectRows work
 * as a pair: the indexes read from one can be passed to the other after the grid is rebound.
 */
using System.Linq;
using System.Windows.Forms;

namespace Facilities.classes
{
    public static class DataGridFacilities
    {
        // An underscore in a header text marks a line break.
        public static void WrapColumnHeaders(DataGridView grid)
        {
            grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            foreach (DataGridViewColumn coluna in grid.Columns)
                if (coluna.HeaderText != null)
                    coluna.HeaderText = coluna.HeaderText.Replace('_', '\n');
        }

        public static int[] SelectedIndexes(DataGridView grid)
        {
            // Merges whole-row selections with the rows of selected cells, drops negative indexes,
            // and returns each row once in ascending order. For example, cells in row 2 at columns
            // 0 and 3 plus selected row 5 give [2, 5].
            return grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index)
                .Concat(grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex))
                .Where(i => i >= 0).Distinct().OrderBy(i => i).ToArray();
        }

        public static void SelectRows(DataGridView grid, int[] indices)
        {
            // Indexes at or beyond the current row count are dropped, since the grid may now hold
            // fewer rows.
            var validos = indices.Where(i => i >= 0 && i < grid.Rows.Count).ToList();
            var primeiraColuna = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).FirstOrDefault();
            // CurrentCell must be a visible cell, hence the first visible column by display order.
            // Setting it also changes the selection, so the clear and reselect come after it.
            if (validos.Count > 0 && primeiraColuna != null)
                grid.CurrentCell = grid.Rows[validos[0]].Cells[primeiraColuna.Index];
            grid.ClearSelection();
            foreach (var indice in validos)
                grid.Rows[indice].Selected = true;
        }

        // A read-only text column of a code-built grid; width 0 fills the remaining space.
        public static DataGridViewTextBoxColumn Coluna(string propriedade, string titulo, string formato, DataGridViewContentAlignment alinhamento, int largura)
        {
            var coluna = new DataGridViewTextBoxColumn { DataPropertyName = propriedade, Name = propriedade, HeaderText = titulo, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable };
            coluna.DefaultCellStyle.Format = formato;
            coluna.DefaultCellStyle.Alignment = alinhamento;
            if (largura > 0) coluna.Width = largura; else coluna.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            return coluna;
        }

        public static int LastRowIndex(this DataGridView grid)
        {
            // Rows.Count includes the new-row placeholder when the grid allows adding rows, and an
            // empty grid gives -1.
            return grid.Rows.Count - 1;
        }
    }
}
