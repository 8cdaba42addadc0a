/*
 * Dialog over ClassificacaoContabilViewModel. The grid is bound straight to the view model's
 * Linhas. Every finished cell edit and every button calls into the view model, whose Notifica
 * fires PropertyChanged, which in turn refreshes the labels and grid through Atualiza. Valida is
 * passed to the standard button panel; it is the gate for confirming.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.Caches;
using GRBase.contabil.ViewModels;
using GRBase.generico;

namespace GRBase.contabil.Views
{
    // Edits an accounting split over ClassificacaoContabilViewModel: one line per account (typed by its reduced code or
    // picked from the chart), with cost centre, business unit, share and value; the lines must add up to the total.
    // OK validates and closes; in consultation mode the form is read-only and OK only closes.
    public class ClassificacaoContabilView : GenericFormModal
    {
        private readonly ClassificacaoContabilViewModel viewModel;
        private readonly bool modoConsulta;

        public ClassificacaoContabilView(string titulo, bool modoConsulta, ClassificacaoContabilDTO classificacao) : base()
        {
            this.modoConsulta = modoConsulta;
            // Built before InitializeComponent, passing this form as the IView used for cursors,
            // messages and item selection.
            viewModel = new ClassificacaoContabilViewModel(this, modoConsulta, classificacao);
            InitializeComponent();
            Text = titulo;
            AtribuiDataSources();
            AtribuiDataBindings();
            viewModel.PropertyChanged += (s, e) => Atualiza();
            Atualiza();
            // Consultation mode is applied last, after the data sources and event handlers are in
            // place.
            if (modoConsulta) AplicaModoConsulta();
        }

        public ClassificacaoContabilViewModel ViewModel => viewModel;

        public override void AtribuiDataSources()
        {
            // A leading null option gives lines without a cost centre or business unit a matching
            // entry, shown blank.
            colCentroDeCustos.DataSource = new[] { new Opcao(null, string.Empty) }
                .Concat(CacheLocal.CentrosDeCustos.OrderBy(c => c.Nome).Select(c => new Opcao(c.Id, c.Nome))).ToList();
            colUnidadeDeNegocio.DataSource = new[] { new Opcao(null, string.Empty) }
                .Concat(Cache.UnidadeDeNegocioCache.Unidades.OrderBy(u => u.Nome).Select(u => new Opcao(u.Id, u.Nome))).ToList();
            grid.DataSource = viewModel.Linhas;
        }

        public override void AtribuiDataBindings()
        {
            // Rereads derived cells and the difference after each edit, because the lines raise no
            // change events.
            grid.CellEndEdit += (s, e) => viewModel.Notifica();
            grid.DataError += (s, e) =>
            {
                // Exceptions from LinhaVM setters arrive wrapped in TargetInvocationException, so
                // the inner message, such as an unknown account code, is shown when present.
                showMessage((e.Exception as System.Reflection.TargetInvocationException)?.InnerException?.Message ?? e.Exception.Message);
                e.Cancel = true;
            };
            grid.KeyDown += (s, e) => { if (e.KeyCode == Keys.F4 && !modoConsulta) SelecionaConta(); };
            btAdicionar.Click += (s, e) => viewModel.AdicionaLinha();
            // Nothing happens without a current row. The view model ignores the request when it
            // would remove the last line.
            btRemover.Click += (s, e) => { if (grid.CurrentRow != null) viewModel.RemoveLinha(grid.CurrentRow.Index); };
            btSelecionarConta.Click += (s, e) => SelecionaConta();
            btSelecionarImovel.Click += (s, e) => viewModel.SelecionaImovelRural();
            btDesvincularImovel.Click += (s, e) => viewModel.DesvinculaImovelRural();
        }

        public override void AplicaModoConsulta()
        {
            AplicaModoConsulta(this);
            // OK stays visible after the whole form is set to consultation mode, so the dialog can
            // still be closed.
            btOk.Visible = true;
        }

        private void SelecionaConta()
        {
            var linha = grid.CurrentRow?.DataBoundItem as ClassificacaoContabilViewModel.LinhaVM;
            // The chosen account goes to the line under the grid's current row. Without one,
            // nothing opens.
            if (linha == null) return;
            var conta = SelecionaContaContabil(false);
            if (conta == null) return;
            linha.IdContaContabil = conta.Id;
            viewModel.Notifica();
        }

        private void Atualiza()
        {
            lbTotal.Text = $"Valor total: {viewModel.Valor:#,##0.00}";
            // The difference label is empty when the lines match the total.
            lbDiferenca.Text = viewModel.Diferenca == 0 ? string.Empty : $"Diferença: {viewModel.Diferenca:#,##0.00}";
            // Shows the property name when known, otherwise its id, and "(nenhum)" when there is
            // none.
            lbImovel.Text = "Imóvel rural: " + (viewModel.NomeDoImovelRural ?? (viewModel.IdImovelRural == null ? "(nenhum)" : $"{viewModel.IdImovelRural}"));
            grid.Refresh();
        }

        // Each line needs an analytic account, plus the cost centre and business unit its account requires; the lines add up to the total.
        private bool Valida()
        {
            if (modoConsulta) return true;
            // Commits a cell still in edit, so the last typed value is checked.
            grid.EndEdit();
            // An account counts as analytic only when its grau equals the highest grau in the
            // cache.
            var maiorGrau = Cache.ContaContabilCache.MaiorGrau;
            for (var i = 0; i < viewModel.Linhas.Count; i++)
            {
                var linha = viewModel.Linhas[i];
                var conta = Cache.ContaContabilCache.ConsultaContaPorId(linha.IdContaContabil);
                var erro = conta == null ? "informe a conta contábil!"
                    : conta.Grau != maiorGrau ? $"a conta {conta.CodigoReduzido} é sintética!"
                    : conta.ExigeCentroDeCustos && linha.IdCentroDeCustos == null ? $"a conta {conta.CodigoReduzido} exige o centro de custos!"
                    : conta.ExigeUnidadeDeNegocios && linha.IdUnidadeDeNegocio == null ? $"a conta {conta.CodigoReduzido} exige a unidade de negócio!"
                    : null;
                if (erro != null)
                {
                    // Stops at the first failing line and reports it 1-based.
                    showMessage($"Linha {i + 1}: {erro}");
                    return false;
                }
            }
            if (viewModel.Diferenca != 0)
            {
                showMessage($"A soma das linhas difere do valor total em {viewModel.Diferenca:#,##0.00}!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Id and name pair for the combo columns. Id is nullable so the blank option can exist.
        /// </summary>
        private class Opcao
        {
            public Opcao(int? id, string nome) { Id = id; Nome = nome; }
            public int? Id { get; }
            public string Nome { get; }
        }

        #region Designer

        private DataGridView grid;
        private DataGridViewComboBoxColumn colCentroDeCustos;
        private DataGridViewComboBoxColumn colUnidadeDeNegocio;
        private Label lbTotal;
        private Label lbDiferenca;
        private Label lbImovel;
        private Button btAdicionar;
        private Button btRemover;
        private Button btSelecionarConta;
        private Button btSelecionarImovel;
        private Button btDesvincularImovel;
        private Button btOk;

        /// <summary>
        /// Docking follows the reverse of the add order, so the grid, added first, fills whatever
        /// the top, bottom and button panels leave. btOk is read from AcceptButton, so it is set
        /// after PainelDeBotoes.
        /// </summary>
        private void InitializeComponent()
        {
            ViewPadrao.FormataDialogo(this, "Classificação contábil", 860, 340);
            FormBorderStyle = FormBorderStyle.Sizable;
            lbTotal = new Label { AutoSize = true, Location = new Point(8, 10), Font = new Font(Font, FontStyle.Bold) };
            lbImovel = new Label { AutoSize = true, Location = new Point(220, 10) };
            btSelecionarImovel = new Button { Name = "btSelecionarImovel", Text = "Selecionar imóvel", Location = new Point(560, 5), Width = 130 };
            btDesvincularImovel = new Button { Name = "btDesvincularImovel", Text = "Desvincular imóvel", Location = new Point(696, 5), Width = 130 };
            var topo = new Panel { Dock = DockStyle.Top, Height = 34 };
            topo.Controls.AddRange(new Control[] { lbTotal, lbImovel, btSelecionarImovel, btDesvincularImovel });

            grid = new DataGridView
            {
                Name = "grid", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                RowHeadersWidth = 24, SelectionMode = DataGridViewSelectionMode.CellSelect, BackgroundColor = SystemColors.Window
            };
            colCentroDeCustos = new DataGridViewComboBoxColumn { DataPropertyName = "IdCentroDeCustos", HeaderText = "Centro de custos", Width = 170, DisplayMember = "Nome", ValueMember = "Id", DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing };
            colUnidadeDeNegocio = new DataGridViewComboBoxColumn { DataPropertyName = "IdUnidadeDeNegocio", HeaderText = "Unidade de negócio", Width = 150, DisplayMember = "Nome", ValueMember = "Id", DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing };
            grid.Columns.AddRange(
                new DataGridViewTextBoxColumn { DataPropertyName = "CodigoDaContaContabil", HeaderText = "Conta (F4)", Width = 80 },
                new DataGridViewTextBoxColumn { DataPropertyName = "NomeDaContaContabil", HeaderText = "Nome da conta", Width = 220, ReadOnly = true },
                colCentroDeCustos,
                colUnidadeDeNegocio,
                new DataGridViewTextBoxColumn { DataPropertyName = "Percentual", HeaderText = "%", Width = 70, DefaultCellStyle = { Format = "#,##0.####", Alignment = DataGridViewContentAlignment.MiddleRight } },
                new DataGridViewTextBoxColumn { DataPropertyName = "Valor", HeaderText = "Valor", Width = 100, DefaultCellStyle = { Format = "#,##0.00", Alignment = DataGridViewContentAlignment.MiddleRight } });

            btAdicionar = new Button { Name = "btAdicionar", Text = "Incluir linha", Width = 100 };
            btRemover = new Button { Name = "btRemover", Text = "Excluir linha", Width = 100 };
            btSelecionarConta = new Button { Name = "btSelecionarConta", Text = "Selecionar conta", Width = 120 };
            lbDiferenca = new Label { AutoSize = true, ForeColor = Color.Red, Padding = new Padding(8, 8, 0, 0) };
            var linhas = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, Padding = new Padding(4) };
            linhas.Controls.AddRange(new Control[] { btAdicionar, btRemover, btSelecionarConta, lbDiferenca });

            Controls.Add(grid);
            Controls.Add(topo);
            Controls.Add(linhas);
            Controls.Add(ViewPadrao.PainelDeBotoes(this, Valida));
            btOk = (Button)AcceptButton;
        }

        #endregion
    }
}
