/*
 * Drives the purchase-invoice screens through their WinForms handlers against a reseeded
 * in-process server and checks the payables that result. Each test either opens the invoice list
 * and acts through its menu handlers, which open the payables entry or the link dialog, or opens
 * one invoice's integration screen directly. Telas.Responde gathers every dialog opened during an
 * action as type and text pairs, and can fill it through preenche or answer it with a
 * DialogResult. Results are read back from the grids' bound rows and from the Compras, Financeiro
 * and FinanceiroAPI services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Presentation.Infra.Factory;
using Servidor;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using WebserviceClients.Services;
using Xunit;

namespace ValnoVia.Tests
{
    // Payables of purchase invoices (issue 10) over the seed, from the list screen and the linked-payables dialog: invoice 14
    // (7.700,00, posted, not in payables), invoice 15 (5.680,00, linked to payable 2).
    public class ContasAPagarDeNotasTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from a freshly reset
        /// seed and no test sees another's payables or links.
        /// </summary>
        public ContasAPagarDeNotasTests()
        {
            Telas.AbreSessao();
            Banco.Reinicia();
        }

        [Fact]
        public void NumeroDeParcelasRedivideOTotalEVencimentosSeguemAFrequencia()
        {
            var nota = Compras.ConsultaNotaFiscalDeCompra("s", 14);
            var lancamento = new LancamentoDeContasAPagarFactory().Cria(new[] { nota }, null, "Boleto");
            using (var view = new LancamentoDeContasAPagarView(new List<NotaFiscalDeCompraDTO> { nota }, lancamento))
            {
                // The view is built but never shown, so its load handler is run by name to fill
                // the view model before any field is set.
                Telas.Clica(view, "view_Load");
                var vm = Telas.Campo<LancamentoDeContasAPagarViewModel>(view, "viewModel");

                // Three instalments over 7.700,00 give 7700 / 3 = 2566.666..., so the first two
                // round to 2566.67 and the last takes the remainder, 7700 - 5133.34 = 2566.66. The
                // fortnightly frequency puts the due dates 15 and 30 days after the first.
                Parcelas(view, "3");
                Telas.Campo<ComboBox>(view, "cbFrequencia").SelectedItem = "Quinzenal";
                Telas.Clica(view, "btGeraVencimentos_Click");

                var primeiro = new DateTime(2027, 1, 2);
                Assert.Equal(new[] { (primeiro, 2566.67m), (primeiro.AddDays(15), 2566.67m), (primeiro.AddDays(30), 2566.66m) },
                    vm.Parcelas.Select(p => (p.DataVencimento, p.ValorPrincipal)));
                // The principal total stays 7.700,00 after the split, so the rounding cent is not
                // lost.
                Assert.Equal("7.700,00", Telas.Campo<TextBox>(view, "txValorPrincipal").Text);

                // Thirteen instalments are refused with a message box, and both the text box and
                // the instalment list keep the previous three.
                var recusa = Telas.Responde(() => Parcelas(view, "13"));
                Assert.Equal(("MessageBoxForm", "Número de parcelas superior a 12"), Assert.Single(recusa));
                Assert.Equal(("3", 3), (Telas.Campo<TextBox>(view, "txNumeroDeParcelas").Text, vm.Parcelas.Count));
            }
        }

        // From the list screen: invoice 14 launched in three monthly instalments, the second backed by forecast 3 (20.000,00), the third
        // with provisioned interest; its linked payables then shown with a zero balance.
        [Fact]
        public void ListaLancaANotaEmTresParcelasEMostraAsContasVinculadas()
        {
            using (var lista = AbreLista())
            {
                Seleciona(lista, 14);
                var salvar = new List<(string Tipo, string Texto)>();
                var dialogos = Telas.Responde(() => Telas.Clica(lista, "mnLancarEmContasAPagar_Click"), preenche: d =>
                {
                    var view = (LancamentoDeContasAPagarView)d;
                    Parcelas(view, "3");
                    Telas.Clica(view, "btGeraVencimentos_Click");
                    // Column colPrevisao on row index 1 is the second instalment; clicking it ties
                    // that instalment to forecast 3 through a nested dialog that this inner
                    // Responde captures.
                    Telas.Responde(() => Telas.Chama(view, "grid_CellContentClick", null, new DataGridViewCellEventArgs(Telas.Campo<DataGridViewButtonColumn>(view, "colPrevisao").Index, 1)));
                    // Row index 2 is the third instalment. Its 25,50 of provisioned interest
                    // raises that payable's Valor to 2566.66 + 25.50 = 2592.16 while its principal
                    // stays 2566.66.
                    Telas.Campo<DataGridView>(view, "grid").Rows[2].Cells["ValorDosJurosProvisionados"].Value = 25.50m;
                    Telas.Campo<TextBox>(view, "txContaDeDebito").Text = "421";
                    // Setting Text does not raise Validated in WinForms, so each account handler
                    // is run explicitly after its text is set.
                    Telas.Clica(view, "txContaDeDebito_Validated");
                    Telas.Campo<TextBox>(view, "txContaDeCredito").Text = "202";
                    Telas.Clica(view, "txContaDeCredito_Validated");
                    // Salvar opens a dialog of its own, answered here; the entry closes itself once saved.
                    salvar = Telas.Responde(() => Telas.Clica(view, "btSalvar_Click"));
                    view.AcceptButton = null;
                });

                // 02/01/2027 is a Saturday: the weekend dialog moves the first instalment to Monday.
                Assert.Equal(new[] { "LancamentoDeContasAPagarView" }, dialogos.Select(d => d.Tipo));
                // Only the save dialog opens inside the entry, so salvar holds exactly one plain
                // Form.
                Assert.Equal(new[] { "Form" }, salvar.Select(d => d.Tipo));
                Assert.Equal(7700m, Linha(lista, 14).Nota.ValorContasAPagar);

                var linhas = new List<IntegracaoDeNotaFiscalDeFornecedorDTO>();
                var saldo = "";
                Telas.Responde(() => Telas.Clica(lista, "mnContasAPagarVinculadas_Click"), preenche: d => { linhas = Linhas(d); saldo = Telas.Campo<Label>(d, "lbSaldoAIntegrar").Text; });
                // The linked-payables dialog shows one row per payable plus a TOTAL row, so three
                // instalments give four rows. A balance of 0,00 means the whole 7.700,00 is
                // integrated.
                Assert.Equal(new[] { "CONTA A PAGAR", "CONTA A PAGAR", "CONTA A PAGAR", "TOTAL" }, linhas.Select(l => l.TipoDeIntegracao));
                Assert.Equal((7700m, "0,00"), (linhas.Last().Valor, saldo));
                var contas = linhas.Take(3).Select(l => FinanceiroAPI.ConsultaContaAPagar(l.IdObjeto)).ToList();
                // Only the first due date moves to the Monday. The later monthly dates keep the
                // original day of the month.
                Assert.Equal(new[] { (new DateTime(2027, 1, 4), 2566.67m, 2566.67m), (new DateTime(2027, 2, 2), 2566.67m, 2566.67m), (new DateTime(2027, 3, 2), 2566.66m, 2592.16m) },
                    contas.Select(c => (c.DataVencimento, c.ValorPrincipal, c.Valor)));
                // Forecast 3 drops from 20.000,00 to 17.433,33 by the second instalment's 2566.67.
                Assert.Equal(17433.33m, Financeiro.ConsultaContaAPagar("s", 3).ValorPrincipal);
            }
        }

        // The toolbar's buttons show only their image: its blank placeholder is opaque, so they can be seen.
        [Fact]
        public void BotoesSoDeImagemSaoVistos()
        {
            using (var tela = Abre(15))
            {
                var botoes = Telas.Campo<ToolStrip>(tela, "toolBar").Items.OfType<ToolStripButton>().Where(b => b.DisplayStyle == ToolStripItemDisplayStyle.Image).ToList();
                Assert.Equal(7, botoes.Count);
                // The pixel at (8, 8) sits at the middle of each 16 by 16 image and must be opaque
                // light gray.
                Assert.All(botoes, b => Assert.Equal((16, 16, System.Drawing.Color.LightGray.ToArgb()), (b.Image.Width, b.Image.Height, ((System.Drawing.Bitmap)b.Image).GetPixel(8, 8).ToArgb())));
            }
        }

        [Fact]
        public void ExcluirOVinculoDevolveOSaldoAIntegrarEZeraOTotal()
        {
            using (var tela = Abre(15))
            {
                Assert.Equal("0,00", Telas.Campo<Label>(tela, "lbSaldoAIntegrar").Text);
                var grid = Telas.Campo<DataGridView>(tela, "grid");
                // Clearing first leaves row 0, the link to payable 2, as the only selected row
                // when the unlink handler runs.
                grid.ClearSelection();
                grid.Rows[0].Selected = true;

                // DialogResult.Yes answers the confirmation, so the link is actually removed.
                var dialogos = Telas.Responde(() => Telas.Clica(tela, "btDesvincularContaAPagar_Click"), DialogResult.Yes);

                Assert.Equal(("MessageBoxForm", "Confirma exclusão?"), Assert.Single(dialogos));
                // With the only link gone just the TOTAL row is left, at zero. The full 5.680,00
                // returns to the balance on screen and on the stored invoice.
                var total = Assert.Single(Linhas(tela));
                Assert.Equal(("TOTAL", 0m), (total.TipoDeIntegracao, total.Valor));
                Assert.Equal("5.680,00", Telas.Campo<Label>(tela, "lbSaldoAIntegrar").Text);
                Assert.Equal(5680m, Compras.ConsultaNotaFiscalDeCompra("s", 15).SaldoAIntegrarComFinanceiro);
            }
        }

        // From the list screen: invoice 16 (350,00, posted) linked to payable 4 (350,00, same supplier and company, not linked),
        // which is then edited from the linked-payables dialog.
        [Fact]
        public void ListaVinculaANotaAContaExistenteEAContaEAlterada()
        {
            using (var lista = AbreLista())
            {
                Seleciona(lista, 16);
                var vincular = Telas.Responde(() => Telas.Clica(lista, "mnVincularAContaAPagar_Click"),
                    preenche: d => Assert.Equal(new[] { 4 }, Telas.Campo<DataGridView>(d, "grid").Rows.Cast<DataGridViewRow>().Select(r => ((Domain.entity.ContaAPagar)r.DataBoundItem).Id)));

                Assert.Equal(new[] { "FVinculaNFsComContaAPagar" }, vincular.Select(d => d.Tipo));
                Assert.Equal(350m, Linha(lista, 16).Nota.ValorContasAPagar);
            }
            using (var tela = Abre(16))
            {
                Assert.Equal(new[] { ("CONTA A PAGAR", 4, 350m), ("TOTAL", 0, 350m) }, Linhas(tela).Select(l => (l.TipoDeIntegracao, l.IdObjeto, l.Valor)));
                var grid = Telas.Campo<DataGridView>(tela, "grid");
                grid.ClearSelection();
                grid.Rows[0].Selected = true;
                // The edit dialog is filled with a new document number. The assertion below reads
                // it back from the server, which shows the edit was saved.
                Telas.Responde(() => Telas.Clica(tela, "btEditarContaAPagar_Click"), preenche: d => Telas.Campo<TextBox>(d, "txNumeroDocumento").Text = "FAT-1130-A");

                Assert.Equal("FAT-1130-A", Financeiro.ConsultaContaAPagar("s", 4).NumeroDocumento);
            }
        }

        // From the list screen: invoice 13 has no accounting entry, so it is refused before the entry opens.
        [Fact]
        public void ListaRecusaLancarNotaNaoContabilizada()
        {
            using (var lista = AbreLista())
            {
                Seleciona(lista, 13);
                var dialogos = Telas.Responde(() => Telas.Clica(lista, "mnLancarEmContasAPagar_Click"));

                Assert.Equal(("MessageBoxForm", "Para esta operação selecione apenas notas já contabilizadas!"), Assert.Single(dialogos));
                // No integration is stored for invoice 13, so the refusal happens before anything
                // is written.
                Assert.Empty(Compras.ListaIntegracoesDeNotaFiscalDeFornecedor("s", 13));
            }
        }

        // From the list screen: invoice 18 (280,00, posted) is waived against its accounting entry and its row shows it integrated.
        [Fact]
        public void ListaDispensaOLancamentoDaNota()
        {
            using (var lista = AbreLista())
            {
                Seleciona(lista, 18);
                // Yes answers the confirmation. The "Concluído!" message that follows is only
                // recorded in dialogos.
                var dialogos = Telas.Responde(() => Telas.Clica(lista, "mnDispensarLancamento_Click"), DialogResult.Yes);

                Assert.Equal(new[] { "Confirma a dispensa?", "Concluído!" }, dialogos.Select(d => d.Texto));
                var integracao = Assert.Single(Compras.ListaIntegracoesDeNotaFiscalDeFornecedor("s", 18));
                // A waived invoice is integrated against accounting entry 9 for its full 280,00
                // rather than against a payable.
                Assert.Equal(("LANCAMENTO CONTABIL", 9, 280m), (integracao.TipoDeIntegracao, integracao.IdObjeto, integracao.Valor));
                Assert.Equal(280m, Linha(lista, 18).Nota.ValorContasAPagar);
            }
        }

        private static NotasFiscaisDeComprasView AbreLista()
        {
            var lista = new NotasFiscaisDeComprasView();
            lista.Show();
            // DoEvents processes the messages queued by Show before the test reads the grid or
            // calls handlers.
            Application.DoEvents();
            return lista;
        }

        private static NotasFiscaisDeComprasViewModel.NotaVM Linha(Form lista, int idNota)
        {
            // Single throws when the invoice is not listed or is listed twice, so a missing row
            // fails the test here and not at a later assertion.
            return Telas.Campo<DataGridView>(lista, "grid").Rows.Cast<DataGridViewRow>().Select(r => (NotasFiscaisDeComprasViewModel.NotaVM)r.DataBoundItem).Single(n => n.Id == idNota);
        }

        private static void Seleciona(Form lista, int idNota)
        {
            var grid = Telas.Campo<DataGridView>(lista, "grid");
            // Setting CurrentCell makes the invoice's row the current one, which the list's menu
            // handlers act on.
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => ((NotasFiscaisDeComprasViewModel.NotaVM)r.DataBoundItem).Id == idNota).Cells[0];
        }

        private static void Parcelas(Form view, string numero)
        {
            Telas.Campo<TextBox>(view, "txNumeroDeParcelas").Text = numero;
            // The instalment count takes effect only through its Validated handler, run here
            // because setting Text does not raise it.
            Telas.Clica(view, "txNumeroDeParcelas_Validated");
        }

        private static FIntegraNotaFiscalDeCompra Abre(int idNota)
        {
            // The screen is built from the invoice as the service returns it now, so it reflects
            // whatever earlier steps of the same test changed.
            var tela = new FIntegraNotaFiscalDeCompra(Compras.ConsultaNotaFiscalDeCompra("s", idNota));
            tela.Show();
            Application.DoEvents();
            return tela;
        }

        private static List<IntegracaoDeNotaFiscalDeFornecedorDTO> Linhas(Form tela)
        {
            // The rows are the integration DTOs bound to the grid, including the TOTAL row, in the
            // order the screen shows them.
            return Telas.Campo<DataGridView>(tela, "grid").Rows.Cast<DataGridViewRow>().Select(r => (IntegracaoDeNotaFiscalDeFornecedorDTO)r.DataBoundItem).ToList();
        }
    }
}
