/*
 * Drives the "054 - Fretes de compras" list through its private handlers: choosing which freights
 * to list, filtering by carrier, authorizing and cancelling a payment, and refusing freights from
 * two carriers. Each test starts from a fresh session and a reset database. It then reads the
 * grid's bound items, whose last row is a total with Id 0, and compares them with what the
 * ComprasAPI and the database hold after each action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Servidor;
using WebserviceClients.Rest;
using Xunit;

namespace ValnoVia.Tests
{
    // Screen "054 - Fretes de compras" driven through its own handlers, over the seeded freights (ids 1-4 not authorized, 5 authorized).
    public class FretesDeComprasTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from the seeded
        /// freights.
        /// </summary>
        public FretesDeComprasTests()
        {
            Telas.AbreSessao();
            Servidor.Banco.Reinicia();
        }

        [Theory]
        [InlineData(0, new[] { 1, 2, 3, 4 }, 109600, 10352.00, 10280.00, 94.45, 1.20)]
        [InlineData(1, new[] { 5 }, 38400, 4224.00, 4224.00, 110.00, 0)]
        [InlineData(2, new[] { 1, 2, 3, 4, 5 }, 148000, 14576.00, 14504.00, 98.49, 1.20)]
        public void ListaOsFretesDaEscolhaComATotalizacao(int escolha, int[] ids, int peso, double bruto, double liquido, double porTonelada, double precoDesconto)
        {
            using (var tela = Abre())
            {
                Telas.Campo<ComboBox>(tela, "cbListar").SelectedIndex = escolha;
                Telas.Clica(tela, "cbListar_SelectionChangeCommitted");

                var linhas = Linhas(tela);
                // The total row is left out before comparing ids, and order is ignored.
                Assert.Equal(ids, linhas.Take(linhas.Count - 1).Select(l => l.Id).OrderBy(i => i));
                Assert.Equal("26.531.894/0001-30", linhas.First(l => l.Id == ids[0]).CpfCnpjDaTransportadora);
                var total = linhas.Last();
                Assert.Equal(0, total.Id);
                Assert.Equal(peso, total.PesoLiquido);
                Assert.Equal((decimal)bruto, total.ValorTotalBruto);
                Assert.Equal((decimal)liquido, total.ValorTotalLiquido);
                Assert.Equal((decimal)porTonelada, total.ValorPorTonelada);
                Assert.Equal((decimal)precoDesconto, total.PrecoDesconto);
            }
        }

        [Fact]
        public void FiltraPelaTransportadoraERecalculaOsTotais()
        {
            using (var tela = Abre())
            {
                Telas.Campo<ComboBox>(tela, "cbListar").SelectedIndex = 2;
                Telas.Clica(tela, "cbListar_SelectionChangeCommitted");
                // The first carrier other than 5; unchecking it must leave exactly carrier 5's
                // freights.
                var outra = Linhas(tela).First(l => l.IdTransportadora != 5).NomeDaTransportadora;
                var filtro = Telas.Campo<ToolStripDropDownButton>(tela, "btFiltrar").DropDownItems.Cast<ToolStripItem>().Single(i => (string)i.Tag == "NomeDaTransportadora");

                Telas.Responde(() => Telas.Chama(tela, "btFiltrar_DropDownItemClicked", null, new ToolStripItemClickedEventArgs(filtro)),
                    preenche: dialogo => Desmarca(dialogo, outra));

                var linhas = Linhas(tela);
                // Both flags set to true bring every freight, and from these only carrier 5's are
                // expected.
                var fretes = Fretes(true, true).Where(f => f.IdTransportadora == 5).ToList();
                Assert.Equal(fretes.Select(f => f.Id).OrderBy(i => i), linhas.Take(linhas.Count - 1).Select(l => l.Id).OrderBy(i => i));
                Assert.Equal(fretes.Sum(f => f.ValorTotalLiquido), linhas.Last().ValorTotalLiquido);
            }
        }

        [Fact]
        public void AutorizaECancelaOPagamentoDeDoisFretes()
        {
            using (var tela = Abre())
            {
                Seleciona(tela, 1, 2);
                // Only the authorization dialog appears.
                Assert.Equal(new[] { "AutorizacaoDePagamentoDeServicosView" }, Telas.Responde(() => Telas.Clica(tela, "btAutorizarPagamento_Click")).Select(d => d.Tipo));

                var autorizados = Fretes(false, true).Where(f => f.Id == 1 || f.Id == 2).ToList();
                Assert.Equal(2, autorizados.Count);
                var idAutorizacao = autorizados[0].IdAutorizacaoDePagamento.Value;
                // Both freights share one authorization, closed today.
                Assert.All(autorizados, f => Assert.Equal((idAutorizacao, DateTime.Today), (f.IdAutorizacaoDePagamento.Value, f.DataFechamento.Value)));
                var conta = Assert.Single(Banco.Conjunto<ContaAPagar>("ContasAPagar"), c => c.IdAutorizacaoDePagamento == idAutorizacao);
                // One payable covers the whole authorization: supplier 5, company 1, 5198.00, due
                // today.
                Assert.Equal((5, 1, 5198.00m, DateTime.Today), (conta.IdFornecedor, conta.IdEmpresa, conta.ValorPrincipal, conta.DataVencimento));
                // The open grid shows the new authorization without being reopened.
                Assert.All(Linhas(tela).Where(l => l.Id == 1 || l.Id == 2), l => Assert.Equal(idAutorizacao, l.IdAutorizacaoDePagamento));

                Seleciona(tela, 1, 2);
                // The cancellation question is answered Yes.
                Assert.Equal(new[] { "MessageBoxForm" }, Telas.Responde(() => Telas.Clica(tela, "btCancelarAutorizacao_Click"), DialogResult.Yes).Select(d => d.Tipo));

                // Both freights are back among those not authorized, their payable is gone and
                // their grid rows lose the authorization.
                Assert.Equal(new[] { 1, 2 }, Fretes(true, false).Select(f => f.Id).Where(id => id <= 2).OrderBy(id => id));
                Assert.DoesNotContain(Banco.Conjunto<ContaAPagar>("ContasAPagar"), c => c.IdAutorizacaoDePagamento == idAutorizacao);
                Assert.All(Linhas(tela).Where(l => l.Id == 1 || l.Id == 2), l => Assert.Null(l.IdAutorizacaoDePagamento));
                var historico = RestClient.Get<List<Transacao>>("AdministracaoAPI/Transacoes/Lista", "CONHECIMENTOS DE TRANSPORTE", 2);
                // Exactly two history transactions mention the authorization by its id.
                Assert.Equal(2, historico.Count(t => t.Descricao.Contains($"autorização {idAutorizacao}") || t.Descricao.Contains($"pagamento {idAutorizacao} ")));
            }
        }

        [Fact]
        public void RecusaAutorizarFretesDeDuasTransportadoras()
        {
            using (var tela = Abre())
            {
                var autorizacoes = Banco.Conjunto<AutorizacaoDePagamentoDeServicosDTO>("AutorizacoesDePagamentoDeServicos").Count;
                // Freights 1 and 3 belong to different carriers, so the authorization is refused
                // and nothing is saved.
                Seleciona(tela, 1, 3);
                var dialogo = Assert.Single(Telas.Responde(() => Telas.Clica(tela, "btAutorizarPagamento_Click")));
                Assert.Equal(("MessageBoxForm", "Para esta operação selecione apenas fretes da mesma transportadora!"), dialogo);
                Assert.Equal(autorizacoes, Banco.Conjunto<AutorizacaoDePagamentoDeServicosDTO>("AutorizacoesDePagamentoDeServicos").Count);
                Assert.Contains(Fretes(true, false), f => f.Id == 1);
            }
        }

        private static FListaFretesDeCompras Abre()
        {
            var tela = new FListaFretesDeCompras();
            tela.Show();
            // DoEvents lets the shown form handle its pending messages before the test drives it.
            Application.DoEvents();
            return tela;
        }

        private static List<FretesDeComprasDTO.Item> Fretes(bool semPagamentoAutorizado, bool pagamentoAutorizado)
        {
            // The two flags select freights without and with an authorized payment, and setting
            // both lists them all.
            return RestClient.Get<FretesDeComprasDTO>("ComprasAPI/FretesDeCompras", semPagamentoAutorizado, pagamentoAutorizado).Itens;
        }

        private static List<FretesDeComprasDTO.Item> Linhas(Form tela)
        {
            // The result includes the total row, so callers drop the last item when comparing ids.
            return Telas.Campo<DataGridView>(tela, "grid").Rows.Cast<DataGridViewRow>().Select(r => (FretesDeComprasDTO.Item)r.DataBoundItem).ToList();
        }

        private static void Desmarca(Form dialogo, string opcao)
        {
            var lista = dialogo.Controls.OfType<CheckedListBox>().Single();
            // The option must be in the list, because IndexOf returns −1 otherwise and
            // SetItemChecked then throws.
            lista.SetItemChecked(lista.Items.IndexOf(opcao), false);
        }

        private static void Seleciona(Form tela, params int[] ids)
        {
            var grid = Telas.Campo<DataGridView>(tela, "grid");
            // The selection is rebuilt from scratch, and the total row, with Id 0, never matches a
            // requested id.
            grid.ClearSelection();
            foreach (DataGridViewRow linha in grid.Rows)
                linha.Selected = ids.Contains(((FretesDeComprasDTO.Item)linha.DataBoundItem).Id);
        }
    }
}
