/*
 * Tests the purchase-order item report form, the delivery detail and item editor view models, and
 * the order's PDF, all against the seeded store. Each test resets the store first. Report tests
 * set the form's date pickers and checkboxes through defineFiltros and then call its private
 * handlers by name through Telas. Telas.Responde captures or answers the message boxes shown along
 * the way, so a test can require that none appear or can check their text. PDF tests write the
 * order and then search the raw page content streams for literal text strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.Caches;
using GRBase.generico;
using iTextSharp.text.pdf;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using ValnoVia.Writers;
using WebserviceClients.Rest;
using Xunit;

namespace ValnoVia.Tests
{
    public class OrdensDeCompraTests
    {
        public OrdensDeCompraTests()
        {
            // Runs before every test case, including each InlineData row, so every report starts
            // from the same seed.
            Telas.AbreSessao();
            Servidor.Banco.Reinicia();
        }

        // Seed: items 1 (KG, 12 000 of 20 000 received) and 2 (TON, all received) of order 1 (05/10/2026), item 3 (L, all received)
        // of order 2 (10/11/2026), items 4 (UN) and 5 (L) of order 3 (20/08/2025) and the services 6 and 7 (TON) of order 4 (01/09/2026), nothing received,
        // and the fleet orders' items 8, 9 (14/10/2026) and 10, 11 (01/12/2026), nothing received.
        [Theory]
        [InlineData(true, false, null, null, new[] { 1, 4, 5, 6, 7, 8, 9, 10, 11 }, 0)]
        [InlineData(false, true, null, null, new[] { 2, 3 }, 0)]
        [InlineData(true, true, "01/10/2026", "31/12/2026", new[] { 1, 2, 3, 8, 9, 10, 11 }, 0)]
        [InlineData(true, true, "01/11/2026", null, new[] { 3, 10, 11 }, 0)]
        public void RelatorioFiltraPorSaldoEPeriodo(bool comSaldo, bool totalmenteRecebidas, string inicio, string fim, int[] itensEsperados, int quantidadeTotal)
        {
            using (var form = new FRelatorioDeItensDeOrdensDeCompra())
            {
                defineFiltros(form, inicio, fim, comSaldo, totalmenteRecebidas);
                // Empty means loading showed no message box.
                Assert.Empty(Telas.Responde(() => Telas.Chama(form, "carregaDados")));
                var linhas = (IList<ItensDeOrdensDeCompraDTO.Item>)Telas.Campo<DataGridView>(form, "grid").DataSource;
                // The totals row sits in the same list, marked by IsTotal, and is kept apart from
                // the item rows.
                var itens = linhas.Where(l => !l.IsTotal).ToList();
                Assert.Equal(itensEsperados, itens.Select(l => l.IdItemDeOrdem.Value).OrderBy(i => i));
                var total = linhas.Single(l => l.IsTotal);
                // In every case the totals row carries 0 as quantity, and each case's items mix
                // units of measure, while its net value is the sum of the item rows.
                Assert.Equal(quantidadeTotal, total.QuantidadePedida);
                Assert.Equal(itens.Sum(l => l.ValorLiquido), total.ValorLiquido);
                var npk = itens.FirstOrDefault(l => l.IdItemDeOrdem == 1);
                if (npk != null)
                {
                    Assert.Equal(12000m, npk.QuantidadeRecebida);
                    // Item 1 received 12 000 of 20 000, leaving 8 000. A received value of 45 600
                    // means 3.80 per kilo.
                    Assert.Equal(8000m, npk.SaldoAReceber);
                    Assert.Equal(45600m, npk.ValorDaMercadoriaRecebida);
                }
            }
        }

        [Theory]
        [InlineData("10/12/2026", "01/12/2026", "A data inicial não pode ser superior a data final!")]
        [InlineData("01/01/2025", "02/01/2026", "O período informado não pode ultrapassar 365 dias!")]
        [InlineData("01/12/2025", "01/12/2026", null)]
        public void PeriodoInvalidoERecusado(string inicio, string fim, string mensagem)
        {
            using (var form = new FRelatorioDeItensDeOrdensDeCompra())
            {
                defineFiltros(form, inicio, fim, true, false);
                var valido = false;
                // The form returns false and shows one message for a bad period. A valid one shows
                // nothing.
                var mensagens = Telas.Responde(() => valido = (bool)Telas.Chama(form, "validaFiltros")).Select(d => d.Texto);
                Assert.Equal(mensagem == null, valido);
                // Message text is trimmed because the form may pad it.
                Assert.Equal(mensagem == null ? new string[0] : new[] { mensagem }, mensagens.Select(m => m.Trim()));
            }
        }

        // Sorted by net value, then filtered by the supplier of order 1 (items 1 and 2, the larger value first in the data):
        // the remaining rows stay in order, with the totals row last.
        [Fact]
        public void FiltroAposOrdenacaoMantemAOrdemEOTotalNoFim()
        {
            using (var form = new FRelatorioDeItensDeOrdensDeCompra())
            {
                // The load handler runs first, presumably to build the sort and filter setup that
                // the later handlers use.
                Telas.Clica(form, "FRelatorioDeItensDeOrdensDeCompra_Load");
                // Both checkboxes and no dates, so every seed item is loaded before sorting and
                // filtering.
                defineFiltros(form, null, null, true, true);
                Telas.Chama(form, "carregaDados");
                var grid = Telas.Campo<DataGridView>(form, "grid");
                var coluna = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "ValorLiquido").Index;
                // A left click on the header of the ValorLiquido column, with row index -1, sorts
                // ascending.
                Telas.Chama(form, "grid_ColumnHeaderMouseClick", null, new DataGridViewCellMouseEventArgs(coluna, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                var linhas = (IList<ItensDeOrdensDeCompraDTO.Item>)grid.DataSource;
                var fornecedor = "Fertilizantes Planalto Ltda";
                // The filter menu entries carry the name of the column they filter as Tag.
                var filtro = Telas.Campo<ToolStripDropDownButton>(form, "btFiltrar").DropDownItems.Cast<ToolStripItem>().Single(i => (string)i.Tag == "NomeDoFornecedor");

                // The filter dialog is filled in before it closes: only the chosen supplier stays
                // checked.
                Telas.Responde(() => Telas.Chama(form, "btFiltrar_DropDownItemClicked", null, new ToolStripItemClickedEventArgs(filtro)), preenche: dialogo =>
                {
                    var lista = dialogo.Controls.OfType<CheckedListBox>().Single();
                    for (var i = 0; i < lista.Items.Count; i++) lista.SetItemChecked(i, (string)lista.Items[i] == fornecedor);
                });

                linhas = (IList<ItensDeOrdensDeCompraDTO.Item>)grid.DataSource;
                // Every row except the last is an item row. The last must be the totals row again
                // after the filter.
                var itens = linhas.Take(linhas.Count - 1).ToList();
                Assert.True(linhas.Last().IsTotal);
                Assert.All(itens, l => Assert.Equal(fornecedor, l.NomeDoFornecedor));
                // The rows are still in ascending net value after filtering, so the filter did not
                // undo the sort.
                Assert.Equal(itens.Select(l => l.ValorLiquido).OrderBy(v => v), itens.Select(l => l.ValorLiquido));
                Assert.Equal(itens.Sum(l => l.ValorLiquido), linhas.Last().ValorLiquido);
            }
        }

        [Fact]
        public void DetalhamentoDeEntregasTotalizaNoSumario()
        {
            using (var view = new GenericFormModal())
            {
                // The list holds the deliveries followed by a Sumario row, so a Count of 3 means
                // two deliveries.
                var viewModel = new DetalhamentoDeEntregasViewModel(view, 2, "Calcário dolomítico");
                Assert.Equal(3, viewModel.Entregas.Count);
                Assert.Equal("45871", viewModel.Entregas[0].NumeroESerieDaNotaFiscal);
                Assert.Equal("Depósito de insumos - Matriz", viewModel.Entregas[0].NomeDoLocalDeArmazenagem);
                var sumario = Assert.IsType<DetalhamentoDeEntregasViewModel.Sumario>(viewModel.Entregas.Last());
                Assert.Equal(50m, sumario.Quantidade);
                Assert.Equal(9000m, sumario.Valor);
                Assert.Equal(9000m, sumario.ValorLiquido);
                // The summary adds up quantities and values but leaves the unit price empty.
                Assert.Null(sumario.ValorUnitario);
            }
        }

        [Fact]
        public void ItemDeOrdemCalculaValoresComDescontos()
        {
            var ordem = RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", 3);
            var item = ordem.Itens[1];
            using (var view = new ItemDeOrdemDeCompraView(ordem, item, false))
            {
                var viewModel = new ItemDeOrdemDeCompraViewModel(view, ordem, item, false);
                viewModel.Quantidade = 3;
                // 3 × 33.3333 = 99.9999, which shows as a gross value of 100.00.
                viewModel.PrecoUnitario = 33.3333m;
                viewModel.Desconto = 2.01m;
                Assert.Equal(100.00m, viewModel.ValorBruto);
                // Its share of the order's discount (87,99) also comes off.
                Assert.Equal(10.00m, viewModel.ValorDaCompra);
                // 10.00 / 3 = 3.3333…, kept to four decimals.
                Assert.Equal(3.3333m, viewModel.ValorUnitarioMedio);
                viewModel.ValorBruto = 120m;
                // Setting the gross value works backwards: 120 / 3 = 40. The purchase value 120 -
                // 2.01 - 87.99 = 30.00 is written through to the item DTO itself.
                Assert.Equal(40m, viewModel.PrecoUnitario);
                Assert.Equal(30.00m, item.ValorDaCompra);
            }
        }

        // A new line: the quantity comes before any price, and the line is not saved without one.
        [Fact]
        public void ItemNovoSemPrecoCalculaERecusaSalvar()
        {
            var ordem = RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", 3);
            var item = new OrdemDeCompraDTO.Item { NomeDoItem = "Filtro de óleo", Destino = "Consumo", IdUnidadeDeMedida = 1, AbreviaturaDaUnidade = "UN" };
            using (var view = new ItemDeOrdemDeCompraView(ordem, item, false))
            {
                var viewModel = new ItemDeOrdemDeCompraViewModel(view, ordem, item, false);
                viewModel.Quantidade = 4;
                // With no price yet, a quantity of 4 gives a gross value of 0 instead of an error.
                Assert.Equal(0m, viewModel.ValorBruto);
                var mensagens = Telas.Responde(() => viewModel.Salva()).Select(d => d.Texto.Trim());
                Assert.Equal(new[] { "Preço unitário não informado!" }, mensagens);
                viewModel.PrecoUnitario = 2.5m;
                // Once a price is set the value is recalculated: 4 × 2.5 = 10.00.
                Assert.Equal(10.00m, viewModel.ValorBruto);
            }
        }

        [Fact]
        public void PdfDaOrdemTrazNumeroEItens()
        {
            var ordem = RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", 1);
            var moeda = RestClient.Get<MoedaDTO>("ComprasAPI/OrdensDeCompras/Moeda", 1);
            var pdf = OrdemDeCompraPdfWriter.Write(ordem, moeda, Cache.EmpresaCache.Consulta(ordem.Empresa.Id)).ToArray();
            var leitor = new PdfReader(pdf);
            // PDF text-showing operators put literal strings in parentheses, so the searches below
            // match whole strings as written in the content stream.
            var conteudo = string.Concat(Enumerable.Range(1, leitor.NumberOfPages).Select(p => Encoding.GetEncoding(28591).GetString(leitor.GetPageContent(p))));
            Assert.Contains("(Ordem de Compra 1)", conteudo);
            Assert.Contains("Fertilizante NPK 04-14-08", conteudo);
            Assert.Contains("Calcário dolomítico", conteudo);
            // 85.000,00 in Brazilian number format. It equals 76 000 + 9 000, the values that the
            // budget check gives for this order's two products.
            Assert.Contains("(85.000,00)", conteudo);
        }

        // Delivery and billing addresses without a postal code still print their city and state.
        [Fact]
        public void PdfDaOrdemSemCepTrazCidadeEEstado()
        {
            var ordem = RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", 1);
            ordem.EnderecoDeEntrega.Cep = "";
            ordem.EnderecoDeCobranca.Cep = "";
            ordem.EnderecoDeCobranca.Cidade = "Montividiu";
            var moeda = RestClient.Get<MoedaDTO>("ComprasAPI/OrdensDeCompras/Moeda", 1);
            var leitor = new PdfReader(OrdemDeCompraPdfWriter.Write(ordem, moeda, Cache.EmpresaCache.Consulta(ordem.Empresa.Id)).ToArray());
            var conteudo = string.Concat(Enumerable.Range(1, leitor.NumberOfPages).Select(p => Encoding.GetEncoding(28591).GetString(leitor.GetPageContent(p))));
            // With an empty postal code the address line starts with it and is followed by " -
            // city - state".
            Assert.Contains("( - Rio Verde - GO)", conteudo);
            Assert.Contains("( - Montividiu - GO)", conteudo);
        }

        /// <summary>
        /// Both checkboxes are passed separately, so a case can ask for items with a balance, fully
        /// received items, or both.
        /// </summary>
        private static void defineFiltros(FRelatorioDeItensDeOrdensDeCompra form, string inicio, string fim, bool comSaldo, bool totalmenteRecebidas)
        {
            defineData(Telas.Campo<DateTimePicker>(form, "tbDataInicial"), inicio);
            defineData(Telas.Campo<DateTimePicker>(form, "tbDataFinal"), fim);
            Telas.Campo<CheckBox>(form, "chkComSaldo").Checked = comSaldo;
            Telas.Campo<CheckBox>(form, "chkSemSaldo").Checked = totalmenteRecebidas;
        }

        private static void defineData(DateTimePicker data, string valor)
        {
            // A null date leaves the picker unchecked, which the form reads as no bound on that
            // side of the period.
            if (valor != null) data.Value = DateTime.Parse(valor);
            data.Checked = valor != null;
        }
    }
}
