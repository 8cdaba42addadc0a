/*
 * Shows the accounts-payable integrations already recorded for one supplier invoice and lets the
 * user add, link, edit, view, waive or delete them. On Load the note header labels are filled and
 * the integration list is fetched from the Compras service into dataSource, which becomes the
 * grid's data source. Every action that changes integrations ends the same way: fetch the list
 * again, Replace the binding list, then calculaTotais appends a synthetic TOTAL row. Grid
 * painting, formatting and the row-selection guards all assume that TOTAL row is the grid's last
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GRBase.generico;
using Facilities.classes;
using static Facilities.Caches.Cache;
using DataTransfer.DTO;
using WebserviceClients.Services;
using WebserviceClients.Rest;
using Constants.VO;
using ValnoVia.Views;
using Presentation.Infra.Factory;
using Domain.entity;
using GRBase.Views;
using System.Windows.Interop;
using Infra.Type;
using GRFinanceiro;

namespace ValnoVia
{
    public partial class FIntegraNotaFiscalDeCompra : GenericFormModal
    {
        /// <summary>
        /// Rows shown in the grid; after each load it holds the service rows plus one TOTAL row
        /// appended by calculaTotais.
        /// </summary>
        private readonly ExtendedBindingList<IntegracaoDeNotaFiscalDeFornecedorDTO> dataSource = new ExtendedBindingList<IntegracaoDeNotaFiscalDeFornecedorDTO>();
        /// <summary>
        /// Lazily filled cache behind FaixasDePrazos; null means not fetched yet.
        /// </summary>
        private List<FaixaDePrazoDePagamentoDTO> faixasDePrazos;

        public NotaFiscalDeCompraDTO Nota { get; }

        /// <summary>
        /// Reads the system parameter on every access, not once per form.
        /// </summary>
        public bool IsCustomizacaoFrotas { get { return ParametroDeSistemaCache.ValorDeParametroAsBool("JMK_CUSTOMIZACAO_COMPRAS"); } }
        public bool IsJustificarExclusao { get { return ParametroDeSistemaCache.ValorDeParametroAsBool("JUSTIFICAR_EXCLUSAO_CONTAS_A_PAGAR"); } }

        /// <summary>
        /// Payment-term bands, fetched at most once per form instance. If the fetch fails, the
        /// error is shown and an empty list is cached, so later reads do not retry and
        /// enquadraNaFaixaDePrazos then returns null.
        /// </summary>
        public List<FaixaDePrazoDePagamentoDTO> FaixasDePrazos
        {
            get
            {
                if (faixasDePrazos != null)
                    return faixasDePrazos;

                try
                {
                    showWaitCursor();
                    faixasDePrazos = Financeiro3.ListaFaixasDePrazosDePagamento(Login.SessionId);
                }
                catch (Exception ex)
                {
                    showMessage(ex);
                    faixasDePrazos = new List<FaixaDePrazoDePagamentoDTO>();
                }
                finally
                {
                    showDefaultCursor();
                }

                return faixasDePrazos;
            }
        }

        /// <summary>
        /// Only the edit button is enabled here; the other toolbar permissions are set in
        /// inicializa when the form loads.
        /// </summary>
        public FIntegraNotaFiscalDeCompra(NotaFiscalDeCompraDTO nota)
        {
            InitializeComponent();

            btEditarContaAPagar.Enabled = Login.PodeAcessar(163);
            Nota = nota;
        }

        #region métodos privados
        /// <summary>
        /// Runs on Load: applies the remaining button permissions, fills the header labels from
        /// Nota, loads the integrations and builds the totals row. Any failure is shown to the user
        /// and leaves the form open with whatever had been filled so far.
        /// </summary>
        private void inicializa()
        {
            try
            {
                btLancarEmContasAPagar.Enabled = Login.PodeAcessar(71);
                btVincularContaAPagar.Enabled = Login.PodeAcessar(71);

                btExcluirContaAPagar.Enabled = Login.PodeAcessar(121);
                btDispensarLancamento.Enabled = Login.PodeAcessar(355);

                // The embedded line break gives two-line headers; the designer's header style has
                // wrapping on, so the break is honoured.
                grid.Columns["ValorDaIntegracao"].HeaderText = $"Valor\n(R$)";
                grid.Columns["ValorDoObjeto"].HeaderText = $"Valor do Documento\n(R$)";

                // Number uses grouping with no decimals, for example 12345 with series 1 shows as
                // 12,345 - 1 under the current culture's separators.
                lbNumeroESerieNotaFiscal.Text = string.Format("{0:#,##0} - {1}", Nota.NumeroNotaFiscal, Nota.SerieNotaFiscal);
                lbDataDeEntrada.Text = Nota.DataDeEntrada.ToString("dd/MM/yyyy");
                lbNomeDoFornecedor.Text = Nota.NomeDoFornecedor;
                lbValorLiquido.Text = Nota.ValorLiquido.ToString("#,##0.00");

                showWaitCursor();
                List<IntegracaoDeNotaFiscalDeFornecedorDTO> integracoes = Compras.ListaIntegracoesDeNotaFiscalDeFornecedor(Login.SessionId, Nota.Id).ToList();
                dataSource.Replace(integracoes);
                // Replaces the designer's bindingSource as the grid's source, so rows come from
                // dataSource from here on.
                grid.DataSource = dataSource;
                calculaTotais();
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
        /// <summary>
        /// Must run right after dataSource.Replace. Called on a list that already ends in a TOTAL
        /// row, that row would be summed into the new one and a second TOTAL row added. Example:
        /// rows with Valor 100 and 250 give a TOTAL of 350 and Nota.ValorIntegrado = 350.
        /// </summary>
        private void calculaTotais()
        {
            dataSource.Add(new IntegracaoDeNotaFiscalDeFornecedorDTO { TipoDeIntegracao = "TOTAL" });
            var totais = dataSource.Last();
            // The new totals row is excluded by reference so it does not add to its own sums.
            // SaldoAPagar is not summed here.
            totais.Valor = dataSource.Where(integracao => integracao != totais).Select(integracao => integracao.Valor).Sum();
            totais.ValorDoObjeto = dataSource.Where(integracao => integracao != totais).Select(integracao => integracao.ValorDoObjeto).Sum();
            totais.ValorPago = dataSource.Where(integracao => integracao != totais).Select(integracao => integracao.ValorPago).Sum();

            // Assigned before the balance label is read, so the label is computed after the note
            // holds the new integrated total.
            Nota.ValorIntegrado = totais.Valor;
            lbSaldoAIntegrar.Text = Nota.SaldoAIntegrarComFinanceiro.ToString("#,##0.00");
        }
        /// <summary>
        /// Hosts a WPF dialog inside this WinForms form; setting the interop Owner to this form's
        /// handle keeps the dialog modal over it. A null DialogResult, as when the window is closed
        /// without confirming, counts as false.
        /// </summary>
        private bool editaJustificativa(JustificativaDTO justificativa)
        {
            System.Windows.Window window = new JustificativaView(justificativa);
            new WindowInteropHelper(window).Owner = this.Handle;
            window.ShowDialog();
            return window.DialogResult.GetValueOrDefault();
        }
        /// <summary>
        /// Picks the band with the smallest limit that still covers the value. Example: limits
        /// 1000, 5000 and 10000 with value 3200 give the 5000 band; 12000 gives null, as does an
        /// empty band list.
        /// </summary>
        private FaixaDePrazoDePagamentoDTO enquadraNaFaixaDePrazos(decimal valor)
        {
            return FaixasDePrazos.Where(f => f.ValorLimite >= valor).OrderBy(f => f.ValorLimite).FirstOrDefault();
        }
        #endregion

        #region métodos de eventos
        private void view_Load(object sender, EventArgs e)
        {
            inicializa();
        }

        /// <summary>
        /// Reloads the list and rebuilds the totals row in the same Replace-then-calculaTotais
        /// order as the other actions.
        /// </summary>
        private void btAtualizar_Click(object sender, EventArgs e)
        {
            try
            {
                List<IntegracaoDeNotaFiscalDeFornecedorDTO> integracoes = Compras.ListaIntegracoesDeNotaFiscalDeFornecedor(Login.SessionId, Nota.Id).ToList();
                dataSource.Replace(integracoes);
                calculaTotais();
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

        /// <summary>
        /// The last grid row is the TOTAL row, so it alone is drawn in bold.
        /// </summary>
        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex == grid.Rows.Count - 1)
            {
                e.CellStyle.Font = Fontes.Bold;
            }
        }

        /// <summary>
        /// All rows except the last are left untouched.
        /// </summary>
        private void grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < grid.Rows.Count - 1)
            {
                return;
            }

            // In the TOTAL row only the label and amount columns keep their values; Data,
            // DataVencimento and IdObjeto are blanked, since the synthetic row has no real date or
            // document.
            string[] colunasVisiveisNaLinhaTotais = new[] { "TipoDeIntegracao", "ValorDaIntegracao", "ValorDoObjeto", "ValorPago", "SaldoAPagar" };
            DataGridViewColumn column = grid.Columns[e.ColumnIndex];
            if (colunasVisiveisNaLinhaTotais.Contains(column.Name))
            {
                return;
            }

            e.Value = "";
        }

        private void btDesvincularContaAPagar_Click(object sender, EventArgs e)
        {
            try
            {
                // Does nothing with no selection or when the selected row is the TOTAL row, which
                // has no stored integration to delete.
                if (grid.SelectedRows.Count == 0 || grid.SelectedRows[0].Index == grid.LastRowIndex())
                {
                    return;
                }

                IntegracaoDeNotaFiscalDeFornecedorDTO integracao = grid.SelectedRows[0].DataBoundItem as IntegracaoDeNotaFiscalDeFornecedorDTO;
                // Built in every case and sent with the delete request. Only when the
                // justification parameter is on is it passed to the dialog, which requires 15 to
                // 1000 characters and accepts line breaks.
                JustificativaDTO justificativa = new JustificativaDTO()
                {
                    ComprimentoMaximo = 1000,
                    ComprimentoMinimo = 15,
                    IsAceitarReturn = true,
                    IsTextoObrigatorio = true,
                    Titulo = "Informe a justificativa"
                };

                // With the parameter on, cancelling the justification dialog aborts; with it off,
                // a plain yes/no confirmation decides.
                bool confirmado = IsJustificarExclusao ? editaJustificativa(justificativa) : Confirma("Confirma exclusão?");
                if (!confirmado)
                {
                    return;
                }

                ExclusaoDTO exclusaoDTO = new ExclusaoDTO
                {
                    Ids = new List<int> { integracao.Id },
                    Justificativa = justificativa,
                };
                showWaitCursor();
                // The server delete runs before the reload, so the grid reflects the list after
                // the deletion.
                RestClient.Post("ComprasAPI/NotasFiscaisDeEntrada/ExcluiIntegracao", exclusaoDTO);
                List<IntegracaoDeNotaFiscalDeFornecedorDTO> integracoes = Compras.ListaIntegracoesDeNotaFiscalDeFornecedor(Login.SessionId, Nota.Id).ToList();
                dataSource.Replace(integracoes);
                calculaTotais();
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

        /// <summary>
        /// Keyboard shortcuts while the grid has focus reuse the toolbar handlers: Delete removes
        /// the selected integration, F5 reloads and Escape closes the form.
        /// </summary>
        private void grid_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    btDesvincularContaAPagar_Click(btExcluirContaAPagar, e);
                    break;
                case Keys.F5:
                    btAtualizar_Click(btAtualizar, null);
                    break;
                case Keys.Escape:
                    Close();
                    break;
            }
        }

        private void btConsultar_Click(object sender, EventArgs e)
        {
            try
            {
                if (grid.SelectedRows.Count > 1)
                {
                    showMessage("Não é possível realizar esta operação com mais de uma conta ao mesmo tempo.");
                    return;
                }

                // The TOTAL row is the last grid row and is skipped like an empty selection.
                if (grid.SelectedRows.Count == 0 || grid.SelectedRows[0].Index == grid.Rows.Count - 1)
                {
                    return;
                }

                IntegracaoDeNotaFiscalDeFornecedorDTO integracao = (IntegracaoDeNotaFiscalDeFornecedorDTO)grid.SelectedRows[0].DataBoundItem;
                // Only integrations of type CONTA A PAGAR point to a payable; IdObjeto must also
                // be positive before the payable is fetched by it.
                if (integracao.TipoDeIntegracao != "CONTA A PAGAR")
                {
                    showMessage("Operação disponível apenas para integrações com contas a pagar.");
                    return;
                }

                if (integracao.IdObjeto <= 0)
                {
                    showMessage("Conta a pagar não vinculada a integração.");
                    return;
                }

                showWaitCursor();
                ContaAPagar conta = Financeiro.ConsultaContaAPagar(Login.SessionId, integracao.IdObjeto);

                // The cursor is restored before the modal opens so the user does not see a wait
                // cursor while viewing.
                showDefaultCursor();

                // Opened with true; the edit action opens the same form with false and reloads
                // afterwards, while this path does not reload.
                FEditaContaAPagar fTitulo = new FEditaContaAPagar(conta, true);
                fTitulo.ShowDialog();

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

        /// <summary>
        /// Same selection and type checks as btConsultar_Click, plus a refusal when the payable
        /// already has any paid amount.
        /// </summary>
        private void btEditarContaAPagar_Click(object sender, EventArgs e)
        {
            try
            {
                if (grid.SelectedRows.Count > 1)
                {
                    showMessage("Não é possível realizar esta operação com mais de uma conta ao mesmo tempo!", MessageBoxIcon.Asterisk);
                    return;
                }

                if (grid.SelectedRows.Count == 0 || grid.SelectedRows[0].Index == grid.Rows.Count - 1)
                {
                    return;
                }

                IntegracaoDeNotaFiscalDeFornecedorDTO integracao = (IntegracaoDeNotaFiscalDeFornecedorDTO)grid.SelectedRows[0].DataBoundItem;
                if (integracao.TipoDeIntegracao != "CONTA A PAGAR")
                {
                    showMessage("Operação disponível apenas para integrações com contas a pagar.");
                    return;
                }

                if (integracao.IdObjeto <= 0)
                {
                    showMessage("Conta a pagar não vinculada a integração.");
                    return;
                }

                showWaitCursor();
                ContaAPagar conta = Financeiro.ConsultaContaAPagar(Login.SessionId, integracao.IdObjeto);
                showDefaultCursor();

                if (conta.ValorPago > 0)
                {
                    showMessage("Não é possível realizar esta operação com títulos pagos!", MessageBoxIcon.Asterisk);
                    return;
                }

                Form f = new FEditaContaAPagar(conta, false);
                f.ShowDialog();

                // The list is reloaded only when the edit form returns OK; cancelling leaves the
                // grid as it was.
                if (f.DialogResult != DialogResult.OK)
                {
                    return;
                }

                List<IntegracaoDeNotaFiscalDeFornecedorDTO> integracoes = Compras.ListaIntegracoesDeNotaFiscalDeFornecedor(Login.SessionId, Nota.Id).ToList();
                dataSource.Replace(integracoes);
                calculaTotais();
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

        /// <summary>
        /// Checks run in order: remaining balance, entry type, accounting status, supplier present,
        /// and for the fleet setting a single client. A missing supplier throws, and the catch
        /// shows its message.
        /// </summary>
        private void btLancarEmContasAPagar_Click(object sender, EventArgs e)
        {
            try
            {
                if (Nota.SaldoAIntegrarComFinanceiro <= 0)
                {
                    showInfo("Nota já lançada em contas a pagar!");
                    return;
                }

                if (Nota.TipoDeEntrada == TipoDeEntradaVO.Bonificacao ||
                   Nota.TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferencia ||
                   Nota.TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferenciaContabilizavel ||
                   Nota.TipoDeEntrada == TipoDeEntradaVO.RecebimentoDeCompraJaFaturada)
                {
                    showInfo("Operação não permitida para o tipo de entrada '" + Nota.TipoDeEntrada.Nome + "'!");
                    return;
                }

                if (Nota.Contabilizada == "Não")
                {
                    showInfo("Nota ainda não contabilizada!");
                    return;
                }

                ClienteFornecedorDTO fornecedor = ClienteFornecedorCache.Consulta(Nota.IdFornecedor);

                if (fornecedor == null)
                    throw new Exception("Fornecedor não cadastrado!");

                // Distinct counts null as its own value, so items with IdCliente 5, 5 and null
                // give a count of 2 and the launch is refused.
                if (IsCustomizacaoFrotas && Nota.Itens.Select(item => item.IdCliente).Distinct().Count() > 1)
                {
                    showMessage("Notas associadas a ordens de serviços de clientes diferentes!");
                    return;
                }

                // The factory and the launch view take a collection of notes; here it always holds
                // just this note.
                IEnumerable<NotaFiscalDeCompraDTO> notas = new List<NotaFiscalDeCompraDTO>() { Nota };
                LancamentoDeContasAPagarDTO contasAPagar;
                         
                if (IsCustomizacaoFrotas)
                {
                    // The first item with a client decides the client whose trade name is passed
                    // to the factory; with no such item, or no cached client, an empty name is
                    // used.
                    int? idCliente = Nota.Itens.Where(item => item.IdCliente.HasValue).Select(item => item.IdCliente).FirstOrDefault();
                    ClienteFornecedorDTO cliente = ClienteFornecedorCache.Consulta(idCliente);
                    string nomeFantasia = cliente == null ? string.Empty : cliente.NomeFantasia;
                    // With a single note this equals the note's own remaining balance, which
                    // selects the payment-term band; the band may be null when none covers the
                    // amount.
                    decimal somaComplemento = notas.Select(nota => nota.SaldoAIntegrarComFinanceiro).Sum();
                    FaixaDePrazoDePagamentoDTO faixa = enquadraNaFaixaDePrazos(somaComplemento);
                    contasAPagar = new LancamentoDeContasAPagarFactory().Cria(notas, null, faixa, fornecedor.FormaDeCobranca, nomeFantasia);
                }
                else
                {
                    contasAPagar = new LancamentoDeContasAPagarFactory().Cria(notas, null, fornecedor.FormaDeCobranca);
                }
                

                Form f = new LancamentoDeContasAPagarView(new List<NotaFiscalDeCompraDTO>() { Nota }, contasAPagar);
                f.ShowDialog();

                // The grid is reloaded only when the launch view returns OK.
                if (f.DialogResult != DialogResult.OK)
                {
                    return;
                }

                showWaitCursor();
                List<IntegracaoDeNotaFiscalDeFornecedorDTO> integracoes = Compras.ListaIntegracoesDeNotaFiscalDeFornecedor(Login.SessionId, Nota.Id).ToList();
                dataSource.Replace(integracoes);
                calculaTotais();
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

        private void btVincularContaAPagar_Click(object sender, EventArgs e)
        {
            try
            {
                if (Nota.SaldoAIntegrarComFinanceiro <= 0)
                {
                    showInfo("Nota já lançada em contas a pagar!");
                    return;
                }

                if (Nota.Contabilizada == "Não")
                {
                    showInfo("Nota ainda não contabilizada!");
                    return;
                }

                // After this dialog closes, the list is reloaded whatever result it returned.
                FVinculaNFsComContaAPagar form = new FVinculaNFsComContaAPagar(new List<NotaFiscalDeCompraDTO> { Nota });
                form.ShowDialog();

                showWaitCursor();
                List<IntegracaoDeNotaFiscalDeFornecedorDTO> integracoes = Compras.ListaIntegracoesDeNotaFiscalDeFornecedor(Login.SessionId, Nota.Id).ToList();
                dataSource.Replace(integracoes);
                calculaTotais();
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

        /// <summary>
        /// Records that the note's balance is covered by its accounting entry instead of by
        /// payables.
        /// </summary>
        private void btDispensarLancamento_Click(object sender, EventArgs e)
        {
            try
            {
                if (Nota.SaldoAIntegrarComFinanceiro <= 0)
                {
                    showMessage("Não há saldo pendente a integrar!", MessageBoxIcon.Asterisk);
                    return;
                }

                if (Nota.Contabilizada == "Não")
                {
                    showMessage("Para realizar esta operação, é necessário que a nota fiscal esteja contabilizada!", MessageBoxIcon.Asterisk);
                    return;
                }

                // Allowed only when the whole remaining balance equals the accounting entry's
                // value. Example: with entry 800 and nothing integrated, the balance 800 matches;
                // after 300 has been integrated the balance is 500 and the action is refused.
                if (Nota.SaldoAIntegrarComFinanceiro != Nota.LancamentoContabil.Valor)
                {
                    showMessage("Este tipo de integração não pode ser combinado com outras integrações!", MessageBoxIcon.Asterisk);
                    return;
                }
                // A new integration dated today, pointing at the accounting entry and valued at
                // the entry's full amount.
                IntegracaoDeNotaFiscalDeFornecedor integracao = new IntegracaoDeNotaFiscalDeFornecedor
                {
                    Data = DateTime.Today,
                    IdNotaFiscal = Nota.Id,
                    TipoDeIntegracao = "LANCAMENTO CONTABIL",
                    IdObjeto = Nota.LancamentoContabil.Id,
                    ValorDoObjeto = (decimal)Nota.LancamentoContabil.Valor,
                    Valor = (decimal)Nota.LancamentoContabil.Valor,
                };

                showWaitCursor();
                // Saved through the Compras service before reloading, so the new row and updated
                // totals appear together.
                Compras.SalvaIntegracaoDeNotaFiscalDeFornecedor(Login.SessionId, integracao);
                List<IntegracaoDeNotaFiscalDeFornecedorDTO> integracoes = Compras.ListaIntegracoesDeNotaFiscalDeFornecedor(Login.SessionId, Nota.Id).ToList();
                dataSource.Replace(integracoes);
                calculaTotais();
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
        #endregion
    }
}
