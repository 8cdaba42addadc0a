/*
 * Exercises the purchase invoice editor as a user would, each test on a fresh, unsaved invoice
 * 4321 that Abre builds and shows. The constructor signs in and resets the in-memory store, and
 * Dispose resets it again so later test classes see the original seed. The tests reach the view's
 * private fields and handlers through Telas, and wrap any step that may open a modal dialog in
 * Telas.Responde, which answers and records it. Checks compare the labels' pt-BR formatted text
 * and the view model's DTO, and use the store's count of invoice 4321 to show whether anything was
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Infra.Type;
using Servidor;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using Xunit;

namespace ValnoVia.Tests
{
    // What the user sees on screen "041" while editing: the totals, the lookups' keys and a refused save (company 1, supplier 5).
    public class TelaDaNotaFiscalDeCompraTests : IDisposable
    {
        public TelaDaNotaFiscalDeCompraTests()
        {
            Telas.AbreSessao();
            Banco.Reinicia();
        }

        // The other screens' tests read the seed as shipped.
        public void Dispose() => Banco.Reinicia();

        private static NotaFiscalDeCompraView Abre()
        {
            var nota = new NotaFiscalDeCompraDTO
            {
                DataDeEmissao = DateTime.Today, DataDeEntrada = DateTime.Today, NumeroNotaFiscal = 4321, SerieNotaFiscal = "1", IdTipoDeEntrada = 1, IdFornecedor = 5,
                Empresa = new NotaFiscalDeCompraDTO.EmpresaDTO { Id = 1, NomeFantasia = "Vale do Cerrado - Matriz" }, IdInscricaoEstadual = 1,
                Itens = new ExtendedBindingList<NotaFiscalDeCompraDTO.ItemDTO>(), LancamentoContabil = new LancamentoContabilDTO(), NotasReferenciadas = new List<NotaFiscalDeCompraDTO.NotaReferenciadaDTO>(),
                Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO { Itens = new List<NotaFiscalDeCompraDTO.RetencaoDTO>() }
            };
            // Fills the withholdings list with one row per tax name, so the later edit can find
            // the "INSS" row in gridRetencoes.
            nota.MergeRetencoes(Constants.Constants.NomeDeImposto.NomesDeImpostosComRetencao);
            var tela = new NotaFiscalDeCompraView(nota, false);
            tela.Show();
            // Lets the shown form handle its pending messages before the tests read or set its
            // controls.
            Application.DoEvents();
            return tela;
        }

        private static string Texto(Form tela, string campo) => Telas.Campo<Control>(tela, campo).Text;

        // Enter on the supplier lookup's open list picks the supplier: the form's "Salvar" is not pressed.
        // Then the totals follow the imported order item, the typed discount and the withholdings.
        [Fact]
        public void EnterEscolheOFornecedorEOsTotaisNaTelaAcompanhamItensDescontoERetencoes()
        {
            using (var tela = Abre())
            {
                var caixa = Telas.Campo<GRBase.components.LookupTextBox>(tela, "lookupFornecedor").TextBox;
                caixa.Focus();
                caixa.Text = "Fertiliz";
                // A raw WM_KEYDOWN for Enter, sent to the lookup's inner text box.
                var enter = Message.Create(caixa.Handle, 0x0100, (IntPtr)Keys.Enter, IntPtr.Zero);
                // MessageNeeded means the text box keeps Enter, so the form's accept button never
                // fires; with no save, no dialog is recorded.
                var dialogos = Telas.Responde(() => Assert.Equal(PreProcessControlState.MessageNeeded, caixa.PreProcessControlMessage(ref enter)));
                Assert.Empty(dialogos);
                // With Enter kept by the text box, its own key handler is called directly to pick
                // the matching supplier from the open list.
                Telas.Chama(caixa, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                var nota = Telas.Campo<NotaFiscalDeCompraViewModel>(tela, "viewModel").Nota;
                // The supplier's CNPJ in digits, as the list's new row reads it.
                Assert.Equal((1, "12845693000100"), (nota.IdFornecedor, nota.CnpjCpfDoFornecedor));
                // No saved invoice 4321 shows that Enter did not go on to save the form.
                Assert.Equal(0, Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").Count(n => n.NumeroNotaFiscal == 4321));

                // The import dialog's first order row is checked, then Responde presses its accept
                // button.
                Telas.Responde(() => Telas.Chama(tela, "btImportarOrdemDeCompra_LinkClicked", null, null),
                    preenche: d => Telas.Campo<DataGridView>(d, "grid").Rows[0].Cells[0].Value = true);
                Assert.Equal(("30.400,00", "30.400,00"), (Texto(tela, "lbValorLiquidoDosItens"), Texto(tela, "lbValorLiquidoDaNota")));
                Telas.Campo<Control>(tela, "tbValorDoDesconto").Text = "100";
                Assert.Equal("30.300,00", Texto(tela, "lbValorLiquidoDaNota"));
                Telas.Responde(() => Telas.Clica(tela, "btAlterarRetencoes_Click"), preenche: d =>
                    Telas.Campo<DataGridView>(d, "gridRetencoes").Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "INSS").Cells[1].Value = 1.5m);
                // INSS at 1,5% of the items' 30.400,00 gives 456,00, and the discounted 30.300,00
                // minus 456,00 gives 29.844,00.
                Assert.Equal(("456,00", "29.844,00"), (Texto(tela, "lbValorTotalDasRetencoes"), Texto(tela, "lbValorLiquidoDaNota")));
                tela.Close();
            }
        }

        // The weighing picked on its lookup shows its ticket; cleared, the invoice is left without one.
        [Fact]
        public void PesagemEscolhidaELimpaNaTela()
        {
            using (var tela = Abre())
            {
                var lookup = Telas.Campo<GRBase.components.LookupTextBox>(tela, "lookupPesagem");
                var nota = Telas.Campo<NotaFiscalDeCompraViewModel>(tela, "viewModel").Nota;
                // Setting the id fills both the invoice's weighing id and its description from the
                // lookup.
                lookup.SelectedId = 1;
                Assert.Equal((1, "BM/5121 - 08/12/2026 09:42 - NKR-4521 - 37.200 Kg"), (nota.IdPesagem, nota.DescricaoDaPesagem));

                // Clearing the weighing must open no confirmation or message.
                Assert.Empty(Telas.Responde(() => lookup.SelectedId = null));
                Assert.Equal((null, ""), (nota.IdPesagem, lookup.TextBox.Text));
                tela.Close();
            }
        }

        // An entry date cleared on screen: the save is refused with the store's message and the form stays open.
        [Fact]
        public void SalvarSemDataDeEntradaMostraAMensagemEMantemATela()
        {
            using (var tela = Abre())
            {
                Telas.Campo<GRBase.components.DateTextBox>(tela, "tbDataDeEntrada").TextBox.Text = "";
                // Yes answers any confirmation on the way; the refusal message is the last dialog
                // recorded.
                var dialogos = Telas.Responde(() => Telas.Clica(tela, "btSalvar_Click"), DialogResult.Yes);
                Assert.Equal("Para esta operação é necessário informar a data de entrada!", dialogos.Last().Texto);
                Assert.True(tela.Visible);
                // A result other than OK means the editor did not finish as saved.
                Assert.NotEqual(DialogResult.OK, tela.DialogResult);
                Assert.Equal(0, Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").Count(n => n.NumeroNotaFiscal == 4321));
                tela.Close();
            }
        }
    }
}
