/*
 * A WinForms dialog over a ContaAPagar entity. The constructor builds the controls and then copies
 * the entity's fields into them. Salvar validates the input, writes the edited fields back onto
 * the same entity, and sends it to the Financeiro service.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Domain.entity;
using Facilities.classes;
using GRBase.generico;
using WebserviceClients.Services;

namespace GRFinanceiro
{
    // A payable: shown read-only (modoConsulta), or with its document number, due date and notes editable; Salvar stores it
    // (a payable with any amount paid is refused) and closes with OK.
    public class FEditaContaAPagar : GenericFormModal
    {
        /// <summary>
        /// Edited in place: the new values are assigned before the service call, so they stay on
        /// the caller's object even if the save fails.
        /// </summary>
        private readonly ContaAPagar conta;
        private readonly bool modoConsulta;
        private TextBox txNumeroDocumento;
        private DateTimePicker dtVencimento;
        private TextBox txObservacoes;
        private Button btSalvar;
        private Button btFechar;

        public FEditaContaAPagar(ContaAPagar conta, bool modoConsulta)
        {
            // Checked before InitializeComponent, which reads conta to fill the read-only fields.
            this.conta = conta ?? throw new Exception("Conta a pagar não encontrada!");
            this.modoConsulta = modoConsulta;
            InitializeComponent();
            Text = modoConsulta ? "Consulta de conta a pagar" : "Alteração de conta a pagar";
            txNumeroDocumento.Text = conta.NumeroDocumento;
            // Only dates after the picker's MinDate are assigned, because the Value setter rejects
            // anything below it. An unset DateTime.MinValue therefore leaves the picker at its
            // default.
            if (conta.DataVencimento > dtVencimento.MinDate) dtVencimento.Value = conta.DataVencimento.Date;
            txObservacoes.Text = conta.Observacoes;
            if (modoConsulta) AplicaModoConsulta(this);
            // Set after AplicaModoConsulta, so the close button ends up visible in both modes.
            btFechar.Visible = true;
        }

        private void btSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                if (conta.ValorPago > 0)
                    throw new Exception("Não é possível realizar esta operação com títulos pagos!");
                // Compares dates only, so a due date on the issue day itself is accepted.
                if (dtVencimento.Value.Date < conta.DataEmissao.Date)
                    throw new Exception("Data de vencimento anterior à emissão!");
                // The document number is trimmed, while the notes are stored exactly as typed.
                conta.NumeroDocumento = txNumeroDocumento.Text.Trim();
                conta.DataVencimento = dtVencimento.Value.Date;
                conta.Observacoes = txObservacoes.Text;
                // The wait cursor starts only after validation. The finally block restores the
                // cursor on every path.
                showWaitCursor();
                Financeiro.SalvaContaAPagar(Login.SessionId, conta);
                Fecha(true);
            }
            catch (Exception ex)
            {
                showMessage(ex);
            }
            finally
            {
                showDefaultCursor();
            }
        }

        private void InitializeComponent()
        {
            txNumeroDocumento = new TextBox { Location = new Point(145, 64), Width = 150 };
            dtVencimento = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(145, 90), Width = 110 };
            txObservacoes = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Location = new Point(145, 168), Size = new Size(303, 60) };
            btSalvar = new Button { Text = "Salvar", Location = new Point(292, 240), Size = new Size(75, 25) };
            btFechar = new Button { Text = "Fechar", Location = new Point(373, 240), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            btSalvar.Click += btSalvar_Click;
            var somenteLeitura = new[]
            {
                ("Conta a pagar:", conta.Id.ToString(), 12),
                ("Emissão:", conta.DataEmissao == DateTime.MinValue ? "" : conta.DataEmissao.ToString("dd/MM/yyyy"), 38),
                ("Valor principal:", conta.ValorPrincipal.ToString("#,##0.00"), 116),
                ("Valor pago:", conta.ValorPago.ToString("#,##0.00"), 142)
            };
            foreach (var (rotulo, valor, y) in somenteLeitura)
            {
                Controls.Add(new Label { Text = rotulo, Location = new Point(12, y + 3), AutoSize = true });
                Controls.Add(new TextBox { Text = valor, ReadOnly = true, Location = new Point(145, y), Width = 150 });
            }
            Controls.Add(new Label { Text = "Número do documento:", Location = new Point(12, 67), AutoSize = true });
            Controls.Add(new Label { Text = "Vencimento:", Location = new Point(12, 93), AutoSize = true });
            Controls.Add(new Label { Text = "Observações:", Location = new Point(12, 171), AutoSize = true });
            Controls.AddRange(new Control[] { txNumeroDocumento, dtVencimento, txObservacoes, btSalvar, btFechar });
            AcceptButton = btSalvar;
            CancelButton = btFechar;
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowIcon = false;
            ClientSize = new Size(460, 276);
            Name = "FEditaContaAPagar";
        }
    }
}
