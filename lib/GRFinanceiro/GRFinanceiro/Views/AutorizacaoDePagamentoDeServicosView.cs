/*
 * A modal WinForms dialog built entirely in its constructor. Six read-only rows summarise the
 * authorization, and a read-only grid shows its Parcelas. Autorizar sends the DTO to the
 * Financeiro service, stores the returned Id on that same DTO, and closes the dialog with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.classes;
using GRBase.generico;
using WebserviceClients.Services;

namespace GRFinanceiro.Views
{
    // Shows a service-payment authorization; OK saves it (one payable per instalment) and gives its new Id back.
    public class AutorizacaoDePagamentoDeServicosView : GenericFormModal
    {
        /// <summary>
        /// This is the caller's own DTO, so after the dialog returns OK the caller can read the new
        /// Id from it.
        /// </summary>
        private readonly AutorizacaoDePagamentoDeServicosDTO autorizacao;

        public AutorizacaoDePagamentoDeServicosView(AutorizacaoDePagamentoDeServicosDTO autorizacao)
        {
            this.autorizacao = autorizacao;
            Text = "Autorização de pagamento de serviços";
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(460, 320);

            // Label and value pairs. The date is shown as dd/MM/yyyy, and the authorised amount
            // with thousands grouping and two decimals.
            var campos = new[]
            {
                ("Data:", autorizacao.Data.ToString("dd/MM/yyyy")),
                ("Empresa:", autorizacao.NomeDaEmpresa),
                ("Fornecedor:", autorizacao.NomeDoFornecedor),
                ("Serviço:", autorizacao.TipoDeServico),
                ("Forma de cobrança:", autorizacao.FormaDeCobranca),
                ("Valor autorizado:", autorizacao.ValorAutorizado.ToString("#,##0.00"))
            };
            // Rows are 26 px apart. Each text box sits 3 px above its label, so for i = 5 the text
            // box is at 142 and the label at 145, just above the grid at 172.
            for (var i = 0; i < campos.Length; i++)
            {
                Controls.Add(new Label { Text = campos[i].Item1, Location = new Point(12, 15 + i * 26), AutoSize = true });
                Controls.Add(new TextBox { Text = campos[i].Item2, ReadOnly = true, Location = new Point(130, 12 + i * 26), Width = 318 });
            }

            var grid = new DataGridView
            {
                Location = new Point(12, 172), Size = new Size(436, 100), ReadOnly = true, AutoGenerateColumns = false,
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = SystemColors.Window
            };
            // AutoGenerateColumns is false, so only these three columns appear. Their
            // DataPropertyName values must match property names on the items in Parcelas.
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "NumeroParcela", HeaderText = "Parcela", Width = 70 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "DataVencimento", HeaderText = "Vencimento", Width = 110, DefaultCellStyle = { Format = "dd/MM/yyyy" } });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Valor", HeaderText = "Valor (R$)", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, DefaultCellStyle = { Format = "#,##0.00", Alignment = DataGridViewContentAlignment.MiddleRight } });
            // The grid binds directly to the DTO's own list, and its ReadOnly setting stops edits
            // through the grid.
            grid.DataSource = autorizacao.Parcelas;
            Controls.Add(grid);

            var btAutorizar = new Button { Text = "Autorizar", Location = new Point(292, 284), Size = new Size(75, 25) };
            // Its DialogResult closes the dialog as Cancel without a handler. As CancelButton, it
            // also responds to Esc.
            var btCancelar = new Button { Text = "Cancelar", Location = new Point(373, 284), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            btAutorizar.Click += btAutorizar_Click;
            Controls.Add(btAutorizar);
            Controls.Add(btCancelar);
            AcceptButton = btAutorizar;
            CancelButton = btCancelar;
        }

        private void btAutorizar_Click(object sender, EventArgs e)
        {
            try
            {
                showWaitCursor();
                // If the service throws, Id keeps its old value, DialogResult is not set, and the
                // dialog stays open showing the error.
                autorizacao.Id = Financeiro.SalvaAutorizacaoDePagamentoDeServicos(Login.SessionId, autorizacao);
                // Setting DialogResult closes the modal dialog with OK.
                DialogResult = DialogResult.OK;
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
    }
}
