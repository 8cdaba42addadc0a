/*
 * A base form that implements IView by passing almost every call to ViewPadrao, queues warnings so
 * they can be shown together, and sorts its bound grids itself. On Load, every grid in the form,
 * nested ones included, is switched from automatic to programmatic column sorting, and the form
 * starts re-reading bindings whose sources notify. SortGrid stores one (property, direction) pair
 * per grid and reorders, in place, the BindingList<T> behind that grid. Callers must therefore
 * bind a BindingList<T>, directly or through a BindingSource, of the same T they pass. Messages
 * from addMessage wait until showMessages shows them in one box and clears them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Constants.VO;
using DataTransfer.DTO;
using Domain.selectable;
using PdfUtility;

namespace GRBase.generico
{
    public class GenericFormChild : Form, IView, INotifyPropertyChanged
    {
        /// <summary>
        /// Warnings queued by addMessage; only showMessages empties this list.
        /// </summary>
        private readonly List<string> mensagens = new List<string>();
        /// <summary>
        /// The last sort of each grid. An entry is created only when SortGrid is given a property
        /// that matches a sortable column, and entries are never removed. This lets the second
        /// SortGrid overload reapply the sort later.
        /// </summary>
        private readonly Dictionary<DataGridView, (string Propriedade, ListSortDirection Direcao)> ordenacoes = new Dictionary<DataGridView, (string, ListSortDirection)>();

        public GenericFormChild()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string nomeDaPropriedade)
        {
            // With no subscribers, nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nomeDaPropriedade));
        }

        // Sorting belongs to SortGrid (the header click handlers call it), so the grids' own automatic sorting is turned off;
        // the bindings made on Load follow their sources (ViewPadrao.AcompanhaLigacoes).
        protected override void OnLoad(EventArgs e)
        {
            foreach (var grid in grades(this))
                ordenacaoProgramatica(grid);
            base.OnLoad(e);
            ViewPadrao.AcompanhaLigacoes(this);
        }

        /// <summary>
        /// Sorts by one column's property. The first call for a column sorts ascending, a repeat on
        /// the same column flips the direction, and switching to another column starts ascending
        /// again.
        /// </summary>
        public void SortGrid<T>(DataGridView grid, string dataPropertyName, int linhasFixasNoFim)
        {
            ordenacaoProgramatica(grid);
            var coluna = grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.DataPropertyName == dataPropertyName);
            // An empty property, one with no matching column, or a NotSortable column leaves both
            // the grid and the recorded sort unchanged.
            if (string.IsNullOrEmpty(dataPropertyName) || coluna == null || coluna.SortMode == DataGridViewColumnSortMode.NotSortable) return;
            // Example: the recorded sort is ("Nome", Ascending) and "Nome" arrives again, so the
            // result is Descending. If "Valor" arrives instead, or the recorded sort is
            // descending, the result is Ascending.
            var direcao = ordenacoes.TryGetValue(grid, out var atual) && atual.Propriedade == dataPropertyName && atual.Direcao == ListSortDirection.Ascending
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            ordenacoes[grid] = (dataPropertyName, direcao);
            ordena<T>(grid, linhasFixasNoFim);
        }

        /// <summary>
        /// Reapplies the grid's recorded sort to whatever list it currently shows. A grid that was
        /// never sorted is left alone.
        /// </summary>
        public void SortGrid<T>(DataGridView grid, int linhasFixasNoFim)
        {
            ordenacaoProgramatica(grid);
            if (ordenacoes.ContainsKey(grid))
                ordena<T>(grid, linhasFixasNoFim);
        }

        /// <summary>
        /// Asks for paper and orientation first; Cancel returns before anything is built. The wait
        /// cursor is restored even if building, writing or viewing fails, and any exception still
        /// reaches the caller.
        /// </summary>
        public void exportToPdf(DataGridView grid, string titulo, Dictionary<string, string> filtros, string nomeDoAplicativo, bool b)
        {
            using (var configura = new FConfiguraImpressao())
            {
                if (configura.ShowDialog(ViewPadrao.Dono(this)) != DialogResult.OK) return;
                showWaitCursor();
                try
                {
                    // Only the exact text "Paisagem" gives landscape; any other orientation text
                    // is passed as false.
                    var paisagem = configura.cbOrientacao.Text == "Paisagem";
                    var conteudo = PdfBuilder.Build(configura.cbPapel.SelectedIndex, grid, titulo, filtros, nomeDoAplicativo, paisagem, b);
                    PdfViewer.View(FileWriter.Write(conteudo));
                }
                finally
                {
                    showDefaultCursor();
                }
            }
        }

        public void addMessage(string mensagem)
        {
            mensagens.Add(mensagem);
        }

        public bool hasMessages()
        {
            return mensagens.Count > 0;
        }

        public void showMessages()
        {
            // Messages are joined one per line into a single warning box. The list is cleared
            // after the modal box closes. With nothing queued, an empty box still appears.
            ViewPadrao.showMessage(this, string.Join(Environment.NewLine, mensagens), MessageBoxIcon.Warning);
            mensagens.Clear();
        }

        public void showMessage(string mensagem, MessageBoxIcon icone) => ViewPadrao.showMessage(this, mensagem, icone);
        public void showWaitCursor() => ViewPadrao.showWaitCursor();
        public void showDefaultCursor() => ViewPadrao.showDefaultCursor();
        public void showMessage(Exception ex) => ViewPadrao.showMessage(this, ex);
        public void showMessage(string mensagem) => ViewPadrao.showMessage(this, mensagem, MessageBoxIcon.Warning);
        public void showInfo(string mensagem) => ViewPadrao.showMessage(this, mensagem, MessageBoxIcon.Information);
        public bool Confirma(string pergunta) => ViewPadrao.Confirma(this, pergunta);
        public void Fecha(bool ok) => ViewPadrao.Fecha(this, ok);
        /// <summary>
        /// Empty here; subclasses override it.
        /// </summary>
        public virtual void AtribuiPermissoes() { }
        public SelectableItem SelecionaItem(string titulo, ExtendedSelectableList itens) => ViewPadrao.SelecionaItem(this, titulo, null, itens);
        /// <summary>
        /// b1 and b2 exist to match the IView signature and are not passed on.
        /// </summary>
        public SelectableItem SelecionaItem(string titulo, int? idItemPadrao, ExtendedSelectableList itens, bool b1 = false, bool b2 = false) => ViewPadrao.SelecionaItem(this, titulo, idItemPadrao, itens);
        public bool SelecionaOpcoesDeAutoFiltro(SelectableList opcoes) => ViewPadrao.SelecionaOpcoesDeAutoFiltro(this, opcoes);
        public bool EditaPeriodo(PeriodoDTO periodo, int maximoDeDias) => ViewPadrao.EditaPeriodo(this, periodo, maximoDeDias);
        public bool EditaClassificacaoContabil(bool modoConsulta, ClassificacaoContabilDTO classificacao) => ViewPadrao.EditaClassificacaoContabil(this, null, modoConsulta, classificacao);
        public bool EditaClassificacaoContabil(string titulo, bool modoConsulta, ClassificacaoContabilDTO classificacao) => ViewPadrao.EditaClassificacaoContabil(this, titulo, modoConsulta, classificacao);
        public bool EditaClienteFornecedor(ClienteFornecedorDTO fornecedor, bool modoConsulta) => ViewPadrao.EditaClienteFornecedor(this, fornecedor, modoConsulta);
        public bool EditaUnidadeDeMedida(UnidadeDeMedidaDTO unidade) => ViewPadrao.EditaUnidadeDeMedida(this, unidade);
        public UnidadeDeMedidaDTO SelecionaUnidadeDeMedida(List<UnidadeDeMedidaDTO> unidades) => ViewPadrao.SelecionaUnidadeDeMedida(this, unidades);
        public ContaContabilDTO SelecionaContaContabil(bool b) => ViewPadrao.SelecionaContaContabil(this, b);
        public DateTime? AjustaDataDeVencimento(DateTime vencimento) => ViewPadrao.AjustaDataDeVencimento(this, vencimento);
        public void ApresentaLancamentoContabil(LancamentoContabilDTO lancamento) => ViewPadrao.ApresentaLancamentoContabil(this, lancamento);
        public void ApresentaHistoricoDeTransacoes(string tabela, int idRegistro, string titulo) => ViewPadrao.ApresentaHistoricoDeTransacoes(this, tabela, idRegistro, titulo);
        public void ApresentaDocumentoPdf(string caminhoDoPdf) => ViewPadrao.ApresentaDocumentoPdf(caminhoDoPdf);
        public void ConsultaDocumentosVinculados(string nomeDoArquivo, string origem, int idOrigem) => ViewPadrao.ConsultaDocumentosVinculados(this, nomeDoArquivo, origem, idOrigem);
        public bool EditaArgumentosParaBusca(List<CampoDeBuscaVO> campos, ArgumentosParaBuscaDTO argumentos) => ViewPadrao.EditaArgumentosParaBusca(this, campos, argumentos);

        // Sorts the BindingList<T> behind the grid by the grid's last sort, keeping its last linhasFixasNoFim rows at the end.
        private void ordena<T>(DataGridView grid, int linhasFixasNoFim)
        {
            // Both callers reach this point only after an entry for the grid exists, so the
            // indexer finds it.
            var ordenacao = ordenacoes[grid];
            // The grid may be bound to the list directly or through a BindingSource. Any other
            // source, or a list of a different T, leaves lista null and the method returns without
            // sorting.
            var lista = (grid.DataSource is BindingSource fonte ? fonte.List : grid.DataSource) as BindingList<T>;
            // The property name is matched case-sensitively (ignoreCase is false) against T's
            // properties.
            var propriedade = TypeDescriptor.GetProperties(typeof(T)).Find(ordenacao.Propriedade, false);
            if (lista == null || propriedade == null) return;
            // Clamped to 0..Count. With 5 rows and linhasFixasNoFim 2, rows 0–2 are sorted and
            // rows 3–4 follow in their current order. A negative value sorts every row, and a
            // value above Count sorts none.
            var fixas = Math.Min(Math.Max(linhasFixasNoFim, 0), lista.Count);
            var corpo = lista.Take(lista.Count - fixas).ToList();
            var comparador = Comparer<object>.Create(compara);
            // OrderBy and OrderByDescending are stable, so rows with equal keys keep their current
            // relative order.
            var ordenados = (ordenacao.Direcao == ListSortDirection.Ascending
                ? corpo.OrderBy(i => propriedade.GetValue(i), comparador)
                : corpo.OrderByDescending(i => propriedade.GetValue(i), comparador)).Concat(lista.Skip(lista.Count - fixas)).ToList();
            // Change events are off while the list is cleared and refilled, so bound controls
            // don't react to every Clear and Add. The previous setting is restored even if
            // refilling throws.
            var notifica = lista.RaiseListChangedEvents;
            lista.RaiseListChangedEvents = false;
            try
            {
                lista.Clear();
                foreach (var item in ordenados)
                    lista.Add(item);
            }
            finally
            {
                lista.RaiseListChangedEvents = notifica;
            }
            // One reset after the refill makes the grid reread the whole list.
            lista.ResetBindings();
            // Only the sorted column shows a glyph; every other sortable column is cleared to
            // None, and NotSortable columns are skipped.
            foreach (DataGridViewColumn coluna in grid.Columns)
                if (coluna.SortMode != DataGridViewColumnSortMode.NotSortable)
                    coluna.HeaderCell.SortGlyphDirection = coluna.DataPropertyName != ordenacao.Propriedade ? SortOrder.None
                        : ordenacao.Direcao == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
        }

        /// <summary>
        /// Nulls sort first when ascending. Two values of the same IComparable type use their own
        /// comparison, so the ints 9 and 10 order as 9 then 10. Mixed or non-comparable values fall
        /// back to current-culture string comparison, where "10" comes before "9".
        /// </summary>
        private static int compara(object a, object b)
        {
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            if (a.GetType() == b.GetType() && a is IComparable comparavel) return comparavel.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }

        /// <summary>
        /// An Automatic column would let the grid sort itself on a header click. Programmatic
        /// leaves the sorting to this class while still allowing the glyph to be set. This runs on
        /// Load and again in each SortGrid, so columns added after Load are switched too.
        /// NotSortable columns are untouched.
        /// </summary>
        private static void ordenacaoProgramatica(DataGridView grid)
        {
            foreach (DataGridViewColumn coluna in grid.Columns)
                if (coluna.SortMode == DataGridViewColumnSortMode.Automatic)
                    coluna.SortMode = DataGridViewColumnSortMode.Programmatic;
        }

        /// <summary>
        /// Depth-first through every nested control, so grids inside panels, tabs or other
        /// containers are found as well.
        /// </summary>
        private static IEnumerable<DataGridView> grades(Control pai)
        {
            foreach (Control controle in pai.Controls)
            {
                if (controle is DataGridView grid) yield return grid;
                foreach (var interna in grades(controle)) yield return interna;
            }
        }
    }
}
