/*
 * Edits the number and expiry date of a stock lot passed in by the caller, and shows the item name
 * read-only. On Salvar it checks the typed date, writes the fields into that same DTO, posts it to
 * the stock API and closes. In read-only mode the form only shows the values.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DataTransfer.DTO;
using GRBase.components;
using GRBase.generico;
using WebserviceClients.Rest;

namespace ValnoVia.Views
{
    // The stock-lot editor: number and expiry date; saving fills Id and TimeStamp.
    public class LoteDeEstoqueView : GenericFormModal
    {
        private readonly LoteDeEstoqueDTO lote;
        private readonly bool isModoConsulta;
        private TextBox txItem, txNumero;
        private DateTextBox tbValidade;
        private Button btSalvar, btCancelar;

        public LoteDeEstoqueView(LoteDeEstoqueDTO lote, bool isModoConsulta) : base()
        {
            this.lote = lote;
            this.isModoConsulta = isModoConsulta;
            InitializeComponent();
        }

        private void view_Load(object sender, EventArgs e)
        {
            txItem.Text = lote.NomeDoItemDeEstoque;
            txNumero.Text = lote.Numero;
            // A null expiry date gives a null string, which leaves the box empty.
            tbValidade.TextBox.Text = lote.DataDeValidade?.ToString("dd/MM/yyyy");
            if (!isModoConsulta) return;
            AplicaModoConsulta(this);
            btCancelar.Visible = true;
            btCancelar.Text = "Fechar";
        }

        private void btSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidateChildren();
                DateTime? validade = null;
                // A blank date box means no expiry date and stores null. Any other text must match
                // dd/MM/yyyy exactly, so a one-digit day or month is rejected.
                if (!string.IsNullOrWhiteSpace(tbValidade.TextBox.Text))
                {
                    if (!DateTime.TryParseExact(tbValidade.TextBox.Text.Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var data))
                        throw new Exception("Data de validade inválida!");
                    validade = data;
                }
                showWaitCursor();
                // The DTO changes only after the date has parsed, so an invalid date leaves it
                // untouched. The finally block restores the cursor on every path, error or not.
                lote.Numero = txNumero.Text.Trim();
                lote.DataDeValidade = validade;
                var gravado = RestClient.Post<IdentificadorDTO>("EstoquesAPI/LotesDeEstoque/Salva", lote);
                lote.Id = gravado.Id;
                lote.TimeStamp = gravado.TimeStamp;
                Fecha(true);
            }
            catch (Exception ex) { showMessage(ex); }
            finally { showDefaultCursor(); }
        }

        private void InitializeComponent()
        {
            var pnl = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            txItem = new TextBox { Width = 260, ReadOnly = true };
            txNumero = new TextBox { Name = "txNumero", Width = 140 };
            tbValidade = new DateTextBox { Name = "tbValidade" };
            foreach (var (rotulo, controle) in new (string, Control)[] { ("Item:", txItem), ("Lote:", txNumero), ("Validade:", tbValidade) })
            {
                pnl.Controls.Add(new Label { Text = rotulo, AutoSize = true, Padding = new Padding(0, 5, 0, 0) });
                pnl.Controls.Add(controle);
            }
            btSalvar = new Button { Name = "btSalvar", Text = "Salvar", Width = 80 };
            btSalvar.Click += btSalvar_Click;
            btCancelar = new Button { Text = "Cancelar", Width = 80, DialogResult = DialogResult.Cancel };
            var pnlBotoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            pnlBotoes.Controls.Add(btCancelar);
            pnlBotoes.Controls.Add(btSalvar);
            AcceptButton = btSalvar;
            CancelButton = btCancelar;
            ClientSize = new Size(360, 130);
            Controls.Add(pnl);
            Controls.Add(pnlBotoes);
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LoteDeEstoqueView";
            ShowIcon = false;
            Text = "Lote de estoque";
            Load += view_Load;
        }
    }
}
