/*
 * Lists NF-e distribution summaries for a chosen company and date range and forwards each toolbar
 * action to the view model with the indexes of the selected grid rows. The view model calls back
 * through IDistribuicaoDeNFesView to open the note editor, the justification prompt and the WPF
 * document-recovery window. Two drop-downs are built at load time: manifestation types with their
 * code in Tag, and filters with one item per grid column, with the column's DataPropertyName in
 * Tag. Sorting and filtering are done by the view model on Resumos, not by the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;
using Constants.VO;
using DataTransfer.DTO;
using Facilities.classes;
using GRBase.generico;
using ValnoVia.Interfaces;
using ValnoVia.ViewModels;

namespace ValnoVia.Views
{
    public class DistribuicaoDeNFesView : GenericFormChild, IDistribuicaoDeNFesView
    {
        private readonly DistribuicaoDeNFesViewModel viewModel;
        private ToolStrip toolBar;
        private ToolStripButton btAtualizar;
        private ToolStripButton btBaixarDistribuicao;
        private ToolStripButton btImportarXml;
        private ToolStripButton btConsultarDanfe;
        private ToolStripDropDownButton btManifestar;
        private ToolStripButton btCopiarChave;
        private ToolStripButton btEnviarXmls;
        private ToolStripButton btRecuperarDocumentos;
        private ToolStripDropDownButton btFiltrar;
        private FlowLayoutPanel pnlFiltro;
        private ComboBox cbEmpresa;
        private TextBox txDataInicial;
        private TextBox txDataFinal;
        private Button btAplicar;
        private Button btCancelar;
        private TextBox txBusca;
        private DataGridView grid;

        public DistribuicaoDeNFesView(NotasFiscaisDeComprasViewModel notasFiscaisDeComprasViewModel)
        {
            InitializeComponent();
            viewModel = new DistribuicaoDeNFesViewModel(this, notasFiscaisDeComprasViewModel);
        }

        /// <summary>
        /// True only when the editor closes with OK.
        /// </summary>
        public bool EditaNota(NotaFiscalDeCompraDTO nota, bool modoConsulta)
        {
            using (var view = new NotaFiscalDeCompraView(nota, modoConsulta))
                return view.ShowDialog(this) == DialogResult.OK;
        }

        /// <summary>
        /// Returns null when the prompt is cancelled, so the caller can tell a cancel from an empty
        /// justification.
        /// </summary>
        public string EditaJustificativa()
        {
            using (var view = new JustificativaDeOperacaoNFeNaoRealizadaView())
                return view.ShowDialog(this) == DialogResult.OK ? view.Justificativa : null;
        }

        public bool RecuperaDocumentos(int idEmpresa, List<string> nsusAusentes)
        {
            return abreRecuperacaoDeDocumentos(idEmpresa, nsusAusentes);
        }

        // WPF is loaded only here, when the window is opened.
        private bool abreRecuperacaoDeDocumentos(int idEmpresa, List<string> nsusAusentes)
        {
            var view = new RecuperacaoDeDocumentosView(idEmpresa, nsusAusentes);
            // Setting this form's handle as owner keeps the WPF dialog modal over it. A null
            // dialog result counts as false.
            new WindowInteropHelper(view) { Owner = Handle };
            return view.ShowDialog().GetValueOrDefault();
        }

        private void atribuiDataBindings()
        {
            // Member names are set before DataSource, so the list binds with them already in
            // place.
            cbEmpresa.DisplayMember = nameof(EmpresaDTO.Nome);
            cbEmpresa.ValueMember = nameof(EmpresaDTO.Id);
            cbEmpresa.DataSource = viewModel.Empresas;
            // The company pushes immediately; the dates push only on validation, which
            // btAplicar_Click forces before applying.
            cbEmpresa.DataBindings.Add("SelectedValue", viewModel, nameof(viewModel.IdEmpresa), false, DataSourceUpdateMode.OnPropertyChanged);
            txDataInicial.DataBindings.Add("Text", viewModel, nameof(viewModel.DataInicial), false, DataSourceUpdateMode.OnValidation);
            txDataFinal.DataBindings.Add("Text", viewModel, nameof(viewModel.DataFinal), false, DataSourceUpdateMode.OnValidation);
            // Aplicar and Cancelar visibility follow IsBotoesDoFiltroVisiveis one way.
            btAplicar.DataBindings.Add("Visible", viewModel, nameof(viewModel.IsBotoesDoFiltroVisiveis), false, DataSourceUpdateMode.Never);
            btCancelar.DataBindings.Add("Visible", viewModel, nameof(viewModel.IsBotoesDoFiltroVisiveis), false, DataSourceUpdateMode.Never);
            txBusca.DataBindings.Add("Text", viewModel, nameof(viewModel.ArgumentoBusca), false, DataSourceUpdateMode.OnPropertyChanged);
            grid.DataSource = viewModel.Resumos;
        }

        /// <summary>
        /// Each call appends four more manifestation items; Load calls it once.
        /// </summary>
        public override void AtribuiPermissoes()
        {
            btBaixarDistribuicao.Enabled = viewModel.IsDownloadDeDistribuicoesHabilitado;
            btImportarXml.Enabled = viewModel.IsImportacaoDeXmlHabilitada;
            btConsultarDanfe.Enabled = viewModel.IsImportacaoDeXmlHabilitada;
            btEnviarXmls.Enabled = viewModel.IsEnvioDeXmlsHabilitado;
            btRecuperarDocumentos.Enabled = viewModel.IsRecuperacaoDeDocumentosHabilitada;
            manifestacao(TipoDeManifestacaoDoDestinatarioVO.Confirmacao, viewModel.IsManifestarConfirmacaoHabilitado);
            manifestacao(TipoDeManifestacaoDoDestinatarioVO.Ciencia, viewModel.IsManifestarCienciaHabilitado);
            manifestacao(TipoDeManifestacaoDoDestinatarioVO.Desconhecimento, viewModel.IsManifestarDesconhecimentoHabilitado);
            manifestacao(TipoDeManifestacaoDoDestinatarioVO.OperacaoNaoRealizada, viewModel.IsManifestarOperacaoNaoRealizadaHabilitado);
        }

        private void manifestacao(TipoDeManifestacaoDoDestinatarioVO tipo, bool habilitada)
        {
            // The click handler unboxes Tag with an (int) cast, so Codigo must be an int.
            btManifestar.DropDownItems.Add(new ToolStripMenuItem(tipo.Nome) { Tag = tipo.Codigo, Enabled = habilitada });
        }

        /// <summary>
        /// The indexes refer to positions in Resumos, because the grid is bound to that list and
        /// never sorts itself.
        /// </summary>
        private int[] selecionados() => DataGridFacilities.SelectedIndexes(grid);

        private void view_Load(object sender, EventArgs e)
        {
            atribuiDataBindings();
            AtribuiPermissoes();
            // Multi-line headers become single-line menu text. Tag carries the property name that
            // FiltroAtivado and FiltraResumos receive.
            foreach (DataGridViewColumn coluna in grid.Columns)
                btFiltrar.DropDownItems.Add(coluna.HeaderText.Replace('\n', ' ')).Tag = coluna.DataPropertyName;
        }

        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets F5 reach the form even when the grid has focus.
            if (e.KeyCode == Keys.F5) viewModel.Atualiza();
        }

        private void btAtualizar_Click(object sender, EventArgs e) => viewModel.Atualiza();

        private void btBaixarDistribuicao_Click(object sender, EventArgs e) => viewModel.BaixaDistribuicao();

        private void btImportarXml_Click(object sender, EventArgs e) => viewModel.ImportaXml(selecionados());

        private void btConsultarDanfe_Click(object sender, EventArgs e) => viewModel.ConsultaDanfe(selecionados());

        private void btManifestar_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The menu is closed before the view model runs.
            btManifestar.HideDropDown();
            viewModel.EnviaManifestacao(selecionados(), (int)e.ClickedItem.Tag);
        }

        private void btCopiarChave_Click(object sender, EventArgs e)
        {
            try
            {
                viewModel.CopiaChaveDeAcesso(selecionados());
            }
            // The view model uses the WPF clipboard; where WPF is absent (Mono) the key goes through the WinForms one.
            catch (Exception x) when (x is FileNotFoundException || x is TypeLoadException)
            {
                // The fallback copies only the first selected row's key and copies nothing when no
                // row is selected. The true argument keeps the data after the application exits.
                var indices = selecionados();
                if (indices.Any()) Clipboard.SetDataObject(viewModel.Resumos[indices.First()].ChaveDeAcesso, true);
            }
        }

        private void btEnviarXmls_Click(object sender, EventArgs e)
        {
            // Cancelling the file dialog stores nothing.
            using (var dialogo = new OpenFileDialog { Filter = "Arquivos XML (*.xml)|*.xml", Multiselect = true, Title = "Enviar XMLs de NF-e" })
                if (dialogo.ShowDialog(this) == DialogResult.OK)
                    viewModel.ArmazenaXmls(dialogo.FileNames);
        }

        private void btRecuperarDocumentos_Click(object sender, EventArgs e) => viewModel.RecuperaDocumentos();

        private void btFiltrar_DropDownOpening(object sender, EventArgs e)
        {
            // Add(string) created these items as ToolStripMenuItem, so the cast holds; check marks
            // are refreshed from the view model each time the menu opens.
            foreach (ToolStripMenuItem item in btFiltrar.DropDownItems)
                item.Checked = viewModel.FiltroAtivado(item.Tag as string);
        }

        private void btFiltrar_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            btFiltrar.HideDropDown();
            viewModel.FiltraResumos(e.ClickedItem.Tag as string);
        }

        private void btAplicar_Click(object sender, EventArgs e)
        {
            // Pushes the typed dates into the view model first; the filters are applied even if
            // validation fails.
            ValidateChildren();
            viewModel.AplicaFiltros();
        }

        private void btCancelar_Click(object sender, EventArgs e) => viewModel.CancelaFiltros();

        private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // With Programmatic sort mode the grid only reports the click; the view model reorders
            // Resumos.
            viewModel.OrdenaResumos(grid.Columns[e.ColumnIndex].DataPropertyName);
        }

        private void grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The bounds check skips rows that have no summary behind them.
            if (e.RowIndex >= 0 && e.RowIndex < viewModel.Resumos.Count)
                e.CellStyle.ForeColor = viewModel.Resumos[e.RowIndex].Cor;
        }

        private void InitializeComponent()
        {
            toolBar = new ToolStrip();
            btAtualizar = new ToolStripButton("Atualizar");
            btBaixarDistribuicao = new ToolStripButton("Baixar distribuição");
            btImportarXml = new ToolStripButton("Importar XML");
            btConsultarDanfe = new ToolStripButton("Consultar DANFE");
            btManifestar = new ToolStripDropDownButton("Manifestar");
            btCopiarChave = new ToolStripButton("Copiar chave");
            btEnviarXmls = new ToolStripButton("Enviar XMLs");
            btRecuperarDocumentos = new ToolStripButton("Recuperar documentos");
            btFiltrar = new ToolStripDropDownButton("Filtrar");
            pnlFiltro = new FlowLayoutPanel();
            cbEmpresa = new ComboBox();
            txDataInicial = new TextBox();
            txDataFinal = new TextBox();
            btAplicar = new Button();
            btCancelar = new Button();
            txBusca = new TextBox();
            grid = new DataGridView();
            toolBar.SuspendLayout();
            pnlFiltro.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)grid).BeginInit();
            SuspendLayout();
            toolBar.GripStyle = ToolStripGripStyle.Hidden;
            toolBar.Items.AddRange(new ToolStripItem[] { btAtualizar, new ToolStripSeparator(), btBaixarDistribuicao, btImportarXml, btConsultarDanfe, btManifestar, btCopiarChave, new ToolStripSeparator(), btEnviarXmls, btRecuperarDocumentos, new ToolStripSeparator(), btFiltrar });
            toolBar.Name = "toolBar";
            btAtualizar.Click += btAtualizar_Click;
            btBaixarDistribuicao.Click += btBaixarDistribuicao_Click;
            btImportarXml.Click += btImportarXml_Click;
            btConsultarDanfe.Click += btConsultarDanfe_Click;
            btManifestar.DropDownItemClicked += btManifestar_DropDownItemClicked;
            btCopiarChave.Click += btCopiarChave_Click;
            btEnviarXmls.Click += btEnviarXmls_Click;
            btRecuperarDocumentos.Click += btRecuperarDocumentos_Click;
            btFiltrar.DropDownOpening += btFiltrar_DropDownOpening;
            btFiltrar.DropDownItemClicked += btFiltrar_DropDownItemClicked;
            pnlFiltro.AutoSize = true;
            pnlFiltro.Dock = DockStyle.Top;
            pnlFiltro.Padding = new Padding(4);
            pnlFiltro.WrapContents = false;
            pnlFiltro.Controls.Add(rotulo("Empresa:"));
            cbEmpresa.DropDownStyle = ComboBoxStyle.DropDownList;
            cbEmpresa.Name = "cbEmpresa";
            cbEmpresa.Width = 220;
            pnlFiltro.Controls.Add(cbEmpresa);
            pnlFiltro.Controls.Add(rotulo("Recebimento de:"));
            txDataInicial.Name = "txDataInicial";
            txDataInicial.Width = 80;
            pnlFiltro.Controls.Add(txDataInicial);
            pnlFiltro.Controls.Add(rotulo("até"));
            txDataFinal.Name = "txDataFinal";
            txDataFinal.Width = 80;
            pnlFiltro.Controls.Add(txDataFinal);
            btAplicar.Name = "btAplicar";
            btAplicar.Text = "Aplicar";
            btAplicar.Click += btAplicar_Click;
            pnlFiltro.Controls.Add(btAplicar);
            btCancelar.Name = "btCancelar";
            btCancelar.Text = "Cancelar";
            btCancelar.Click += btCancelar_Click;
            pnlFiltro.Controls.Add(btCancelar);
            pnlFiltro.Controls.Add(rotulo("Localizar:"));
            txBusca.Name = "txBusca";
            txBusca.Width = 180;
            pnlFiltro.Controls.Add(txBusca);
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.AutoGenerateColumns = false;
            grid.BackgroundColor = System.Drawing.Color.White;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("DataDoRecebimento", "Recebimento", "dd/MM/yyyy HH:mm", DataGridViewContentAlignment.MiddleCenter, 105),
                DataGridFacilities.Coluna("DataDeEntrada", "Entrada", "dd/MM/yyyy", DataGridViewContentAlignment.MiddleCenter, 75),
                DataGridFacilities.Coluna("NumeroESerieNotaFiscal", "Nota/Série", null, DataGridViewContentAlignment.MiddleCenter, 75),
                DataGridFacilities.Coluna("CnpjCpf", "CNPJ/CPF do emitente", null, DataGridViewContentAlignment.MiddleCenter, 120),
                DataGridFacilities.Coluna("RazaoSocial", "Emitente", null, DataGridViewContentAlignment.MiddleLeft, 0),
                DataGridFacilities.Coluna("TipoDeOperacao", "Operação", null, DataGridViewContentAlignment.MiddleCenter, 60),
                DataGridFacilities.Coluna("Valor", "Valor", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 90),
                DataGridFacilities.Coluna("SituacaoNFe", "Situação", null, DataGridViewContentAlignment.MiddleCenter, 75),
                DataGridFacilities.Coluna("Manifestacao", "Manifestação", null, DataGridViewContentAlignment.MiddleLeft, 150),
                DataGridFacilities.Coluna("NaturezaDaOperacao", "Natureza da operação", null, DataGridViewContentAlignment.MiddleLeft, 150),
                DataGridFacilities.Coluna("InscricaoEstadualDestinatario", "IE do destinatário", null, DataGridViewContentAlignment.MiddleCenter, 95),
                DataGridFacilities.Coluna("ChaveDeAcesso", "Chave de acesso", null, DataGridViewContentAlignment.MiddleCenter, 290)});
            foreach (DataGridViewColumn coluna in grid.Columns)
                coluna.SortMode = DataGridViewColumnSortMode.Programmatic;
            // The filling column keeps a readable width when the others already exceed the grid's.
            grid.Columns["RazaoSocial"].MinimumWidth = 200;
            grid.Dock = DockStyle.Fill;
            grid.Name = "grid";
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.RowTemplate.Height = 18;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.ColumnHeaderMouseClick += grid_ColumnHeaderMouseClick;
            grid.CellFormatting += grid_CellFormatting;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1100, 520);
            Controls.Add(grid);
            Controls.Add(pnlFiltro);
            Controls.Add(toolBar);
            Font = new System.Drawing.Font("Tahoma", 8.25F);
            KeyPreview = true;
            Name = "DistribuicaoDeNFesView";
            Text = "Distribuição de NF-es";
            Load += view_Load;
            KeyDown += view_KeyDown;
            toolBar.ResumeLayout(false);
            toolBar.PerformLayout();
            pnlFiltro.ResumeLayout(false);
            pnlFiltro.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)grid).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// AutoSize labels placed between the filter strip's controls.
        /// </summary>
        private static Label rotulo(string texto) => new Label { Text = texto, AutoSize = true, Margin = new Padding(6, 7, 2, 0) };
    }
}
