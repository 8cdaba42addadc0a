namespace ValnoVia
{
    partial class FListaFretesDeCompras
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FListaFretesDeCompras));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle18 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle22 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.cbListar = new System.Windows.Forms.ComboBox();
            this.grid = new System.Windows.Forms.DataGridView();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.toolBar = new System.Windows.Forms.ToolStrip();
            this.btAutorizarPagamento = new System.Windows.Forms.ToolStripButton();
            this.btCancelarAutorizacao = new System.Windows.Forms.ToolStripButton();
            this.tsSeparadorLiquidarFrete = new System.Windows.Forms.ToolStripSeparator();
            this.btFiltrar = new System.Windows.Forms.ToolStripDropDownButton();
            this.btAtualizar = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btExportar = new System.Windows.Forms.ToolStripDropDownButton();
            this.mnExportarParaExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.mnExportarParaPdf = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.btMaisAcoes = new System.Windows.Forms.ToolStripDropDownButton();
            this.mnConsultarLancamentoContabil = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnSelecionarColunas = new System.Windows.Forms.ToolStripMenuItem();
            this.mnConsultarLog = new System.Windows.Forms.ToolStripMenuItem();
            this.Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataDeEntrada = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NumeroDoConhecimento = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NumeroNotaFiscal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDaEmpresa = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomesDosLocaisDeArmazenagem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDoFornecedor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDaTransportadora = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CpfCnpjDaTransportadora = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDoMotorista = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PlacaDoVeiculo1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDaContaContabil = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDoCentroDeCustos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PesoLiquido = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorPorTonelada = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorTotalBruto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PesoBaseDesconto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PrecoDesconto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorDesconto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorTotalLiquido = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataFechamento = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IdAutorizacaoDePagamento = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.toolBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "filter.png");
            // 
            // cbListar
            // 
            this.cbListar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbListar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbListar.FormattingEnabled = true;
            this.cbListar.Items.AddRange(new object[] {
            "Listar apenas fretes sem pagamento autorizado",
            "Listar apenas fretes com pagamento autorizado",
            "Listar todos os fretes"});
            this.cbListar.Location = new System.Drawing.Point(699, 15);
            this.cbListar.Name = "cbListar";
            this.cbListar.Size = new System.Drawing.Size(328, 21);
            this.cbListar.TabIndex = 4;
            this.cbListar.SelectionChangeCommitted += new System.EventHandler(this.cbListar_SelectionChangeCommitted);
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToOrderColumns = true;
            this.grid.AllowUserToResizeRows = false;
            this.grid.AutoGenerateColumns = false;
            this.grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            this.grid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grid.ColumnHeadersHeight = 45;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Id,
            this.DataDeEntrada,
            this.NumeroDoConhecimento,
            this.NumeroNotaFiscal,
            this.NomeDaEmpresa,
            this.NomesDosLocaisDeArmazenagem,
            this.NomeDoFornecedor,
            this.NomeDaTransportadora,
            this.CpfCnpjDaTransportadora,
            this.NomeDoMotorista,
            this.PlacaDoVeiculo1,
            this.NomeDaContaContabil,
            this.NomeDoCentroDeCustos,
            this.PesoLiquido,
            this.ValorPorTonelada,
            this.ValorTotalBruto,
            this.PesoBaseDesconto,
            this.PrecoDesconto,
            this.ValorDesconto,
            this.ValorTotalLiquido,
            this.DataFechamento,
            this.IdAutorizacaoDePagamento});
            this.grid.DataSource = this.bindingSource;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grid.DefaultCellStyle = dataGridViewCellStyle2;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.GridColor = System.Drawing.SystemColors.ControlLight;
            this.grid.Location = new System.Drawing.Point(0, 50);
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.RowHeadersVisible = false;
            this.grid.RowTemplate.Height = 18;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grid.ShowCellToolTips = false;
            this.grid.ShowEditingIcon = false;
            this.grid.Size = new System.Drawing.Size(1030, 297);
            this.grid.StandardTab = true;
            this.grid.TabIndex = 0;
            this.grid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.grid_ColumnHeaderMouseClick);
            this.grid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.grid_CellPainting);
            this.grid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.grid_CellFormatting);
            // 
            // toolBar
            // 
            this.toolBar.AutoSize = false;
            this.toolBar.BackColor = System.Drawing.Color.LightSteelBlue;
            this.toolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btAutorizarPagamento,
            this.btCancelarAutorizacao,
            this.tsSeparadorLiquidarFrete,
            this.btFiltrar,
            this.btAtualizar,
            this.toolStripSeparator1,
            this.btExportar,
            this.toolStripSeparator4,
            this.btMaisAcoes});
            this.toolBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.MinimumSize = new System.Drawing.Size(0, 50);
            this.toolBar.Name = "toolBar";
            this.toolBar.Padding = new System.Windows.Forms.Padding(4);
            this.toolBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolBar.Size = new System.Drawing.Size(1030, 50);
            this.toolBar.TabIndex = 1;
            this.toolBar.TabStop = true;
            // 
            // btAutorizarPagamento
            // 
            this.btAutorizarPagamento.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btAutorizarPagamento.Image = ((System.Drawing.Image)(resources.GetObject("btAutorizarPagamento.Image")));
            this.btAutorizarPagamento.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btAutorizarPagamento.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btAutorizarPagamento.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.btAutorizarPagamento.Name = "btAutorizarPagamento";
            this.btAutorizarPagamento.Size = new System.Drawing.Size(58, 41);
            this.btAutorizarPagamento.Text = "Autorizar";
            this.btAutorizarPagamento.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btAutorizarPagamento.ToolTipText = "Autorizar pagamento";
            this.btAutorizarPagamento.Click += new System.EventHandler(this.btAutorizarPagamento_Click);
            // 
            // btCancelarAutorizacao
            // 
            this.btCancelarAutorizacao.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btCancelarAutorizacao.Image = ((System.Drawing.Image)(resources.GetObject("btCancelarAutorizacao.Image")));
            this.btCancelarAutorizacao.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btCancelarAutorizacao.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btCancelarAutorizacao.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.btCancelarAutorizacao.Name = "btCancelarAutorizacao";
            this.btCancelarAutorizacao.Size = new System.Drawing.Size(55, 41);
            this.btCancelarAutorizacao.Text = "Cancelar";
            this.btCancelarAutorizacao.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btCancelarAutorizacao.ToolTipText = "Cancelar autorização";
            this.btCancelarAutorizacao.Click += new System.EventHandler(this.btCancelarAutorizacao_Click);
            // 
            // tsSeparadorLiquidarFrete
            // 
            this.tsSeparadorLiquidarFrete.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.tsSeparadorLiquidarFrete.Name = "tsSeparadorLiquidarFrete";
            this.tsSeparadorLiquidarFrete.Size = new System.Drawing.Size(6, 41);
            // 
            // btFiltrar
            // 
            this.btFiltrar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btFiltrar.Image = ((System.Drawing.Image)(resources.GetObject("btFiltrar.Image")));
            this.btFiltrar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btFiltrar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btFiltrar.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.btFiltrar.Name = "btFiltrar";
            this.btFiltrar.Size = new System.Drawing.Size(50, 41);
            this.btFiltrar.Text = "Filtrar";
            this.btFiltrar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btFiltrar.ToolTipText = "Filtrar";
            this.btFiltrar.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.btFiltrar_DropDownItemClicked);
            this.btFiltrar.DropDownOpening += new System.EventHandler(this.btFiltrar_DropDownOpening);
            // 
            // btAtualizar
            // 
            this.btAtualizar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btAtualizar.Image = ((System.Drawing.Image)(resources.GetObject("btAtualizar.Image")));
            this.btAtualizar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btAtualizar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btAtualizar.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.btAtualizar.Name = "btAtualizar";
            this.btAtualizar.Size = new System.Drawing.Size(56, 41);
            this.btAtualizar.Text = "Atualizar";
            this.btAtualizar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btAtualizar.ToolTipText = "Atualizar (F5)";
            this.btAtualizar.Click += new System.EventHandler(this.btAtualizar_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 41);
            // 
            // btExportar
            // 
            this.btExportar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnExportarParaExcel,
            this.mnExportarParaPdf});
            this.btExportar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btExportar.Image = global::ValnoVia.Properties.Resources.baseline_get_app_black_18dp;
            this.btExportar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btExportar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btExportar.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.btExportar.Name = "btExportar";
            this.btExportar.Size = new System.Drawing.Size(63, 41);
            this.btExportar.Text = "Exportar";
            this.btExportar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // mnExportarParaExcel
            // 
            this.mnExportarParaExcel.Image = global::ValnoVia.Properties.Resources.page_white_excel;
            this.mnExportarParaExcel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnExportarParaExcel.Name = "mnExportarParaExcel";
            this.mnExportarParaExcel.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.mnExportarParaExcel.Size = new System.Drawing.Size(180, 22);
            this.mnExportarParaExcel.Text = "Excel";
            this.mnExportarParaExcel.Click += new System.EventHandler(this.mnExportarParaExcel_Click);
            // 
            // mnExportarParaPdf
            // 
            this.mnExportarParaPdf.Image = global::ValnoVia.Properties.Resources.page_white_acrobat;
            this.mnExportarParaPdf.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnExportarParaPdf.Name = "mnExportarParaPdf";
            this.mnExportarParaPdf.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.mnExportarParaPdf.Size = new System.Drawing.Size(180, 22);
            this.mnExportarParaPdf.Text = "Pdf";
            this.mnExportarParaPdf.Click += new System.EventHandler(this.mnExportarParaPdf_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 41);
            // 
            // btMaisAcoes
            // 
            this.btMaisAcoes.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnConsultarLancamentoContabil,
            this.toolStripMenuItem1,
            this.mnSelecionarColunas,
            this.mnConsultarLog});
            this.btMaisAcoes.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btMaisAcoes.Image = global::ValnoVia.Properties.Resources.baseline_menu_black_18dp;
            this.btMaisAcoes.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btMaisAcoes.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btMaisAcoes.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.btMaisAcoes.Name = "btMaisAcoes";
            this.btMaisAcoes.Size = new System.Drawing.Size(77, 41);
            this.btMaisAcoes.Text = "Mais Ações";
            this.btMaisAcoes.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // mnConsultarLancamentoContabil
            // 
            this.mnConsultarLancamentoContabil.Image = global::ValnoVia.Properties.Resources.application_form_magnify;
            this.mnConsultarLancamentoContabil.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnConsultarLancamentoContabil.Name = "mnConsultarLancamentoContabil";
            this.mnConsultarLancamentoContabil.Size = new System.Drawing.Size(241, 22);
            this.mnConsultarLancamentoContabil.Text = "Consultar lançamento contábil...";
            this.mnConsultarLancamentoContabil.Click += new System.EventHandler(this.mnConsultarLancamentoContabil_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(238, 6);
            // 
            // mnSelecionarColunas
            // 
            this.mnSelecionarColunas.Image = global::ValnoVia.Properties.Resources.text_columns;
            this.mnSelecionarColunas.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnSelecionarColunas.Name = "mnSelecionarColunas";
            this.mnSelecionarColunas.Size = new System.Drawing.Size(241, 22);
            this.mnSelecionarColunas.Text = "Selecionar colunas...";
            this.mnSelecionarColunas.Click += new System.EventHandler(this.mnSelecionarColunas_Click);
            // 
            // mnConsultarLog
            // 
            this.mnConsultarLog.Image = global::ValnoVia.Properties.Resources.script;
            this.mnConsultarLog.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnConsultarLog.Name = "mnConsultarLog";
            this.mnConsultarLog.Size = new System.Drawing.Size(241, 22);
            this.mnConsultarLog.Text = "Consultar log...";
            this.mnConsultarLog.Click += new System.EventHandler(this.mnConsultarLog_Click);
            // 
            // Id
            // 
            this.Id.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Id.DataPropertyName = "Id";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.Format = "#";
            this.Id.DefaultCellStyle = dataGridViewCellStyle3;
            this.Id.HeaderText = "Sequência";
            this.Id.Name = "Id";
            this.Id.ReadOnly = true;
            this.Id.Width = 70;
            // 
            // DataDeEntrada
            // 
            this.DataDeEntrada.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.DataDeEntrada.DataPropertyName = "DataDeEntrada";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.Format = "dd/MM/yyyy";
            dataGridViewCellStyle4.NullValue = null;
            this.DataDeEntrada.DefaultCellStyle = dataGridViewCellStyle4;
            this.DataDeEntrada.HeaderText = "Data_Entrada";
            this.DataDeEntrada.Name = "DataDeEntrada";
            this.DataDeEntrada.ReadOnly = true;
            this.DataDeEntrada.Width = 70;
            // 
            // NumeroDoConhecimento
            // 
            this.NumeroDoConhecimento.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.NumeroDoConhecimento.DataPropertyName = "NumeroDoConhecimento";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.Format = "#";
            this.NumeroDoConhecimento.DefaultCellStyle = dataGridViewCellStyle5;
            this.NumeroDoConhecimento.HeaderText = "Conhecimento";
            this.NumeroDoConhecimento.Name = "NumeroDoConhecimento";
            this.NumeroDoConhecimento.ReadOnly = true;
            this.NumeroDoConhecimento.Width = 80;
            // 
            // NumeroNotaFiscal
            // 
            this.NumeroNotaFiscal.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.NumeroNotaFiscal.DataPropertyName = "NumeroNotaFiscal";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.Format = "#";
            this.NumeroNotaFiscal.DefaultCellStyle = dataGridViewCellStyle6;
            this.NumeroNotaFiscal.HeaderText = "Nota_Fiscal";
            this.NumeroNotaFiscal.MinimumWidth = 60;
            this.NumeroNotaFiscal.Name = "NumeroNotaFiscal";
            this.NumeroNotaFiscal.ReadOnly = true;
            this.NumeroNotaFiscal.Width = 70;
            // 
            // NomeDaEmpresa
            // 
            this.NomeDaEmpresa.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.NomeDaEmpresa.DataPropertyName = "NomeDaEmpresa";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.NomeDaEmpresa.DefaultCellStyle = dataGridViewCellStyle7;
            this.NomeDaEmpresa.HeaderText = "Destinatário";
            this.NomeDaEmpresa.Name = "NomeDaEmpresa";
            this.NomeDaEmpresa.ReadOnly = true;
            this.NomeDaEmpresa.Width = 200;
            // 
            // NomesDosLocaisDeArmazenagem
            // 
            this.NomesDosLocaisDeArmazenagem.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.NomesDosLocaisDeArmazenagem.DataPropertyName = "NomesDosLocaisDeArmazenagem";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.NomesDosLocaisDeArmazenagem.DefaultCellStyle = dataGridViewCellStyle8;
            this.NomesDosLocaisDeArmazenagem.HeaderText = "Local de Destino";
            this.NomesDosLocaisDeArmazenagem.Name = "NomesDosLocaisDeArmazenagem";
            this.NomesDosLocaisDeArmazenagem.ReadOnly = true;
            this.NomesDosLocaisDeArmazenagem.Width = 200;
            // 
            // NomeDoFornecedor
            // 
            this.NomeDoFornecedor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.NomeDoFornecedor.DataPropertyName = "NomeDoFornecedor";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.NomeDoFornecedor.DefaultCellStyle = dataGridViewCellStyle9;
            this.NomeDoFornecedor.HeaderText = "Fornecedor";
            this.NomeDoFornecedor.Name = "NomeDoFornecedor";
            this.NomeDoFornecedor.ReadOnly = true;
            this.NomeDoFornecedor.Width = 300;
            // 
            // NomeDaTransportadora
            // 
            this.NomeDaTransportadora.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.NomeDaTransportadora.DataPropertyName = "NomeDaTransportadora";
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.NomeDaTransportadora.DefaultCellStyle = dataGridViewCellStyle10;
            this.NomeDaTransportadora.HeaderText = "Transportadora";
            this.NomeDaTransportadora.Name = "NomeDaTransportadora";
            this.NomeDaTransportadora.ReadOnly = true;
            this.NomeDaTransportadora.Width = 250;
            // 
            // CpfCnpjDaTransportadora
            // 
            this.CpfCnpjDaTransportadora.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.CpfCnpjDaTransportadora.DataPropertyName = "CpfCnpjDaTransportadora";
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.CpfCnpjDaTransportadora.DefaultCellStyle = dataGridViewCellStyle11;
            this.CpfCnpjDaTransportadora.HeaderText = "CNPJ/CPF";
            this.CpfCnpjDaTransportadora.Name = "CpfCnpjDaTransportadora";
            this.CpfCnpjDaTransportadora.ReadOnly = true;
            this.CpfCnpjDaTransportadora.Width = 80;
            // 
            // NomeDoMotorista
            // 
            this.NomeDoMotorista.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.NomeDoMotorista.DataPropertyName = "NomeDoMotorista";
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.NomeDoMotorista.DefaultCellStyle = dataGridViewCellStyle12;
            this.NomeDoMotorista.HeaderText = "Motorista";
            this.NomeDoMotorista.Name = "NomeDoMotorista";
            this.NomeDoMotorista.ReadOnly = true;
            this.NomeDoMotorista.Width = 250;
            // 
            // PlacaDoVeiculo1
            // 
            this.PlacaDoVeiculo1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.PlacaDoVeiculo1.DataPropertyName = "PlacaDoVeiculo1";
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.PlacaDoVeiculo1.DefaultCellStyle = dataGridViewCellStyle13;
            this.PlacaDoVeiculo1.HeaderText = "Placa_Veículo";
            this.PlacaDoVeiculo1.Name = "PlacaDoVeiculo1";
            this.PlacaDoVeiculo1.ReadOnly = true;
            this.PlacaDoVeiculo1.Width = 80;
            // 
            // NomeDaContaContabil
            // 
            this.NomeDaContaContabil.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.NomeDaContaContabil.DataPropertyName = "NomeDaContaContabil";
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.NomeDaContaContabil.DefaultCellStyle = dataGridViewCellStyle14;
            this.NomeDaContaContabil.HeaderText = "Conta Débito";
            this.NomeDaContaContabil.Name = "NomeDaContaContabil";
            this.NomeDaContaContabil.ReadOnly = true;
            this.NomeDaContaContabil.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.NomeDaContaContabil.Width = 68;
            // 
            // NomeDoCentroDeCustos
            // 
            this.NomeDoCentroDeCustos.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.NomeDoCentroDeCustos.DataPropertyName = "NomeDoCentroDeCustos";
            dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.NomeDoCentroDeCustos.DefaultCellStyle = dataGridViewCellStyle15;
            this.NomeDoCentroDeCustos.HeaderText = "Centro de Custos";
            this.NomeDoCentroDeCustos.Name = "NomeDoCentroDeCustos";
            this.NomeDoCentroDeCustos.ReadOnly = true;
            this.NomeDoCentroDeCustos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.NomeDoCentroDeCustos.Width = 58;
            // 
            // PesoLiquido
            // 
            this.PesoLiquido.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.PesoLiquido.DataPropertyName = "PesoLiquido";
            dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle16.Format = "#,##0";
            dataGridViewCellStyle16.NullValue = null;
            this.PesoLiquido.DefaultCellStyle = dataGridViewCellStyle16;
            this.PesoLiquido.HeaderText = "Peso_Líquido_(Kg)";
            this.PesoLiquido.MinimumWidth = 80;
            this.PesoLiquido.Name = "PesoLiquido";
            this.PesoLiquido.ReadOnly = true;
            this.PesoLiquido.Width = 90;
            // 
            // ValorPorTonelada
            // 
            this.ValorPorTonelada.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValorPorTonelada.DataPropertyName = "ValorPorTonelada";
            dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle17.Format = "#,##0.00";
            dataGridViewCellStyle17.NullValue = null;
            this.ValorPorTonelada.DefaultCellStyle = dataGridViewCellStyle17;
            this.ValorPorTonelada.HeaderText = "Tarifa (R$/ton)";
            this.ValorPorTonelada.Name = "ValorPorTonelada";
            this.ValorPorTonelada.ReadOnly = true;
            this.ValorPorTonelada.Width = 80;
            // 
            // ValorTotalBruto
            // 
            this.ValorTotalBruto.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValorTotalBruto.DataPropertyName = "ValorTotalBruto";
            dataGridViewCellStyle18.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle18.Format = "#,##0.00";
            dataGridViewCellStyle18.NullValue = null;
            this.ValorTotalBruto.DefaultCellStyle = dataGridViewCellStyle18;
            this.ValorTotalBruto.HeaderText = "Valor_Bruto_(R$)";
            this.ValorTotalBruto.MinimumWidth = 90;
            this.ValorTotalBruto.Name = "ValorTotalBruto";
            this.ValorTotalBruto.ReadOnly = true;
            // 
            // PesoBaseDesconto
            // 
            this.PesoBaseDesconto.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.PesoBaseDesconto.DataPropertyName = "PesoBaseDesconto";
            dataGridViewCellStyle19.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle19.Format = "#,##0.00";
            this.PesoBaseDesconto.DefaultCellStyle = dataGridViewCellStyle19;
            this.PesoBaseDesconto.HeaderText = "Peso_Descontado_(Kg)";
            this.PesoBaseDesconto.Name = "PesoBaseDesconto";
            this.PesoBaseDesconto.ReadOnly = true;
            this.PesoBaseDesconto.Width = 80;
            // 
            // PrecoDesconto
            // 
            this.PrecoDesconto.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.PrecoDesconto.DataPropertyName = "PrecoDesconto";
            dataGridViewCellStyle20.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle20.Format = "#,##0.00####";
            this.PrecoDesconto.DefaultCellStyle = dataGridViewCellStyle20;
            this.PrecoDesconto.HeaderText = "Preço_Unitário_(R$/Kg)";
            this.PrecoDesconto.Name = "PrecoDesconto";
            this.PrecoDesconto.ReadOnly = true;
            this.PrecoDesconto.Width = 80;
            // 
            // ValorDesconto
            // 
            this.ValorDesconto.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValorDesconto.DataPropertyName = "ValorDesconto";
            dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle21.Format = "#,##0.00";
            this.ValorDesconto.DefaultCellStyle = dataGridViewCellStyle21;
            this.ValorDesconto.HeaderText = "Valor_Descontado_(R$)";
            this.ValorDesconto.Name = "ValorDesconto";
            this.ValorDesconto.ReadOnly = true;
            // 
            // ValorTotalLiquido
            // 
            this.ValorTotalLiquido.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValorTotalLiquido.DataPropertyName = "ValorTotalLiquido";
            dataGridViewCellStyle22.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle22.Format = "#,##0.00";
            this.ValorTotalLiquido.DefaultCellStyle = dataGridViewCellStyle22;
            this.ValorTotalLiquido.HeaderText = "Valor_Líquido_(R$)";
            this.ValorTotalLiquido.Name = "ValorTotalLiquido";
            this.ValorTotalLiquido.ReadOnly = true;
            // 
            // DataFechamento
            // 
            this.DataFechamento.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.DataFechamento.DataPropertyName = "DataFechamento";
            dataGridViewCellStyle23.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle23.Format = "dd/MM/yyyy";
            this.DataFechamento.DefaultCellStyle = dataGridViewCellStyle23;
            this.DataFechamento.HeaderText = "Data_Fechamento";
            this.DataFechamento.Name = "DataFechamento";
            this.DataFechamento.ReadOnly = true;
            this.DataFechamento.Width = 70;
            // 
            // IdAutorizacaoDePagamento
            // 
            this.IdAutorizacaoDePagamento.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IdAutorizacaoDePagamento.DataPropertyName = "IdAutorizacaoDePagamento";
            dataGridViewCellStyle24.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle24.Format = "#";
            dataGridViewCellStyle24.NullValue = null;
            this.IdAutorizacaoDePagamento.DefaultCellStyle = dataGridViewCellStyle24;
            this.IdAutorizacaoDePagamento.HeaderText = "Autorização";
            this.IdAutorizacaoDePagamento.Name = "IdAutorizacaoDePagamento";
            this.IdAutorizacaoDePagamento.ReadOnly = true;
            this.IdAutorizacaoDePagamento.Width = 80;
            // 
            // bindingSource
            // 
            this.bindingSource.DataSource = typeof(DataTransfer.DTO.FretesDeComprasDTO.Item);
            // 
            // FListaFretesDeCompras
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1030, 347);
            this.Controls.Add(this.cbListar);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.toolBar);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "FListaFretesDeCompras";
            this.Text = "054 - Fretes de compras";
            this.Load += new System.EventHandler(this.FListaFretesDeCompras_Load);
            this.Shown += new System.EventHandler(this.FListaFretesDeCompras_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FListaFretesDeCompras_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.toolBar.ResumeLayout(false);
            this.toolBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.ToolStrip toolBar;
        private System.Windows.Forms.DataGridView grid;
        private System.Windows.Forms.BindingSource bindingSource;
        private System.Windows.Forms.ToolStripSeparator tsSeparadorLiquidarFrete;
        private System.Windows.Forms.ToolStripButton btAtualizar;
        private System.Windows.Forms.ToolStripDropDownButton btFiltrar;
        public System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolStripButton btAutorizarPagamento;
        private System.Windows.Forms.ComboBox cbListar;
        private System.Windows.Forms.ToolStripButton btCancelarAutorizacao;
        private System.Windows.Forms.DataGridViewTextBoxColumn Id;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataDeEntrada;
        private System.Windows.Forms.DataGridViewTextBoxColumn NumeroDoConhecimento;
        private System.Windows.Forms.DataGridViewTextBoxColumn NumeroNotaFiscal;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDaEmpresa;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomesDosLocaisDeArmazenagem;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDoFornecedor;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDaTransportadora;
        private System.Windows.Forms.DataGridViewTextBoxColumn CpfCnpjDaTransportadora;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDoMotorista;
        private System.Windows.Forms.DataGridViewTextBoxColumn PlacaDoVeiculo1;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDaContaContabil;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDoCentroDeCustos;
        private System.Windows.Forms.DataGridViewTextBoxColumn PesoLiquido;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorPorTonelada;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorTotalBruto;
        private System.Windows.Forms.DataGridViewTextBoxColumn PesoBaseDesconto;
        private System.Windows.Forms.DataGridViewTextBoxColumn PrecoDesconto;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorDesconto;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorTotalLiquido;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataFechamento;
        private System.Windows.Forms.DataGridViewTextBoxColumn IdAutorizacaoDePagamento;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripDropDownButton btExportar;
        private System.Windows.Forms.ToolStripMenuItem mnExportarParaExcel;
        private System.Windows.Forms.ToolStripMenuItem mnExportarParaPdf;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripDropDownButton btMaisAcoes;
        private System.Windows.Forms.ToolStripMenuItem mnConsultarLancamentoContabil;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mnSelecionarColunas;
        private System.Windows.Forms.ToolStripMenuItem mnConsultarLog;
    }
}
