/*
 * Shows an input-application form prefilled from its DTO and lets the user set the application
 * date and the author before posting it to the save endpoint on OK. The constructor copies the
 * DTO's storage place, crop year, date and author into the controls and binds the read-only grid
 * to its applications list, which shows only the four configured columns. On OK the date and
 * author are checked before either is written back to the same DTO instance, so a failed check
 * leaves it unchanged and keeps the form open with the error shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.classes;
using GRBase.generico;
using Infra.TypeExtension;
using WebserviceClients.Rest;

namespace ValnoVia.Views
{
    /// <summary>
    /// Input-application form built from an invoice's stock items: the user gives the application
    /// date and the author (typed or picked from the authors of earlier forms) and saves it on OK.
    /// </summary>
    public class FichaDeAplicacaoDeInsumosView : GenericFormModal
    {
        private readonly FichaDeAplicacaoDeInsumosDTO ficha;
        private TextBox tbLocal;
        private TextBox tbAnoAgricola;
        private TextBox tbDataDaAplicacao;
        private ComboBox cbAutor;
        private DataGridView gridAplicacoes;
        private Button btOk;
        private Button btCancelar;

        public FichaDeAplicacaoDeInsumosView(FichaDeAplicacaoDeInsumosDTO ficha, List<string> autores) : base()
        {
            this.ficha = ficha;
            InitializeComponent();
            // The author box is a free-text DropDown, so these earlier authors are only
            // suggestions and any typed name is accepted.
            cbAutor.Items.AddRange(autores.ToArray());
            cbAutor.Text = ficha.Autor;
            tbLocal.Text = ficha.NomeDoLocalDeArmazenagem;
            tbAnoAgricola.Text = ficha.NomeDoAnoAgricola;
            // The same dd/MM/yyyy text is what btOk_Click parses back, so an untouched field
            // round-trips to the same date.
            tbDataDaAplicacao.Text = ficha.DataDaAplicacao.ToString("dd/MM/yyyy");
            gridAplicacoes.DataSource = ficha.Aplicacoes;
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            try
            {
                // A null result means the text could not be read as a date; the thrown message
                // reaches the user through the catch below.
                var data = MyDate.ParseNull(tbDataDaAplicacao.Text);
                if (data == null)
                    throw new Exception("Data da aplicação inválida!");
                if (string.IsNullOrWhiteSpace(cbAutor.Text))
                    throw new Exception("Informe o autor da ficha!");
                ficha.DataDaAplicacao = data.Value;
                ficha.Autor = cbAutor.Text.Trim();
                showWaitCursor();
                // The returned identifier is not used; the form only needs the call to complete
                // without throwing.
                RestClient.Post<IdentificadorDTO>("ControleAgricolaAPI/FichasDeAplicacaoDeInsumos/Salva", ficha);
                showDefaultCursor();
                Fecha(true);
            }
            catch (Exception ex)
            {
                // The cursor is reset here as well because the Post can throw after the wait
                // cursor was shown.
                showDefaultCursor();
                showMessage(ex);
            }
        }

        /// <summary>
        /// Puts a label in column 0 and a filling text box in column 1 of the given row, then
        /// returns the box so the caller can keep it in a field.
        /// </summary>
        private static TextBox campo(TableLayoutPanel painel, string rotulo, int linha, bool somenteLeitura)
        {
            var texto = new TextBox { Dock = DockStyle.Fill, ReadOnly = somenteLeitura };
            painel.Controls.Add(new Label { Text = rotulo, AutoSize = true, Anchor = AnchorStyles.Left }, 0, linha);
            painel.Controls.Add(texto, 1, linha);
            return texto;
        }

        private void InitializeComponent()
        {
            var cabecalho = new TableLayoutPanel { Dock = DockStyle.Top, Height = 108, ColumnCount = 2, Padding = new Padding(4) };
            cabecalho.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            cabecalho.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            tbLocal = campo(cabecalho, "Local de armazenagem:", 0, true);
            tbAnoAgricola = campo(cabecalho, "Ano agrícola:", 1, true);
            tbDataDaAplicacao = campo(cabecalho, "Data da aplicação:", 2, false);
            tbDataDaAplicacao.Name = "tbDataDaAplicacao";
            cbAutor = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDown, Name = "cbAutor" };
            cabecalho.Controls.Add(new Label { Text = "Autor:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 3);
            cabecalho.Controls.Add(cbAutor, 1, 3);
            gridAplicacoes = new DataGridView
            {
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, AutoGenerateColumns = false, BackgroundColor = SystemColors.Window,
                Dock = DockStyle.Fill, Name = "gridAplicacoes", ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            gridAplicacoes.RowTemplate.Height = 18;
            gridAplicacoes.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("NomeDoItemDeEstoque", "Insumo", null, DataGridViewContentAlignment.MiddleLeft, 0),
                DataGridFacilities.Coluna("AbreviaturaDaUnidadeDeMedida", "Unidade", null, DataGridViewContentAlignment.MiddleCenter, 60),
                DataGridFacilities.Coluna("QuantidadeTotal", "Quantidade", "#,##0.00##", DataGridViewContentAlignment.MiddleRight, 90),
                DataGridFacilities.Coluna("Valor", "Valor", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 90)});
            btOk = new Button { Text = "OK", Size = new Size(80, 25) };
            btOk.Click += btOk_Click;
            btCancelar = new Button { Text = "Cancelar", Size = new Size(80, 25), DialogResult = DialogResult.Cancel };
            var botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            botoes.Controls.AddRange(new Control[] { btCancelar, btOk });
            AcceptButton = btOk;
            CancelButton = btCancelar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(600, 340);
            Controls.Add(gridAplicacoes);
            Controls.Add(cabecalho);
            Controls.Add(botoes);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FichaDeAplicacaoDeInsumosView";
            ShowIcon = false;
            Text = "Ficha de aplicação de insumos";
        }
    }
}
