namespace ValnoVia {
    partial class FRelatorioDeItensDeOrdensDeCompra {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FRelatorioDeItensDeOrdensDeCompra));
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
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.grid = new System.Windows.Forms.DataGridView();
            this.IdOrdem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataDeElaboracao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDaEmpresa = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Titulo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDoFornecedor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EnderecoDeEntrega = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PrazoDeEntrega = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NumeroDoPedido = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDoAnoAgricola = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDaCultura = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDaUnidadeDeNegocio = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDoGrupo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NomeDoItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Prioridade = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Aplicacao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Destino = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CodigoDeFrota = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AbreviaturaDaUnidadeDeMedida = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QuantidadePedida = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PrecoUnitario = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorBruto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorDoDesconto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorLiquido = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QuantidadeRecebida = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SaldoAReceber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValorDaMercadoriaRecebida = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.toolBar = new System.Windows.Forms.ToolStrip();
            this.btConsultar = new System.Windows.Forms.ToolStripDropDownButton();
            this.btConsultarOrdem = new System.Windows.Forms.ToolStripMenuItem();
            this.btConsultarEntregas = new System.Windows.Forms.ToolStripMenuItem();
            this.btFiltrar = new System.Windows.Forms.ToolStripDropDownButton();
            this.btSelecionarColunas = new System.Windows.Forms.ToolStripButton();
            this.btAtualizar = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.mnExportarParaExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.mnExportarParaPdf = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkSemSaldo = new System.Windows.Forms.CheckBox();
            this.chkComSaldo = new System.Windows.Forms.CheckBox();
            this.tbDataFinal = new System.Windows.Forms.DateTimePicker();
            this.tbDataInicial = new System.Windows.Forms.DateTimePicker();
            this.btOk = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.toolBar.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "filter.png");
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.AutoGenerateColumns = false;
            this.grid.BackgroundColor = System.Drawing.Color.White;
            this.grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.grid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            this.grid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.grid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grid.ColumnHeadersHeight = 38;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IdOrdem,
            this.DataDeElaboracao,
            this.NomeDaEmpresa,
            this.Titulo,
            this.NomeDoFornecedor,
            this.EnderecoDeEntrega,
            this.PrazoDeEntrega,
            this.NumeroDoPedido,
            this.NomeDoAnoAgricola,
            this.NomeDaCultura,
            this.NomeDaUnidadeDeNegocio,
            this.NomeDoGrupo,
            this.NomeDoItem,
            this.Prioridade,
            this.Aplicacao,
            this.Destino,
            this.CodigoDeFrota,
            this.AbreviaturaDaUnidadeDeMedida,
            this.QuantidadePedida,
            this.PrecoUnitario,
            this.ValorBruto,
            this.ValorDoDesconto,
            this.ValorLiquido,
            this.QuantidadeRecebida,
            this.SaldoAReceber,
            this.ValorDaMercadoriaRecebida});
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
            this.grid.RowHeadersWidth = 51;
            this.grid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.grid.RowTemplate.Height = 18;
            this.grid.RowTemplate.ReadOnly = true;
            this.grid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grid.ShowCellErrors = false;
            this.grid.ShowCellToolTips = false;
            this.grid.ShowEditingIcon = false;
            this.grid.ShowRowErrors = false;
            this.grid.Size = new System.Drawing.Size(932, 273);
            this.grid.TabIndex = 4;
            this.grid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.grid_CellFormatting);
            this.grid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.grid_CellPainting);
            this.grid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.grid_ColumnHeaderMouseClick);
            // 
            // IdOrdem
            // 
            this.IdOrdem.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IdOrdem.DataPropertyName = "IdOrdem";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.IdOrdem.DefaultCellStyle = dataGridViewCellStyle3;
            this.IdOrdem.HeaderText = "Ordem";
            this.IdOrdem.MinimumWidth = 6;
            this.IdOrdem.Name = "IdOrdem";
            this.IdOrdem.ReadOnly = true;
            this.IdOrdem.Width = 60;
            // 
            // DataDeElaboracao
            // 
            this.DataDeElaboracao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.DataDeElaboracao.DataPropertyName = "DataDeElaboracao";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.Format = "d";
            dataGridViewCellStyle4.NullValue = null;
            this.DataDeElaboracao.DefaultCellStyle = dataGridViewCellStyle4;
            this.DataDeElaboracao.HeaderText = "Data de Elaboração";
            this.DataDeElaboracao.MinimumWidth = 6;
            this.DataDeElaboracao.Name = "DataDeElaboracao";
            this.DataDeElaboracao.ReadOnly = true;
            this.DataDeElaboracao.Width = 70;
            // 
            // NomeDaEmpresa
            // 
            this.NomeDaEmpresa.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.NomeDaEmpresa.DataPropertyName = "NomeDaEmpresa";
            this.NomeDaEmpresa.HeaderText = "Empresa";
            this.NomeDaEmpresa.MinimumWidth = 6;
            this.NomeDaEmpresa.Name = "NomeDaEmpresa";
            this.NomeDaEmpresa.ReadOnly = true;
            this.NomeDaEmpresa.Width = 73;
            // 
            // Titulo
            // 
            this.Titulo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Titulo.DataPropertyName = "Titulo";
            this.Titulo.HeaderText = "Título";
            this.Titulo.MinimumWidth = 6;
            this.Titulo.Name = "Titulo";
            this.Titulo.ReadOnly = true;
            this.Titulo.Width = 58;
            // 
            // NomeDoFornecedor
            // 
            this.NomeDoFornecedor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.NomeDoFornecedor.DataPropertyName = "NomeDoFornecedor";
            this.NomeDoFornecedor.HeaderText = "Fornecedor";
            this.NomeDoFornecedor.MinimumWidth = 6;
            this.NomeDoFornecedor.Name = "NomeDoFornecedor";
            this.NomeDoFornecedor.ReadOnly = true;
            this.NomeDoFornecedor.Width = 87;
            // 
            // EnderecoDeEntrega
            // 
            this.EnderecoDeEntrega.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.EnderecoDeEntrega.DataPropertyName = "EnderecoDeEntrega";
            this.EnderecoDeEntrega.HeaderText = "Endereço de Entrega";
            this.EnderecoDeEntrega.MinimumWidth = 6;
            this.EnderecoDeEntrega.Name = "EnderecoDeEntrega";
            this.EnderecoDeEntrega.ReadOnly = true;
            this.EnderecoDeEntrega.Width = 88;
            // 
            // PrazoDeEntrega
            // 
            this.PrazoDeEntrega.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.PrazoDeEntrega.DataPropertyName = "PrazoDeEntrega";
            this.PrazoDeEntrega.HeaderText = "Prazo de Entrega";
            this.PrazoDeEntrega.MinimumWidth = 6;
            this.PrazoDeEntrega.Name = "PrazoDeEntrega";
            this.PrazoDeEntrega.ReadOnly = true;
            this.PrazoDeEntrega.Width = 106;
            // 
            // NumeroDoPedido
            // 
            this.NumeroDoPedido.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.NumeroDoPedido.DataPropertyName = "NumeroDoPedido";
            this.NumeroDoPedido.HeaderText = "Número do Pedido";
            this.NumeroDoPedido.MinimumWidth = 6;
            this.NumeroDoPedido.Name = "NumeroDoPedido";
            this.NumeroDoPedido.ReadOnly = true;
            this.NumeroDoPedido.Width = 70;
            // 
            // NomeDoAnoAgricola
            // 
            this.NomeDoAnoAgricola.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.NomeDoAnoAgricola.DataPropertyName = "NomeDoAnoAgricola";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.NomeDoAnoAgricola.DefaultCellStyle = dataGridViewCellStyle5;
            this.NomeDoAnoAgricola.HeaderText = "Ano Agricola";
            this.NomeDoAnoAgricola.MinimumWidth = 6;
            this.NomeDoAnoAgricola.Name = "NomeDoAnoAgricola";
            this.NomeDoAnoAgricola.ReadOnly = true;
            this.NomeDoAnoAgricola.Width = 125;
            // 
            // NomeDaCultura
            // 
            this.NomeDaCultura.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.NomeDaCultura.DataPropertyName = "NomeDaCultura";
            this.NomeDaCultura.HeaderText = "Cultura";
            this.NomeDaCultura.MinimumWidth = 6;
            this.NomeDaCultura.Name = "NomeDaCultura";
            this.NomeDaCultura.ReadOnly = true;
            this.NomeDaCultura.Width = 67;
            // 
            // NomeDaUnidadeDeNegocio
            // 
            this.NomeDaUnidadeDeNegocio.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.NomeDaUnidadeDeNegocio.DataPropertyName = "NomeDaUnidadeDeNegocio";
            this.NomeDaUnidadeDeNegocio.HeaderText = "Unidade de Negócio";
            this.NomeDaUnidadeDeNegocio.MinimumWidth = 6;
            this.NomeDaUnidadeDeNegocio.Name = "NomeDaUnidadeDeNegocio";
            this.NomeDaUnidadeDeNegocio.ReadOnly = true;
            this.NomeDaUnidadeDeNegocio.Width = 116;
            // 
            // NomeDoGrupo
            // 
            this.NomeDoGrupo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.NomeDoGrupo.DataPropertyName = "NomeDoGrupo";
            this.NomeDoGrupo.HeaderText = "Grupo";
            this.NomeDoGrupo.MinimumWidth = 6;
            this.NomeDoGrupo.Name = "NomeDoGrupo";
            this.NomeDoGrupo.ReadOnly = true;
            this.NomeDoGrupo.Width = 61;
            // 
            // NomeDoItem
            // 
            this.NomeDoItem.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.NomeDoItem.DataPropertyName = "NomeDoItem";
            this.NomeDoItem.HeaderText = "Item";
            this.NomeDoItem.MinimumWidth = 6;
            this.NomeDoItem.Name = "NomeDoItem";
            this.NomeDoItem.ReadOnly = true;
            this.NomeDoItem.Width = 54;
            // 
            // Prioridade
            // 
            this.Prioridade.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Prioridade.DataPropertyName = "Prioridade";
            this.Prioridade.HeaderText = "Prioridade";
            this.Prioridade.MinimumWidth = 6;
            this.Prioridade.Name = "Prioridade";
            this.Prioridade.ReadOnly = true;
            this.Prioridade.Width = 125;
            // 
            // Aplicacao
            // 
            this.Aplicacao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Aplicacao.DataPropertyName = "Aplicacao";
            this.Aplicacao.HeaderText = "Aplicação";
            this.Aplicacao.MinimumWidth = 6;
            this.Aplicacao.Name = "Aplicacao";
            this.Aplicacao.ReadOnly = true;
            this.Aplicacao.Width = 77;
            // 
            // Destino
            // 
            this.Destino.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Destino.DataPropertyName = "Destino";
            this.Destino.HeaderText = "Destino";
            this.Destino.MinimumWidth = 6;
            this.Destino.Name = "Destino";
            this.Destino.ReadOnly = true;
            this.Destino.Width = 68;
            // 
            // CodigoDeFrota
            // 
            this.CodigoDeFrota.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.CodigoDeFrota.DataPropertyName = "CodigoDeFrota";
            this.CodigoDeFrota.HeaderText = "Código de Frota";
            this.CodigoDeFrota.MinimumWidth = 6;
            this.CodigoDeFrota.Name = "CodigoDeFrota";
            this.CodigoDeFrota.ReadOnly = true;
            this.CodigoDeFrota.Width = 77;
            // 
            // AbreviaturaDaUnidadeDeMedida
            // 
            this.AbreviaturaDaUnidadeDeMedida.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.AbreviaturaDaUnidadeDeMedida.DataPropertyName = "AbreviaturaDaUnidadeDeMedida";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.AbreviaturaDaUnidadeDeMedida.DefaultCellStyle = dataGridViewCellStyle6;
            this.AbreviaturaDaUnidadeDeMedida.HeaderText = "Unidade de Medida";
            this.AbreviaturaDaUnidadeDeMedida.MinimumWidth = 6;
            this.AbreviaturaDaUnidadeDeMedida.Name = "AbreviaturaDaUnidadeDeMedida";
            this.AbreviaturaDaUnidadeDeMedida.ReadOnly = true;
            this.AbreviaturaDaUnidadeDeMedida.Width = 90;
            // 
            // QuantidadePedida
            // 
            this.QuantidadePedida.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.QuantidadePedida.DataPropertyName = "QuantidadePedida";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.Format = "N2";
            dataGridViewCellStyle7.NullValue = null;
            this.QuantidadePedida.DefaultCellStyle = dataGridViewCellStyle7;
            this.QuantidadePedida.HeaderText = "Quantidade Pedida";
            this.QuantidadePedida.MinimumWidth = 6;
            this.QuantidadePedida.Name = "QuantidadePedida";
            this.QuantidadePedida.ReadOnly = true;
            this.QuantidadePedida.Width = 125;
            // 
            // PrecoUnitario
            // 
            this.PrecoUnitario.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.PrecoUnitario.DataPropertyName = "PrecoUnitario";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle8.Format = "N4";
            dataGridViewCellStyle8.NullValue = null;
            this.PrecoUnitario.DefaultCellStyle = dataGridViewCellStyle8;
            this.PrecoUnitario.HeaderText = "Preço Unitário";
            this.PrecoUnitario.MinimumWidth = 6;
            this.PrecoUnitario.Name = "PrecoUnitario";
            this.PrecoUnitario.ReadOnly = true;
            this.PrecoUnitario.Width = 125;
            // 
            // ValorBruto
            // 
            this.ValorBruto.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValorBruto.DataPropertyName = "ValorBruto";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle9.Format = "N2";
            dataGridViewCellStyle9.NullValue = null;
            this.ValorBruto.DefaultCellStyle = dataGridViewCellStyle9;
            this.ValorBruto.HeaderText = "Valor Bruto";
            this.ValorBruto.MinimumWidth = 6;
            this.ValorBruto.Name = "ValorBruto";
            this.ValorBruto.ReadOnly = true;
            this.ValorBruto.Width = 125;
            // 
            // ValorDoDesconto
            // 
            this.ValorDoDesconto.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValorDoDesconto.DataPropertyName = "ValorDoDesconto";
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.Format = "N2";
            dataGridViewCellStyle10.NullValue = null;
            this.ValorDoDesconto.DefaultCellStyle = dataGridViewCellStyle10;
            this.ValorDoDesconto.HeaderText = "Valor do Desconto";
            this.ValorDoDesconto.MinimumWidth = 6;
            this.ValorDoDesconto.Name = "ValorDoDesconto";
            this.ValorDoDesconto.ReadOnly = true;
            this.ValorDoDesconto.Width = 125;
            // 
            // ValorLiquido
            // 
            this.ValorLiquido.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValorLiquido.DataPropertyName = "ValorLiquido";
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle11.Format = "N2";
            dataGridViewCellStyle11.NullValue = null;
            this.ValorLiquido.DefaultCellStyle = dataGridViewCellStyle11;
            this.ValorLiquido.HeaderText = "Valor Líquido";
            this.ValorLiquido.MinimumWidth = 6;
            this.ValorLiquido.Name = "ValorLiquido";
            this.ValorLiquido.ReadOnly = true;
            this.ValorLiquido.Width = 125;
            // 
            // QuantidadeRecebida
            // 
            this.QuantidadeRecebida.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.QuantidadeRecebida.DataPropertyName = "QuantidadeRecebida";
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle12.Format = "N2";
            dataGridViewCellStyle12.NullValue = null;
            this.QuantidadeRecebida.DefaultCellStyle = dataGridViewCellStyle12;
            this.QuantidadeRecebida.HeaderText = "Quantidade Recebida";
            this.QuantidadeRecebida.MinimumWidth = 6;
            this.QuantidadeRecebida.Name = "QuantidadeRecebida";
            this.QuantidadeRecebida.ReadOnly = true;
            this.QuantidadeRecebida.Width = 125;
            // 
            // SaldoAReceber
            // 
            this.SaldoAReceber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.SaldoAReceber.DataPropertyName = "SaldoAReceber";
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle13.Format = "N2";
            dataGridViewCellStyle13.NullValue = null;
            this.SaldoAReceber.DefaultCellStyle = dataGridViewCellStyle13;
            this.SaldoAReceber.HeaderText = "Saldo a Receber";
            this.SaldoAReceber.MinimumWidth = 6;
            this.SaldoAReceber.Name = "SaldoAReceber";
            this.SaldoAReceber.ReadOnly = true;
            this.SaldoAReceber.Width = 125;
            // 
            // ValorDaMercadoriaRecebida
            // 
            this.ValorDaMercadoriaRecebida.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValorDaMercadoriaRecebida.DataPropertyName = "ValorDaMercadoriaRecebida";
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle14.Format = "N2";
            dataGridViewCellStyle14.NullValue = null;
            this.ValorDaMercadoriaRecebida.DefaultCellStyle = dataGridViewCellStyle14;
            this.ValorDaMercadoriaRecebida.HeaderText = "Valor Faturado";
            this.ValorDaMercadoriaRecebida.MinimumWidth = 6;
            this.ValorDaMercadoriaRecebida.Name = "ValorDaMercadoriaRecebida";
            this.ValorDaMercadoriaRecebida.ReadOnly = true;
            this.ValorDaMercadoriaRecebida.Width = 125;
            // 
            // bindingSource
            // 
            this.bindingSource.DataSource = typeof(DataTransfer.DTO.ItensDeOrdensDeCompraDTO.Item);
            // 
            // toolBar
            // 
            this.toolBar.AutoSize = false;
            this.toolBar.BackColor = System.Drawing.Color.LightSteelBlue;
            this.toolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolBar.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btConsultar,
            this.btFiltrar,
            this.btSelecionarColunas,
            this.btAtualizar,
            this.toolStripSeparator3,
            this.toolStripDropDownButton1});
            this.toolBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.MinimumSize = new System.Drawing.Size(0, 50);
            this.toolBar.Name = "toolBar";
            this.toolBar.Padding = new System.Windows.Forms.Padding(4);
            this.toolBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolBar.Size = new System.Drawing.Size(932, 50);
            this.toolBar.TabIndex = 2;
            this.toolBar.TabStop = true;
            // 
            // btConsultar
            // 
            this.btConsultar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btConsultarOrdem,
            this.btConsultarEntregas});
            this.btConsultar.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btConsultar.Image = ((System.Drawing.Image)(resources.GetObject("btConsultar.Image")));
            this.btConsultar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btConsultar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btConsultar.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.btConsultar.Name = "btConsultar";
            this.btConsultar.Size = new System.Drawing.Size(70, 41);
            this.btConsultar.Text = "Consultar";
            this.btConsultar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btConsultar.ToolTipText = "Consultar";
            // 
            // btConsultarOrdem
            // 
            this.btConsultarOrdem.Name = "btConsultarOrdem";
            this.btConsultarOrdem.Size = new System.Drawing.Size(229, 22);
            this.btConsultarOrdem.Text = "Consultar ordem de compra ...";
            this.btConsultarOrdem.Click += new System.EventHandler(this.btConsultarOrdem_Click);
            // 
            // btConsultarEntregas
            // 
            this.btConsultarEntregas.Name = "btConsultarEntregas";
            this.btConsultarEntregas.Size = new System.Drawing.Size(229, 22);
            this.btConsultarEntregas.Text = "Consultar entregas ...";
            this.btConsultarEntregas.Click += new System.EventHandler(this.btConsultarEntregas_Click);
            // 
            // btFiltrar
            // 
            this.btFiltrar.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btFiltrar.Image = ((System.Drawing.Image)(resources.GetObject("btFiltrar.Image")));
            this.btFiltrar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btFiltrar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btFiltrar.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.btFiltrar.Name = "btFiltrar";
            this.btFiltrar.Size = new System.Drawing.Size(50, 41);
            this.btFiltrar.Text = "Filtrar";
            this.btFiltrar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btFiltrar.ToolTipText = "Filtrar";
            this.btFiltrar.DropDownOpening += new System.EventHandler(this.btFiltrar_DropDownOpening);
            this.btFiltrar.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.btFiltrar_DropDownItemClicked);
            // 
            // btSelecionarColunas
            // 
            this.btSelecionarColunas.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btSelecionarColunas.Image = ((System.Drawing.Image)(resources.GetObject("btSelecionarColunas.Image")));
            this.btSelecionarColunas.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btSelecionarColunas.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btSelecionarColunas.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.btSelecionarColunas.Name = "btSelecionarColunas";
            this.btSelecionarColunas.Size = new System.Drawing.Size(107, 41);
            this.btSelecionarColunas.Text = "Selecionar colunas";
            this.btSelecionarColunas.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btSelecionarColunas.Click += new System.EventHandler(this.btSelecionarColunas_Click);
            // 
            // btAtualizar
            // 
            this.btAtualizar.Font = new System.Drawing.Font("Segoe UI", 8.25F);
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
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 42);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnExportarParaExcel,
            this.mnExportarParaPdf});
            this.toolStripDropDownButton1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripDropDownButton1.Image = global::ValnoVia.Properties.Resources.baseline_get_app_black_18dp;
            this.toolStripDropDownButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Margin = new System.Windows.Forms.Padding(0, 1, 4, 0);
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(63, 41);
            this.toolStripDropDownButton1.Text = "Exportar";
            this.toolStripDropDownButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // mnExportarParaExcel
            // 
            this.mnExportarParaExcel.Image = global::ValnoVia.Properties.Resources.page_white_excel;
            this.mnExportarParaExcel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnExportarParaExcel.Name = "mnExportarParaExcel";
            this.mnExportarParaExcel.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.mnExportarParaExcel.Size = new System.Drawing.Size(118, 22);
            this.mnExportarParaExcel.Text = "Excel";
            this.mnExportarParaExcel.Click += new System.EventHandler(this.mnExportarParaExcel_Click);
            // 
            // mnExportarParaPdf
            // 
            this.mnExportarParaPdf.Image = global::ValnoVia.Properties.Resources.page_white_acrobat;
            this.mnExportarParaPdf.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnExportarParaPdf.Name = "mnExportarParaPdf";
            this.mnExportarParaPdf.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.mnExportarParaPdf.Size = new System.Drawing.Size(118, 22);
            this.mnExportarParaPdf.Text = "Pdf";
            this.mnExportarParaPdf.Click += new System.EventHandler(this.mnExportarParaPdf_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.LightSteelBlue;
            this.panel1.Controls.Add(this.chkSemSaldo);
            this.panel1.Controls.Add(this.chkComSaldo);
            this.panel1.Controls.Add(this.tbDataFinal);
            this.panel1.Controls.Add(this.tbDataInicial);
            this.panel1.Controls.Add(this.btOk);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(318, 10);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(611, 31);
            this.panel1.TabIndex = 3;
            // 
            // chkSemSaldo
            // 
            this.chkSemSaldo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkSemSaldo.AutoSize = true;
            this.chkSemSaldo.Location = new System.Drawing.Point(413, 7);
            this.chkSemSaldo.Name = "chkSemSaldo";
            this.chkSemSaldo.Size = new System.Drawing.Size(129, 17);
            this.chkSemSaldo.TabIndex = 6;
            this.chkSemSaldo.Text = "Totalmente recebidas";
            this.chkSemSaldo.UseVisualStyleBackColor = true;
            // 
            // chkComSaldo
            // 
            this.chkComSaldo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkComSaldo.AutoSize = true;
            this.chkComSaldo.Checked = true;
            this.chkComSaldo.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkComSaldo.Location = new System.Drawing.Point(283, 7);
            this.chkComSaldo.Name = "chkComSaldo";
            this.chkComSaldo.Size = new System.Drawing.Size(124, 17);
            this.chkComSaldo.TabIndex = 5;
            this.chkComSaldo.Text = "Com saldo a receber";
            this.chkComSaldo.UseVisualStyleBackColor = true;
            // 
            // tbDataFinal
            // 
            this.tbDataFinal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDataFinal.Checked = false;
            this.tbDataFinal.CustomFormat = "dd/MM/yyyy";
            this.tbDataFinal.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.tbDataFinal.Location = new System.Drawing.Point(174, 5);
            this.tbDataFinal.Name = "tbDataFinal";
            this.tbDataFinal.ShowCheckBox = true;
            this.tbDataFinal.Size = new System.Drawing.Size(93, 21);
            this.tbDataFinal.TabIndex = 3;
            // 
            // tbDataInicial
            // 
            this.tbDataInicial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDataInicial.Checked = false;
            this.tbDataInicial.CustomFormat = "dd/MM/yyyy";
            this.tbDataInicial.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.tbDataInicial.Location = new System.Drawing.Point(56, 5);
            this.tbDataInicial.Name = "tbDataInicial";
            this.tbDataInicial.ShowCheckBox = true;
            this.tbDataInicial.Size = new System.Drawing.Size(93, 21);
            this.tbDataInicial.TabIndex = 1;
            // 
            // btOk
            // 
            this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btOk.Location = new System.Drawing.Point(558, 4);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(50, 23);
            this.btOk.TabIndex = 4;
            this.btOk.Text = "OK";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(155, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(13, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "a";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Período:";
            // 
            // FRelatorioDeItensDeOrdensDeCompra
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(932, 323);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolBar);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "FRelatorioDeItensDeOrdensDeCompra";
            this.ShowInTaskbar = false;
            this.Text = "102 - Acompanhamento de ordens de compras";
            this.Load += new System.EventHandler(this.FRelatorioDeItensDeOrdensDeCompra_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FRelatorioDeItensDeOrdensDeCompra_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.toolBar.ResumeLayout(false);
            this.toolBar.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolStrip toolBar;
        private System.Windows.Forms.ToolStripDropDownButton btFiltrar;
        private System.Windows.Forms.ToolStripButton btSelecionarColunas;
        private System.Windows.Forms.ToolStripButton btAtualizar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chkSemSaldo;
        private System.Windows.Forms.CheckBox chkComSaldo;
        private System.Windows.Forms.DateTimePicker tbDataFinal;
        private System.Windows.Forms.DateTimePicker tbDataInicial;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView grid;
        private System.Windows.Forms.BindingSource bindingSource;
        private System.Windows.Forms.ToolStripDropDownButton btConsultar;
        private System.Windows.Forms.ToolStripMenuItem btConsultarOrdem;
        private System.Windows.Forms.ToolStripMenuItem btConsultarEntregas;
        private System.Windows.Forms.DataGridViewTextBoxColumn IdOrdem;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataDeElaboracao;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDaEmpresa;
        private System.Windows.Forms.DataGridViewTextBoxColumn Titulo;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDoFornecedor;
        private System.Windows.Forms.DataGridViewTextBoxColumn EnderecoDeEntrega;
        private System.Windows.Forms.DataGridViewTextBoxColumn PrazoDeEntrega;
        private System.Windows.Forms.DataGridViewTextBoxColumn NumeroDoPedido;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDoAnoAgricola;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDaCultura;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDaUnidadeDeNegocio;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDoGrupo;
        private System.Windows.Forms.DataGridViewTextBoxColumn NomeDoItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn Prioridade;
        private System.Windows.Forms.DataGridViewTextBoxColumn Aplicacao;
        private System.Windows.Forms.DataGridViewTextBoxColumn Destino;
        private System.Windows.Forms.DataGridViewTextBoxColumn CodigoDeFrota;
        private System.Windows.Forms.DataGridViewTextBoxColumn AbreviaturaDaUnidadeDeMedida;
        private System.Windows.Forms.DataGridViewTextBoxColumn QuantidadePedida;
        private System.Windows.Forms.DataGridViewTextBoxColumn PrecoUnitario;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorBruto;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorDoDesconto;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorLiquido;
        private System.Windows.Forms.DataGridViewTextBoxColumn QuantidadeRecebida;
        private System.Windows.Forms.DataGridViewTextBoxColumn SaldoAReceber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValorDaMercadoriaRecebida;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem mnExportarParaExcel;
        private System.Windows.Forms.ToolStripMenuItem mnExportarParaPdf;
    }
}
