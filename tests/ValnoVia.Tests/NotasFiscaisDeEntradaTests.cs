/*
 * Tests the incoming-invoice list view model and the purchase order's budget checks, all against
 * the in-process server store. Each test's data comes from the seed that the constructor restores.
 * The list view model gets a recording IViewServices, so its error reports and confirmation
 * questions can be asserted afterwards; every confirmation is answered yes. The editor and the
 * order form are built as real forms, and their view models are reached through Telas.Campo. The
 * budget checks are also called straight through the REST client, and the stored order entity is
 * edited in place between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using GRBase.Interfaces;
using Servidor;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using Xunit;

namespace ValnoVia.Tests
{
    // The incoming-invoice list's view model (its WPF control does not load under Mono) with the view services the control
    // gives it, and the purchase-order form's budget checks.
    public class NotasFiscaisDeEntradaTests
    {
        public NotasFiscaisDeEntradaTests()
        {
            // xUnit builds a new instance for every test, so this session and store reset run
            // before each one and no test sees another's inserts, deletions or edits.
            Telas.AbreSessao();
            Banco.Reinicia();
        }

        // Invoices 11-13 and 16-18 are company 1's, 14 and 15 company 2's; 15 is launched in payables.
        [Fact]
        public void FiltroDeUmaEmpresaAplicadoSalvoERestauradoPeloCancelar()
        {
            var viewModel = new NotasFiscaisDeEntradaViewModel(new Servicos());
            // Before any filter is applied all eight seed invoices are listed. Ids are sorted
            // because the view model's order is not what is being checked.
            Assert.Equal(new[] { 11, 12, 13, 14, 15, 16, 17, 18 }, viewModel.Notas.Select(n => n.Id).OrderBy(i => i));

            viewModel.IdsEmpresasSelecionadas = new List<int> { 2 };
            // Changing the selection without applying it disables the grid, and AplicaFiltros
            // enables it again.
            Assert.False(viewModel.IsGridDeNotasHabilitado);
            viewModel.AplicaFiltros();
            Assert.Equal(new[] { 14, 15 }, viewModel.Notas.Select(n => n.Id).OrderBy(i => i));
            Assert.True(viewModel.IsGridDeNotasHabilitado);

            // A choice not applied is dropped by Cancelar: the applied filter comes back, shown in the bound fields, and lists the same invoices.
            var nomeDaEmpresa = viewModel.NomesDasEmpresasSelecionadas;
            viewModel.IdsEmpresasSelecionadas = new List<int> { 1 };
            viewModel.DataInicial = "01/12/2026";
            var notificadas = new List<string>();
            // Subscribing only after the edits means only notifications raised by CancelaFiltros
            // are recorded.
            viewModel.PropertyChanged += (s, e) => notificadas.Add(e.PropertyName);
            viewModel.CancelaFiltros();
            // Subset takes the recorded names as the superset, so all four filter properties must
            // have been raised, and possibly others too.
            Assert.Subset(new HashSet<string>(notificadas), new HashSet<string> { "DataInicial", "DataFinal", "IdsEmpresasSelecionadas", "IdsFornecedoresSelecionados" });
            Assert.Equal(new[] { 2 }, viewModel.IdsEmpresasSelecionadas);
            Assert.Equal(nomeDaEmpresa, viewModel.NomesDasEmpresasSelecionadas);
            // The start date was never changed before AplicaFiltros, so cancelling brings back its
            // default of six months before today.
            Assert.Equal(DateTime.Today.AddMonths(-6).ToString("dd/MM/yyyy"), viewModel.DataInicial);
            Assert.Equal("Collapsed", viewModel.VisibilidadeBotoesDoFiltro);
            // Reloading must use the restored company-2 filter, not the cancelled company-1
            // choice.
            viewModel.Atualiza();
            Assert.Equal(new[] { 14, 15 }, viewModel.Notas.Select(n => n.Id).OrderBy(i => i));

            // The applied filter is the user's preference: the list opens with it next time.
            Assert.Equal(new[] { 14, 15 }, new NotasFiscaisDeEntradaViewModel(new Servicos()).Notas.Select(n => n.Id).OrderBy(i => i));
        }

        // Incluir opens the editor (041) on a new invoice, filled and saved there as the user does; the list shows it.
        [Fact]
        public void InclusaoPeloEditorEntraNaLista()
        {
            var viewModel = new NotasFiscaisDeEntradaViewModel(new Servicos());
            // EditaNota takes the place of opening the editor. It returns true only when the form
            // closed with OK, and that answer lets IncluiNota add the new row to the list.
            viewModel.EditaNota = (nota, isModoConsulta) =>
            {
                using (var tela = new NotaFiscalDeCompraView(nota, isModoConsulta))
                {
                    var vm = Telas.Campo<NotaFiscalDeCompraViewModel>(tela, "viewModel");
                    vm.NumeroNotaFiscal = 5501;
                    vm.SerieNotaFiscal = "1";
                    nota.Itens.Add(new NotaFiscalDeCompraDTO.ItemDTO { Especificacoes = "Serviço", Destino = "Consumo", Quantidade = 1, ValorUnitario = 600, Valor = 600, ValorLiquido = 600 });
                    // Adding to nota.Itens directly bypasses the view model, so Calcula has to run
                    // before saving to bring the totals up to date.
                    vm.Calcula();
                    // The save asks a question, and Responde answers it Yes. Otherwise the form
                    // would not close with OK.
                    Telas.Responde(() => Telas.Clica(tela, "btSalvar_Click"), DialogResult.Yes);
                    return tela.DialogResult == DialogResult.OK;
                }
            };

            viewModel.IncluiNota();

            // NumeroESerie joins number and series with a slash, so 5501 and series "1" give
            // "5501/1".
            var linha = viewModel.Notas.Single(n => n.NumeroESerie == "5501/1");
            // A positive id shows the save reached the store instead of only adding a row in
            // memory.
            Assert.True(linha.Id > 0);
            Assert.Equal(600m, linha.ValorLiquido);
            viewModel.Atualiza();
            // After reloading from the store the net value is still 600, so the value was saved
            // and not just shown.
            Assert.Equal(600m, viewModel.Notas.Single(n => n.Id == linha.Id).ValorLiquido);
        }

        [Fact]
        public void ExclusaoRecusadaParaNotaLancadaEmContasAPagar()
        {
            var servicos = new Servicos();
            var viewModel = new NotasFiscaisDeEntradaViewModel(servicos);

            viewModel.NotasSelecionadas = viewModel.Notas.Where(n => n.Id == 15).ToList();
            viewModel.ExcluiNota();
            // Invoice 15 is refused through ShowError before any question is asked, so Perguntas
            // stays empty and the invoice stays both in the list and in the store.
            Assert.Equal("Nota já lançada em contas a pagar!", Assert.Single(servicos.Erros).Message);
            Assert.Empty(servicos.Perguntas);
            Assert.Contains(viewModel.Notas, n => n.Id == 15);
            Assert.NotNull(WebserviceClients.Services.Compras.ConsultaNotaFiscalDeCompra(null, 15));

            // One without payables goes once confirmed, from the list and the store.
            viewModel.NotasSelecionadas = viewModel.Notas.Where(n => n.Id == 14).ToList();
            viewModel.ExcluiNota();
            Assert.Equal("Confirma exclusão?", Assert.Single(servicos.Perguntas));
            Assert.DoesNotContain(viewModel.Notas, n => n.Id == 14);
            // Only 15 is left among company 2's invoices, which shows the delete reached the store
            // as well as the list.
            Assert.Equal(new[] { 15 }, WebserviceClients.Services.Compras.ListaNotasFiscaisDeEntrada(null, new FiltroDeNotasFiscaisDeEntradaDTO { IsFiltrarEmpresas = true, IdsEmpresas = new List<int> { 2 } }).Notas.Select(n => n.Id));
        }

        // Order 1 (company 1, crop year 2026/2027) has budget lines for its two products; order 2 has none.
        [Fact]
        public void VerificacoesOrcamentariasDaOrdemVemDoOrcamento()
        {
            var ordem = WebserviceClients.Rest.RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", 1);
            using (var form = new OrdemDeCompraView(ordem, true))
            {
                var linhas = Telas.Campo<OrdemDeCompraViewModel>(form, "viewModel").VerificacoesOrcamentarias.Cast<VerificacaoOrcamentariaDTO>().ToList();
                Assert.Equal(new[] { "Fertilizante NPK 04-14-08", "Calcário dolomítico" }, linhas.Select(l => l.Item));
                Assert.Equal(new[] { 100000m, 8000m }, linhas.Select(l => l.ValorOrcado));
                // Saldo is budgeted minus this order's value: 100 000 - 76 000 = 24 000 stays
                // within, and 8 000 - 9 000 = -1 000 exceeds.
                Assert.Equal(new[] { 76000m, 9000m }, linhas.Select(l => l.ValorNestaOrdem));
                Assert.Equal(new[] { 24000m, -1000m }, linhas.Select(l => l.Saldo));
                Assert.Equal(new[] { "Dentro do orçamento", "Excede o orçamento" }, linhas.Select(l => l.Situacao));
            }

            // Another order of the company and crop year with the same product uses up the budget.
            var outra = Banco.Conjunto<ComprasAPI.OrdemDeCompra>("OrdensDeCompras").First(o => o.IdOrdem == 2);
            // The stored entity is changed in place without any save, and the next POST already
            // sees the change.
            outra.IdEmpresa = 1;
            outra.IdAnoAgricola = 3;
            outra.Itens[0].IdItemDeEstoque = 1;
            // The order fetched earlier is posted again, and index 0 is the fertilizer line, as
            // the item order asserted above shows.
            var fertilizante = WebserviceClients.Rest.RestClient.Post<List<VerificacaoOrcamentariaDTO>>("ComprasAPI/OrdensDeCompras/VerificacoesOrcamentarias", ordem)[0];
            Assert.Equal(outra.Itens[0].ValorDaCompra, fertilizante.ValorEmOutrasOrdens);
            Assert.Equal("Excede o orçamento", fertilizante.Situacao);

            var semOrcamento = WebserviceClients.Rest.RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", 3);
            // Order 3 has no budget lines, so every line it returns reads "Sem orçamento".
            Assert.All(WebserviceClients.Rest.RestClient.Post<List<VerificacaoOrcamentariaDTO>>("ComprasAPI/OrdensDeCompras/VerificacoesOrcamentarias", semOrcamento), l => Assert.Equal("Sem orçamento", l.Situacao));
        }

        /// <summary>
        /// Records what the view model reports instead of showing it. The cursor calls do nothing.
        /// </summary>
        private class Servicos : IViewServices
        {
            public readonly List<Exception> Erros = new List<Exception>();
            public readonly List<string> Perguntas = new List<string>();

            public void ShowWaitCursor() { }
            public void ShowDefaultCursor() { }
            public void ShowError(Exception ex) => Erros.Add(ex);

            public bool Confirm(string mensagem)
            {
                Perguntas.Add(mensagem);
                // Always agreeing lets every deletion that passes its checks go ahead after one
                // question.
                return true;
            }
        }
    }
}
