namespace ValnoVia
{
    partial class FIntegraNotaFiscalDeCompra
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FIntegraNotaFiscalDeCompra));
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
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lbSaldoAIntegrar = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.toolBar = new System.Windows.Forms.ToolStrip();
            this.btLancarEmContasAPagar = new System.Windows.Forms.ToolStripButton();
            this.btVincularContaAPagar = new System.Windows.Forms.ToolStripButton();
            this.btEditarContaAPagar = new System.Windows.Forms.ToolStripButton();
            this.btExcluirContaAPagar = new System.Windows.Forms.ToolStripButton();
            this.btDispensarLancamento = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btConsultar = new System.Windows.Forms.ToolStripButton();
            this.btAtualizar = new System.Windows.Forms.ToolStripButton();
            this.grid = new System.Windows.Forms.DataGridView();
            this.TipoDeIntegracao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Data = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataVencimento = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IdObjeto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorDaIntegracao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorDoObjeto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorPago = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SaldoAPagar = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.lbValorLiquido = new System.Windows.Forms.Label();
            this.lbNomeDoFornecedor = new System.Windows.Forms.Label();
            this.lbDataDeEntrada = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lbNumeroESerieNotaFiscal = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btFechar = new System.Windows.Forms.Button();
            this.panelPrincipal = new System.Windows.Forms.Panel();
            this.toolBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.panelPrincipal.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbSaldoAIntegrar
            // 
            this.lbSaldoAIntegrar.AutoSize = true;
            this.lbSaldoAIntegrar.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbSaldoAIntegrar.Location = new System.Drawing.Point(138, 119);
            this.lbSaldoAIntegrar.Name = "lbSaldoAIntegrar";
            this.lbSaldoAIntegrar.Size = new System.Drawing.Size(88, 13);
            this.lbSaldoAIntegrar.TabIndex = 16;
            this.lbSaldoAIntegrar.Text = "lbSaldoAIntegrar";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 119);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(111, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "Saldo a integrar (R$):";
            // 
            // toolBar
            // 
            this.toolBar.AutoSize = false;
            this.toolBar.BackColor = System.Drawing.Color.LightSteelBlue;
            this.toolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btLancarEmContasAPagar,
            this.btVincularContaAPagar,
            this.btEditarContaAPagar,
            this.btExcluirContaAPagar,
            this.btDispensarLancamento,
            this.toolStripSeparator1,
            this.btConsultar,
            this.btAtualizar});
            this.toolBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolBar.Location = new System.Drawing.Point(21, 144);
            this.toolBar.MinimumSize = new System.Drawing.Size(0, 38);
            this.toolBar.Name = "toolBar";
            this.toolBar.Padding = new System.Windows.Forms.Padding(6);
            this.toolBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolBar.Size = new System.Drawing.Size(851, 38);
            this.toolBar.TabIndex = 14;
            // 
            // btLancarEmContasAPagar
            // 
            this.btLancarEmContasAPagar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btLancarEmContasAPagar.Image = ((System.Drawing.Image)(resources.GetObject("btLancarEmContasAPagar.Image")));
            this.btLancarEmContasAPagar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btLancarEmContasAPagar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btLancarEmContasAPagar.Name = "btLancarEmContasAPagar";
            this.btLancarEmContasAPagar.Size = new System.Drawing.Size(23, 23);
            this.btLancarEmContasAPagar.Text = "Lançar em contas a pagar (F3)";
            this.btLancarEmContasAPagar.Click += new System.EventHandler(this.btLancarEmContasAPagar_Click);
            // 
            // btVincularContaAPagar
            // 
            this.btVincularContaAPagar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btVincularContaAPagar.Image = ((System.Drawing.Image)(resources.GetObject("btVincularContaAPagar.Image")));
            this.btVincularContaAPagar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btVincularContaAPagar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btVincularContaAPagar.Name = "btVincularContaAPagar";
            this.btVincularContaAPagar.Size = new System.Drawing.Size(23, 23);
            this.btVincularContaAPagar.Text = "Vincular a conta a pagar já cadastrada";
            this.btVincularContaAPagar.Click += new System.EventHandler(this.btVincularContaAPagar_Click);
            // 
            // btEditarContaAPagar
            // 
            this.btEditarContaAPagar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btEditarContaAPagar.Image = ((System.Drawing.Image)(resources.GetObject("btEditarContaAPagar.Image")));
            this.btEditarContaAPagar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btEditarContaAPagar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btEditarContaAPagar.Name = "btEditarContaAPagar";
            this.btEditarContaAPagar.Size = new System.Drawing.Size(23, 23);
            this.btEditarContaAPagar.Text = "Alterar conta a pagar (F2)";
            this.btEditarContaAPagar.Click += new System.EventHandler(this.btEditarContaAPagar_Click);
            // 
            // btExcluirContaAPagar
            // 
            this.btExcluirContaAPagar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btExcluirContaAPagar.Image = ((System.Drawing.Image)(resources.GetObject("btExcluirContaAPagar.Image")));
            this.btExcluirContaAPagar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btExcluirContaAPagar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btExcluirContaAPagar.Name = "btExcluirContaAPagar";
            this.btExcluirContaAPagar.Size = new System.Drawing.Size(23, 23);
            this.btExcluirContaAPagar.ToolTipText = "Excluir (Del)";
            this.btExcluirContaAPagar.Click += new System.EventHandler(this.btDesvincularContaAPagar_Click);
            // 
            // btDispensarLancamento
            // 
            this.btDispensarLancamento.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btDispensarLancamento.Image = ((System.Drawing.Image)(resources.GetObject("btDispensarLancamento.Image")));
            this.btDispensarLancamento.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btDispensarLancamento.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btDispensarLancamento.Name = "btDispensarLancamento";
            this.btDispensarLancamento.Size = new System.Drawing.Size(23, 23);
            this.btDispensarLancamento.Text = "Dispensar lançamento em contas a pagar";
            this.btDispensarLancamento.Click += new System.EventHandler(this.btDispensarLancamento_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 26);
            // 
            // btConsultar
            // 
            this.btConsultar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btConsultar.Image = ((System.Drawing.Image)(resources.GetObject("btConsultar.Image")));
            this.btConsultar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btConsultar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btConsultar.Name = "btConsultar";
            this.btConsultar.Size = new System.Drawing.Size(23, 23);
            this.btConsultar.Text = "Consultar conta a pagar";
            this.btConsultar.Click += new System.EventHandler(this.btConsultar_Click);
            // 
            // btAtualizar
            // 
            this.btAtualizar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btAtualizar.Image = ((System.Drawing.Image)(resources.GetObject("btAtualizar.Image")));
            this.btAtualizar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btAtualizar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btAtualizar.Name = "btAtualizar";
            this.btAtualizar.Size = new System.Drawing.Size(23, 23);
            this.btAtualizar.Text = "Atualizar (F5)";
            this.btAtualizar.Click += new System.EventHandler(this.btAtualizar_Click);
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeColumns = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.AutoGenerateColumns = false;
            this.grid.BackgroundColor = System.Drawing.Color.White;
            this.grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            this.grid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TipoDeIntegracao,
            this.Data,
            this.DataVencimento,
            this.IdObjeto,
            this.ValorDaIntegracao,
            this.ValorDoObjeto,
            this.ValorPago,
            this.SaldoAPagar});
            this.grid.DataSource = this.bindingSource;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grid.DefaultCellStyle = dataGridViewCellStyle2;
            this.grid.GridColor = System.Drawing.SystemColors.ControlLight;
            this.grid.Location = new System.Drawing.Point(21, 181);
            this.grid.Margin = new System.Windows.Forms.Padding(0);
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.RowHeadersVisible = false;
            this.grid.RowHeadersWidth = 16;
            this.grid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.grid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grid.RowTemplate.Height = 18;
            this.grid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grid.ShowCellToolTips = false;
            this.grid.ShowEditingIcon = false;
            this.grid.Size = new System.Drawing.Size(851, 196);
            this.grid.TabIndex = 13;
            this.grid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.grid_CellFormatting);
            this.grid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.grid_CellPainting);
            this.grid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grid_KeyUp);
            // 
            // TipoDeIntegracao
            // 
            this.TipoDeIntegracao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.TipoDeIntegracao.DataPropertyName = "TipoDeIntegracao";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.TipoDeIntegracao.DefaultCellStyle = dataGridViewCellStyle3;
            this.TipoDeIntegracao.HeaderText = "Tipo de Integração";
            this.TipoDeIntegracao.Name = "TipoDeIntegracao";
            this.TipoDeIntegracao.ReadOnly = true;
            // 
            // Data
            // 
            this.Data.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Data.DataPropertyName = "Data";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.Format = "d";
            dataGridViewCellStyle4.NullValue = null;
            this.Data.DefaultCellStyle = dataGridViewCellStyle4;
            this.Data.HeaderText = "Data";
            this.Data.MinimumWidth = 80;
            this.Data.Name = "Data";
            this.Data.ReadOnly = true;
            this.Data.Width = 80;
            // 
            // DataVencimento
            // 
            this.DataVencimento.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.DataVencimento.DataPropertyName = "DataVencimento";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.Format = "d";
            dataGridViewCellStyle5.NullValue = null;
            this.DataVencimento.DefaultCellStyle = dataGridViewCellStyle5;
            this.DataVencimento.HeaderText = "Vencimento";
            this.DataVencimento.MinimumWidth = 80;
            this.DataVencimento.Name = "DataVencimento";
            this.DataVencimento.ReadOnly = true;
            this.DataVencimento.Width = 80;
            // 
            // IdObjeto
            // 
            this.IdObjeto.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IdObjeto.DataPropertyName = "IdObjeto";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.IdObjeto.DefaultCellStyle = dataGridViewCellStyle6;
            this.IdObjeto.HeaderText = "Id do Documento";
            this.IdObjeto.Name = "IdObjeto";
            this.IdObjeto.ReadOnly = true;
            this.IdObjeto.Width = 80;
            // 
            // ValorDaIntegracao
            // 
            this.ValorDaIntegracao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValorDaIntegracao.DataPropertyName = "Valor";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.Format = "N2";
            dataGridViewCellStyle7.NullValue = null;
            this.ValorDaIntegracao.DefaultCellStyle = dataGridViewCellStyle7;
            this.ValorDaIntegracao.HeaderText = "Valor";
            this.ValorDaIntegracao.MinimumWidth = 110;
            this.ValorDaIntegracao.Name = "ValorDaIntegracao";
            this.ValorDaIntegracao.ReadOnly = true;
            this.ValorDaIntegracao.Width = 110;
            // 
            // ValorDoObjeto
            // 
            this.ValorDoObjeto.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValorDoObjeto.DataPropertyName = "ValorDoObjeto";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle8.Format = "N2";
            dataGridViewCellStyle8.NullValue = null;
            this.ValorDoObjeto.DefaultCellStyle = dataGridViewCellStyle8;
            this.ValorDoObjeto.HeaderText = "Valor do Documento";
            this.ValorDoObjeto.MinimumWidth = 110;
            this.ValorDoObjeto.Name = "ValorDoObjeto";
            this.ValorDoObjeto.ReadOnly = true;
            this.ValorDoObjeto.Width = 110;
            // 
            // ValorPago
            // 
            this.ValorPago.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValorPago.DataPropertyName = "ValorPago";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle9.Format = "N2";
            dataGridViewCellStyle9.NullValue = null;
            this.ValorPago.DefaultCellStyle = dataGridViewCellStyle9;
            this.ValorPago.HeaderText = "Valor Pago";
            this.ValorPago.MinimumWidth = 110;
            this.ValorPago.Name = "ValorPago";
            this.ValorPago.ReadOnly = true;
            this.ValorPago.Width = 110;
            // 
            // SaldoAPagar
            // 
            this.SaldoAPagar.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.SaldoAPagar.DataPropertyName = "SaldoAPagar";
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.Format = "N2";
            dataGridViewCellStyle10.NullValue = null;
            this.SaldoAPagar.DefaultCellStyle = dataGridViewCellStyle10;
            this.SaldoAPagar.HeaderText = "Saldo a Pagar";
            this.SaldoAPagar.MinimumWidth = 110;
            this.SaldoAPagar.Name = "SaldoAPagar";
            this.SaldoAPagar.ReadOnly = true;
            this.SaldoAPagar.Width = 110;
            // 
            // bindingSource
            // 
            this.bindingSource.DataSource = typeof(DataTransfer.DTO.IntegracaoDeNotaFiscalDeFornecedorDTO);
            // 
            // lbValorLiquido
            // 
            this.lbValorLiquido.AutoSize = true;
            this.lbValorLiquido.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbValorLiquido.Location = new System.Drawing.Point(138, 93);
            this.lbValorLiquido.Name = "lbValorLiquido";
            this.lbValorLiquido.Size = new System.Drawing.Size(72, 13);
            this.lbValorLiquido.TabIndex = 8;
            this.lbValorLiquido.Text = "lbValorLiquido";
            // 
            // lbNomeDoFornecedor
            // 
            this.lbNomeDoFornecedor.AutoSize = true;
            this.lbNomeDoFornecedor.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbNomeDoFornecedor.Location = new System.Drawing.Point(138, 68);
            this.lbNomeDoFornecedor.Name = "lbNomeDoFornecedor";
            this.lbNomeDoFornecedor.Size = new System.Drawing.Size(110, 13);
            this.lbNomeDoFornecedor.TabIndex = 7;
            this.lbNomeDoFornecedor.Text = "lbNomeDoFornecedor";
            // 
            // lbDataDeEntrada
            // 
            this.lbDataDeEntrada.AutoSize = true;
            this.lbDataDeEntrada.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDataDeEntrada.Location = new System.Drawing.Point(138, 44);
            this.lbDataDeEntrada.Name = "lbDataDeEntrada";
            this.lbDataDeEntrada.Size = new System.Drawing.Size(89, 13);
            this.lbDataDeEntrada.TabIndex = 6;
            this.lbDataDeEntrada.Text = "lbDataDeEntrada";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(18, 93);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(118, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "Valor total  da NF (R$):";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 68);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(66, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Fornecedor:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 44);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(90, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Data de entrada:";
            // 
            // lbNumeroESerieNotaFiscal
            // 
            this.lbNumeroESerieNotaFiscal.AutoSize = true;
            this.lbNumeroESerieNotaFiscal.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbNumeroESerieNotaFiscal.Location = new System.Drawing.Point(138, 19);
            this.lbNumeroESerieNotaFiscal.Name = "lbNumeroESerieNotaFiscal";
            this.lbNumeroESerieNotaFiscal.Size = new System.Drawing.Size(131, 13);
            this.lbNumeroESerieNotaFiscal.TabIndex = 2;
            this.lbNumeroESerieNotaFiscal.Text = "lbNumeroESerieNotaFiscal";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(114, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Número e série da NF:";
            // 
            // btFechar
            // 
            this.btFechar.AutoSize = true;
            this.btFechar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btFechar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btFechar.Location = new System.Drawing.Point(834, 410);
            this.btFechar.Name = "btFechar";
            this.btFechar.Size = new System.Drawing.Size(75, 23);
            this.btFechar.TabIndex = 1;
            this.btFechar.Text = "Fechar";
            this.btFechar.UseVisualStyleBackColor = true;
            // 
            // panelPrincipal
            // 
            this.panelPrincipal.BackColor = System.Drawing.Color.White;
            this.panelPrincipal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPrincipal.Controls.Add(this.grid);
            this.panelPrincipal.Controls.Add(this.toolBar);
            this.panelPrincipal.Controls.Add(this.lbSaldoAIntegrar);
            this.panelPrincipal.Controls.Add(this.label2);
            this.panelPrincipal.Controls.Add(this.label3);
            this.panelPrincipal.Controls.Add(this.lbNumeroESerieNotaFiscal);
            this.panelPrincipal.Controls.Add(this.label4);
            this.panelPrincipal.Controls.Add(this.label5);
            this.panelPrincipal.Controls.Add(this.lbValorLiquido);
            this.panelPrincipal.Controls.Add(this.label6);
            this.panelPrincipal.Controls.Add(this.lbNomeDoFornecedor);
            this.panelPrincipal.Controls.Add(this.lbDataDeEntrada);
            this.panelPrincipal.Location = new System.Drawing.Point(12, 12);
            this.panelPrincipal.Name = "panelPrincipal";
            this.panelPrincipal.Size = new System.Drawing.Size(897, 387);
            this.panelPrincipal.TabIndex = 0;
            // 
            // FIntegraNotaFiscalDeCompra
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btFechar;
            this.ClientSize = new System.Drawing.Size(921, 440);
            this.Controls.Add(this.panelPrincipal);
            this.Controls.Add(this.btFechar);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FIntegraNotaFiscalDeCompra";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "041 - Contas a pagar vinculadas a nota fiscal de fornecedor";
            this.Load += new System.EventHandler(this.view_Load);
            this.toolBar.ResumeLayout(false);
            this.toolBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.panelPrincipal.ResumeLayout(false);
            this.panelPrincipal.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btFechar;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lbNumeroESerieNotaFiscal;
        private System.Windows.Forms.Label lbDataDeEntrada;
        private System.Windows.Forms.Label lbValorLiquido;
        private System.Windows.Forms.Label lbNomeDoFornecedor;
        private System.Windows.Forms.DataGridView grid;
        private System.Windows.Forms.BindingSource bindingSource;
        private System.Windows.Forms.ToolStrip toolBar;
        private System.Windows.Forms.ToolStripButton btAtualizar;
        private System.Windows.Forms.ToolStripButton btExcluirContaAPagar;
        private System.Windows.Forms.Label lbSaldoAIntegrar;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStripButton btEditarContaAPagar;
        private System.Windows.Forms.ToolStripButton btConsultar;
        private System.Windows.Forms.DataGridViewTextBoxColumn TipoDeIntegracao;
        private System.Windows.Forms.DataGridViewTextBoxColumn Data;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataVencimento;
        private System.Windows.Forms.DataGridViewTextBoxColumn IdObjeto;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorDaIntegracao;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorDoObjeto;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorPago;
        private System.Windows.Forms.DataGridViewTextBoxColumn SaldoAPagar;
        private System.Windows.Forms.ToolStripButton btLancarEmContasAPagar;
        private System.Windows.Forms.ToolStripButton btVincularContaAPagar;
        private System.Windows.Forms.Panel panelPrincipal;
        private System.Windows.Forms.ToolStripButton btDispensarLancamento;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    }
}
