/*
 * Lists the gradings carried in the DTO with the detail of each one. At Load, each grading is
 * fetched from the server one call at a time and turned into a Linha row. A farm or table name
 * missing from the server's answer is looked up by id in local caches. A double-click or OK passes
 * a row index to seleciona, which indexes the same list the grid is bound to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.Caches;
using Facilities.classes;
using GRBase.generico;
using WebserviceClients.Services;

namespace ValnoVia.Views
{
    // Picks one of the crop's gradings not yet linked to an invoice item; each row shows the grading as the server keeps it.
    public class SelecaoDeClassificacaoDeProdutoView : GenericFormModal
    {
        private readonly ClassificacoesDeProdutosDTO classificacoes;
        /// <summary>
        /// Starts empty, so a load that fails leaves seleciona with no rows to select.
        /// </summary>
        private List<Linha> linhas = new List<Linha>();
        private DataGridView gridClassificacoes;
        private Button btOk, btCancelar;

        public SelecaoDeClassificacaoDeProdutoView(ClassificacoesDeProdutosDTO classificacoes) : base()
        {
            this.classificacoes = classificacoes;
            InitializeComponent();
        }

        public ClassificacoesDeProdutosDTO.Item ClassificacaoSelecionada { get; private set; }

        public class Linha
        {
            public ClassificacoesDeProdutosDTO.Item Item { get; set; }
            /// <summary>
            /// Reads through Item, so Item must be set on every Linha.
            /// </summary>
            public int Id => Item.Id;
            public DateTime? DataEHora { get; set; }
            public string NomeDaFazenda { get; set; }
            public string NomeDaTabela { get; set; }
            public int? QuantidadeBase { get; set; }
            public decimal? QuantidadeDesconto { get; set; }
        }

        private void view_Load(object sender, EventArgs e)
        {
            try
            {
                showWaitCursor();
                // Null Itens counts as no gradings. Each item costs one server call, so loading
                // grows with the number of items.
                linhas = (classificacoes.Itens ?? new List<ClassificacoesDeProdutosDTO.Item>()).Select(i =>
                {
                    var c = Graos.ConsultaClassificacaoDeProduto(Login.SessionId, i.Id);
                    // When the server returns null, every field but Item stays null, and the cache
                    // lookups compare against a null id, which matches nothing.
                    return new Linha
                    {
                        Item = i, DataEHora = c?.DataEHora, QuantidadeBase = c?.QuantidadeBase, QuantidadeDesconto = c?.QuantidadeDesconto,
                        NomeDaFazenda = c?.NomeDaFazenda ?? CacheLocal.Fazendas.FirstOrDefault(f => f.Id == c?.IdFazenda)?.Nome,
                        NomeDaTabela = c?.NomeDaTabela ?? CacheLocal.TabelasDeClassificacaoDeGraos.FirstOrDefault(t => t.Id == c?.IdTabela)?.Nome
                    };
                }).ToList();
                // Grid rows follow the order of linhas, which is what lets seleciona use a row
                // index.
                gridClassificacoes.DataSource = linhas;
            }
            catch (Exception ex) { showMessage(ex); }
            finally { showDefaultCursor(); }
        }

        private void seleciona(int indice)
        {
            // Ignores -1, which comes from a header double-click or from OK with no current cell.
            if (indice < 0 || indice >= linhas.Count) return;
            ClassificacaoSelecionada = linhas[indice].Item;
            Fecha(true);
        }

        /// <summary>
        /// The grid is added before the bottom panel, so the panel docks first and the grid fills
        /// the space left over.
        /// </summary>
        private void InitializeComponent()
        {
            gridClassificacoes = new DataGridView
            {
                Name = "gridClassificacoes", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true,
                RowHeadersVisible = false, MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = Color.White
            };
            gridClassificacoes.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("Id", "Número", null, DataGridViewContentAlignment.MiddleCenter, 60),
                DataGridFacilities.Coluna("DataEHora", "Data", "dd/MM/yyyy HH:mm", DataGridViewContentAlignment.MiddleCenter, 110),
                DataGridFacilities.Coluna("NomeDaFazenda", "Fazenda", null, DataGridViewContentAlignment.MiddleLeft, 0),
                DataGridFacilities.Coluna("NomeDaTabela", "Tabela", null, DataGridViewContentAlignment.MiddleLeft, 120),
                DataGridFacilities.Coluna("QuantidadeBase", "Quantidade", "#,##0", DataGridViewContentAlignment.MiddleRight, 80),
                DataGridFacilities.Coluna("QuantidadeDesconto", "Desconto", "#,##0", DataGridViewContentAlignment.MiddleRight, 80)});
            gridClassificacoes.CellDoubleClick += (s, e) => seleciona(e.RowIndex);
            btOk = new Button { Name = "btOk", Text = "OK", Width = 80 };
            btOk.Click += (s, e) => seleciona(gridClassificacoes.CurrentCell?.RowIndex ?? -1);
            btCancelar = new Button { Text = "Cancelar", Width = 80, DialogResult = DialogResult.Cancel };
            var pnlBotoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            pnlBotoes.Controls.Add(btCancelar);
            pnlBotoes.Controls.Add(btOk);
            AcceptButton = btOk;
            CancelButton = btCancelar;
            ClientSize = new Size(600, 280);
            Controls.Add(gridClassificacoes);
            Controls.Add(pnlBotoes);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SelecaoDeClassificacaoDeProdutoView";
            ShowIcon = false;
            Text = "Classificações de produtos sem vínculo";
            Load += view_Load;
        }
    }
}
