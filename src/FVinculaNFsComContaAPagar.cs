using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Domain.entity;
using Facilities.classes;
using GRBase.generico;
using WebserviceClients.Services;

namespace ValnoVia
{
    /// <summary>
    /// Links purchase invoices (one supplier and company) to a payable already entered: the grid lists that supplier's
    /// open payables in the company; Vincular links the invoices' balances to the chosen one and writes the new integrated
    /// values back into the same invoice DTOs the caller passed.
    /// </summary>
    public class FVinculaNFsComContaAPagar : GenericFormModal
    {
        private readonly List<NotaFiscalDeCompraDTO> notas;
        private List<ContaAPagar> contas = new List<ContaAPagar>();
        private DataGridView gridNotas;
        private DataGridView grid;
        private Button btVincular;
        private Button btCancelar;

        public FVinculaNFsComContaAPagar(List<NotaFiscalDeCompraDTO> notas)
        {
            this.notas = notas;
            InitializeComponent();
        }

        private void carregaContas()
        {
            try
            {
                showWaitCursor();
                var primeira = notas.First();
                contas = Financeiro.ListaContasAPagarEmAbertoDoFornecedor(Login.SessionId, primeira.IdFornecedor, primeira.Empresa?.Id ?? 0).ToList();
                grid.DataSource = contas;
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

        private void vincula()
        {
            try
            {
                if (!(grid.CurrentRow?.DataBoundItem is ContaAPagar conta))
                {
                    showMessage("Selecione a conta a pagar!");
                    return;
                }
                showWaitCursor();
                var ids = notas.Select(n => n.Id).ToArray();
                Compras.VinculaNotasFiscaisDeCompraAContaAPagar(Login.SessionId, conta.Id, ids);
                foreach (var atualizada in Compras.ListaNotasFiscaisDeCompraIdentificadas(Login.SessionId, ids))
                {
                    var nota = notas.First(n => n.Id == atualizada.Id);
                    nota.ValorIntegrado = atualizada.ValorIntegrado;
                    nota.IsPossuiIntegracoesComContasAPagar = atualizada.IsPossuiIntegracoesComContasAPagar;
                }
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

        private void view_Load(object sender, EventArgs e)
        {
            carregaContas();
        }

        private void btVincular_Click(object sender, EventArgs e)
        {
            vincula();
        }

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0) vincula();
        }

        private static DataGridView novaGrade()
        {
            return new DataGridView
            {
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false, AutoGenerateColumns = false,
                BackgroundColor = Color.White, ReadOnly = true, RowHeadersVisible = false, MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top
            };
        }

        private void InitializeComponent()
        {
            gridNotas = novaGrade();
            grid = novaGrade();
            btVincular = new Button();
            btCancelar = new Button();
            gridNotas.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("NumeroNotaFiscal", "Nota fiscal", "#,##0", DataGridViewContentAlignment.MiddleRight, 80),
                DataGridFacilities.Coluna("NomeDoFornecedor", "Fornecedor", null, DataGridViewContentAlignment.MiddleLeft, 0),
                DataGridFacilities.Coluna("ValorLiquido", "Valor líquido", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 100),
                DataGridFacilities.Coluna("SaldoAIntegrarComFinanceiro", "Saldo a integrar", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 100)});
            gridNotas.DataSource = notas;
            gridNotas.SetBounds(12, 28, 596, 90);
            grid.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("Id", "Conta a pagar", null, DataGridViewContentAlignment.MiddleCenter, 80),
                DataGridFacilities.Coluna("NumeroDocumento", "Documento", null, DataGridViewContentAlignment.MiddleLeft, 0),
                DataGridFacilities.Coluna("DataEmissao", "Emissão", "dd/MM/yyyy", DataGridViewContentAlignment.MiddleCenter, 80),
                DataGridFacilities.Coluna("DataVencimento", "Vencimento", "dd/MM/yyyy", DataGridViewContentAlignment.MiddleCenter, 80),
                DataGridFacilities.Coluna("ValorPrincipal", "Valor principal", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 100),
                DataGridFacilities.Coluna("ValorPago", "Valor pago", "#,##0.00", DataGridViewContentAlignment.MiddleRight, 90)});
            grid.SetBounds(12, 146, 596, 200);
            grid.CellDoubleClick += grid_CellDoubleClick;
            btVincular.Text = "Vincular";
            btVincular.SetBounds(452, 358, 75, 25);
            btVincular.Click += btVincular_Click;
            btCancelar.Text = "Cancelar";
            btCancelar.SetBounds(533, 358, 75, 25);
            btCancelar.DialogResult = DialogResult.Cancel;
            Controls.Add(new Label { Text = "Notas fiscais:", Location = new Point(12, 10), AutoSize = true });
            Controls.Add(gridNotas);
            Controls.Add(new Label { Text = "Contas a pagar em aberto do fornecedor na empresa:", Location = new Point(12, 128), AutoSize = true });
            Controls.AddRange(new Control[] { grid, btVincular, btCancelar });
            AcceptButton = btVincular;
            CancelButton = btCancelar;
            ClientSize = new Size(620, 394);
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            Name = "FVinculaNFsComContaAPagar";
            Text = "Vincular nota(s) fiscal(is) a conta a pagar";
            Load += view_Load;
        }
    }
}
