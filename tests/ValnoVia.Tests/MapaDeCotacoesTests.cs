/*
 * Tests the quotation-map flow against a store that is reset before every test. A map is built
 * through the view model with a stub view that answers every picker. The map is then saved,
 * reopened, highlighted, turned into a purchase order and written to a spreadsheet and a PDF.
 * NovoMapa is the shared builder: it wires a new view model into the stub, adds items 1–3 and
 * suppliers 1–2, fills in the quantities and the price table, saves the map and returns the map
 * and its store id. The stub's EditaOrdemDeCompra records each order and confirms the real order
 * form, so generated orders reach the store. One test drives the main window's menu instead, to
 * check the start-up error handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DataTransfer.DTO;
using iTextSharp.text.pdf;
using NPOI.XSSF.UserModel;
using Servidor;
using ValnoVia.Interfaces;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using ValnoVia.Writers;
using WebserviceClients.Rest;
using Xunit;

namespace ValnoVia.Tests
{
    // The quotation map's view model (its WPF control does not load under Mono), with the user's choices given by a view
    // that answers the pickers and opens the purchase-order form as the control does.
    public class MapaDeCotacoesTests
    {
        // Products 1 (NPK), 2 (potassium chloride) and 3 (limestone); suppliers 1 (Planalto) and 2 (Cerrado Defensivos).
        private static readonly decimal?[,] precos = { { 3.80m, 3.65m }, { 4.10m, 4.25m }, { 180m, 172.5m } };

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh session and the
        /// seeded store, and no map or order carries over from another test.
        /// </summary>
        public MapaDeCotacoesTests()
        {
            Telas.AbreSessao();
            Banco.Reinicia();
        }

        // The menu entry's WPF assemblies don't load under Mono: the error reaches the message loop, the start's handler shows it and
        // the main window stays open.
        [Fact]
        public void EntradaDoMenuSemWpfMostraOErroEOProgramaSegue()
        {
            // Binds the program's private static mostraErro by reflection, so the test installs
            // the same thread-exception handler the program uses. The finally block removes it
            // again so later tests do not inherit it.
            var mostraErro = (System.Threading.ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(System.Threading.ThreadExceptionEventHandler),
                typeof(FPrincipal).Assembly.GetType("ValnoVia.Program").GetMethod("mostraErro", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));
            Application.ThreadException += mostraErro;
            try
            {
                using (var principal = new FPrincipal())
                {
                    principal.Show();
                    // Finds the entry by its caption in the first top-level menu. Single fails the
                    // test if the caption is missing or appears twice.
                    var entrada = ((ToolStripMenuItem)principal.MainMenuStrip.Items[0]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Mapa de cotações");
                    // The click itself throws the load failure. Record.Exception captures it
                    // instead of failing the test, and IsType requires it to be a missing-file
                    // error.
                    var erro = Assert.IsType<FileNotFoundException>(Record.Exception(() => entrada.PerformClick()));

                    // Application.OnThreadException hands the exception to the installed handler,
                    // as the message loop would. Telas.Responde collects the dialogs shown
                    // meanwhile.
                    var dialogos = Telas.Responde(() => Application.OnThreadException(erro));

                    // Exactly one message box is shown, and its text is the exception's message.
                    Assert.Equal(("MessageBoxForm", erro.Message), Assert.Single(dialogos));
                    Assert.Contains(principal, Application.OpenForms.Cast<Form>());
                }
            }
            finally
            {
                Application.ThreadException -= mostraErro;
            }
        }

        [Fact]
        public void MapaNovoESalvoEReaberto()
        {
            // The reopen below uses a fresh view and view model, so the reopened data comes from
            // the store by this id and not from the first instance's memory.
            var mapa = NovoMapa(new View(), out var id);

            // This stub's SelecionaMapa returns IdMapa, so AbreMapa loads this map without asking.
            var view = new View { IdMapa = id };
            var viewModel = new MapaDeCotacoesViewModel(view);
            viewModel.AbreMapa();
            var reaberto = Assert.Single(viewModel.Mapas);
            Assert.Equal(mapa.DataDeCriacao, reaberto.DataDeCriacao);
            Assert.Equal(new[] { "Planalto Fertilizantes", "Cerrado Defensivos" }, new[] { reaberto.NomeFornecedor1, reaberto.NomeFornecedor2 });
            // Only two suppliers were added, so the third supplier's column is hidden.
            Assert.True(reaberto.IsFornecedor2Visivel);
            Assert.False(reaberto.IsFornecedor3Visivel);
            Assert.Equal(new[] { 1, 2, 3 }, reaberto.Cotacoes.Select(c => c.Codigo));
            Assert.Equal(new[] { 20000m, 5000m, 40m }, reaberto.Cotacoes.Select(c => c.Quantidade));
            Assert.Equal("TON", reaberto.Cotacoes[2].AbreviaturaDaUnidadeDeMedida);
            Assert.Equal(172.5m, reaberto.Cotacoes[2].PrecoFornecedor2);
            // Limestone's lowest price is supplier 2's 172.5, against 180 from supplier 1, and 40
            // × 172.5 = 6900.
            Assert.Equal(6900m, reaberto.Cotacoes[2].ValorTotalAoMenorPreco);
        }

        [Fact]
        public void MenoresPrecosDestacadosGeramAOrdemDoFornecedorMaisBarato()
        {
            var view = new View();
            var mapa = NovoMapa(view, out var id);
            // NovoMapa stored its view model on the stub, so this is the same instance that built
            // mapa.
            var viewModel = view.ViewModel;

            // Each product's cheaper price is highlighted. NPK (3.65 < 3.80) and limestone (172.5
            // < 180) go to supplier 2; potassium chloride (4.10 < 4.25) goes to supplier 1.
            viewModel.DestacaMenoresPrecos(mapa);
            Assert.Equal(new[] { false, true, false }, mapa.Cotacoes.Select(c => c.IsSelecionadoFornecedor1));
            Assert.Equal(new[] { true, false, true }, mapa.Cotacoes.Select(c => c.IsSelecionadoFornecedor2));

            // Index 1 is the second supplier, as the Fornecedores[1] and Fornecedores[0] checks
            // below show. Its highlighted rows are NPK and limestone.
            mapa.GeraOrdemDeCompra(1);
            // The stub recorded the order it was asked to edit and confirmed the real order form
            // through its OK button.
            var gerada = Assert.Single(view.Ordens);
            Assert.Equal("Cerrado Defensivos Comércio de Insumos Agrícolas Ltda", gerada.Fornecedor.Nome);

            var ordem = RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", mapa.Mapa.Fornecedores[1].IdOrdemDeCompra.Value);
            Assert.Equal(new[] { 1, 3 }, ordem.Itens.Select(i => i.IdItemDeEstoque.Value));
            // The total is quantity × supplier 2's price over the two selected rows: 20000 × 3.65
            // + 40 × 172.5 = 73000 + 6900 = 79900.
            Assert.Equal(20000m * 3.65m + 40m * 172.5m, ordem.Total);
            // The order-items report, filtered to today, lists the new order's two products in
            // item order. The same query is repeated after the alteration to compare item ids.
            var doRelatorio = WebserviceClients.Services.Compras.ListaItensDeOrdemDeCompra(null, true, DateTime.Today, true, DateTime.Today, true, false).Itens;
            Assert.Equal(new[] { "Fertilizante NPK 04-14-08", "Calcário dolomítico" }, doRelatorio.Where(i => i.IdOrdem == ordem.IdOrdem).Select(i => i.NomeDoItem));
            // Only the supplier passed to GeraOrdemDeCompra gets an order. Supplier 1 still has
            // none, even though potassium chloride is highlighted under it.
            Assert.Null(mapa.Mapa.Fornecedores[0].IdOrdemDeCompra);

            // Altered with one more product: the same order, whose earlier items keep their ids (and so their deliveries).
            mapa.Cotacoes[1].IsSelecionadoFornecedor2 = true;
            // Potassium chloride is now also selected under supplier 2, so the altered order holds
            // products 1, 2 and 3.
            mapa.AlteraOrdemDeCompra(1);
            var alterada = RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", ordem.IdOrdem);
            Assert.Equal(new[] { 1, 2, 3 }, alterada.Itens.Select(i => i.IdItemDeEstoque.Value));
            var ids = WebserviceClients.Services.Compras.ListaItensDeOrdemDeCompra(null, true, DateTime.Today, true, DateTime.Today, true, false).Itens.Where(i => i.IdOrdem == ordem.IdOrdem).Select(i => i.IdItemDeOrdem).ToList();
            // The ids read before the alteration must reappear at positions 0 and 2 of the new
            // list. The added product sits at position 1, between them.
            Assert.Equal(doRelatorio.Where(i => i.IdOrdem == ordem.IdOrdem).Select(i => i.IdItemDeOrdem), new[] { ids[0], ids[2] });

            // The store keeps a supplier with an order in its map, and the map itself.
            var semOFornecedor = RestClient.Get<MapaDeCotacoesDTO>("ComprasAPI/MapasDeCotacoes/Mapa", id);
            // Drops supplier 2, the one that holds the order, from a fresh copy of the saved map.
            semOFornecedor.Fornecedores.RemoveAt(1);
            Assert.Contains("não pode ser retirado", Assert.Throws<Exception>(() => RestClient.Post<int>("ComprasAPI/MapasDeCotacoes/Salva", semOFornecedor)).Message);
            // Deleting the map by its id is refused with an exception while the order exists.
            Assert.Throws<Exception>(() => RestClient.Post("ComprasAPI/MapasDeCotacoes/Exclui", id));

            // RemoveDestaques clears the selection flags in every supplier column.
            viewModel.RemoveDestaques(mapa);
            Assert.DoesNotContain(mapa.Cotacoes, c => c.IsSelecionadoFornecedor1 || c.IsSelecionadoFornecedor2);
        }

        [Fact]
        public void PlanilhaEPdfTrazemNumeroFornecedoresEProdutos()
        {
            var mapa = NovoMapa(new View(), out var id);

            // Write returns the path of the workbook it created. Every cell of the first sheet is
            // then read back as text.
            var arquivo = new MapaDeCotacoesExcelWriter().Write(mapa);
            var textos = new List<string>();
            using (var entrada = File.OpenRead(arquivo))
                foreach (var row in new XSSFWorkbook(entrada).GetSheetAt(0))
                    textos.AddRange(((NPOI.SS.UserModel.IRow)row).Cells.Select(c => c.ToString()));
            // The title cell joins the caption and the map's store id.
            Assert.Contains($"Mapa de Cotações {id}", textos);
            Assert.Contains("Planalto Fertilizantes", textos);
            Assert.Contains("Cerrado Defensivos", textos);
            Assert.Contains("Calcário dolomítico", textos);

            // GeraPdf returns the document in memory. Each page's raw content stream is decoded
            // with code page 28591 and the pages are joined, so the strings drawn on them can be
            // searched.
            var leitor = new PdfReader(MapaDeCotacoesPdfWriter.GeraPdf(mapa).ToArray());
            var conteudo = string.Concat(Enumerable.Range(1, leitor.NumberOfPages).Select(p => Encoding.GetEncoding(28591).GetString(leitor.GetPageContent(p))));
            // A PDF content stream writes shown text as a literal between parentheses, hence the
            // parentheses in every expected string.
            Assert.Contains($"(Mapa de Cotações {id})", conteudo);
            Assert.Contains("(Planalto Fertilizantes)", conteudo);
            Assert.Contains("(Cerrado Defensivos)", conteudo);
            Assert.Contains("(Calcário dolomítico)", conteudo);
        }

        // A saved map with the three products, the two suppliers, the quantities and the prices above.
        private static MapaDeCotacoesViewModel.MapaVM NovoMapa(View view, out int id)
        {
            // Stores the view model on the stub so a test can later reach the instance that built
            // the map.
            var viewModel = view.ViewModel = new MapaDeCotacoesViewModel(view);
            // A new map is the only entry in Mapas, which the Single below relies on.
            viewModel.CriaNovoMapa();
            var mapa = Assert.Single(viewModel.Mapas);
            // A fixed creation date lets the reopen test compare it exactly.
            mapa.DataDeCriacao = "10/12/2026";
            // The stub's SelecionaItensDeEstoque keeps the offered items whose ids are listed
            // here, in id order. This makes Cotacoes[0..2] products 1, 2 and 3.
            view.Itens = new[] { 1, 2, 3 };
            viewModel.AdicionaItensDeEstoque(mapa);
            // SelecionaFornecedores returns this list unchanged, whatever was offered.
            view.Fornecedores = new List<int> { 1, 2 };
            viewModel.AdicionaFornecedores(mapa);
            var quantidades = new[] { 20000m, 5000m, 40m };
            // Row i takes the i-th quantity and row i of precos: column 0 for supplier 1 and
            // column 1 for supplier 2.
            for (int i = 0; i < 3; i++)
            {
                mapa.Cotacoes[i].Quantidade = quantidades[i];
                mapa.Cotacoes[i].PrecoFornecedor1 = precos[i, 0];
                mapa.Cotacoes[i].PrecoFornecedor2 = precos[i, 1];
            }
            // Salva must report success and give the map a store id other than 0.
            Assert.True(mapa.Salva());
            id = mapa.Mapa.Id;
            Assert.NotEqual(0, id);
            return mapa;
        }

        /// <summary>
        /// Stub view that answers each picker from its public fields and opens no window except the
        /// real order form. The other methods return null or false, or do nothing, so no
        /// requisition or quotation detail is ever chosen.
        /// </summary>
        private class View : IMapaDeCotacoesView
        {
            public MapaDeCotacoesViewModel ViewModel;
            public int? IdMapa;
            public int[] Itens;
            public List<int> Fornecedores;
            public readonly List<OrdemDeCompraDTO> Ordens = new List<OrdemDeCompraDTO>();

            public int? SelecionaMapa() => IdMapa;
            public void AtribuiVisibilidadeDasColunas() { }
            /// <summary>
            /// Keeps only the offered items whose id is in Itens, sorted by id. A requested id that
            /// is not offered is silently dropped.
            /// </summary>
            public List<ItemDeEstoqueDTO> SelecionaItensDeEstoque(List<ItemDeEstoqueDTO> itens) => itens.Where(i => Itens.Contains(i.Id)).OrderBy(i => i.Id).ToList();
            public List<int> SelecionaFornecedores(List<ClienteFornecedorDTO> fornecedores, List<int> idsSelecionados) => Fornecedores;
            public void AtivaMapa(int indice) { }
            public RequisicoesDeComprasProxyDTO.RequisicaoDTO SelecionaRequisicaoDeCompra(RequisicoesDeComprasProxyDTO requisicoes) => null;
            public bool EditaDetalhamentoDeCotacao(DetalhamentoDeCotacaoDTO detalhamento, bool isModoConsulta) => false;

            // The order form of the program, confirmed with its OK button.
            public bool EditaOrdemDeCompra(OrdemDeCompraDTO ordem, bool isModoConsulta)
            {
                // The order is recorded before the form opens, so Ordens holds it even if the form
                // is not confirmed.
                Ordens.Add(ordem);
                using (var form = new OrdemDeCompraView(ordem, isModoConsulta))
                {
                    // Telas.Responde shows the form modally, and the callback presses its btOk
                    // button.
                    Telas.Responde(() => form.ShowDialog(), DialogResult.OK, f => Telas.Campo<Button>(f, "btOk").PerformClick());
                    // Returns true only when the form closed with OK.
                    return form.DialogResult == DialogResult.OK;
                }
            }
        }
    }
}
