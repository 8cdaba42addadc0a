/*
 * Drives the purchase-invoice screen through its private handlers, its view model and the dialogs
 * it opens, against a store reset for each test. NovaNota builds an empty invoice for company 1
 * and supplier 1 with the withholding taxes merged in. Item builds a one-unit item whose net is
 * value + IPI + freight − discount. Each test opens a NotaFiscalDeCompraView on such a note and
 * reaches its view model through the private field viewModel. It then sets values or invokes
 * handlers by name and answers the dialogs through Telas.Responde, whose preenche callback fills
 * pickers before they close. Saves are checked on the note itself and by reading back from the
 * store or the services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Constants;
using DataTransfer.DTO;
using DataTransfer.Factory;
using Facilities.classes;
using Infra.Type;
using Servidor;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using WebserviceClients.Rest;
using Xunit;
using Services = WebserviceClients.Services;

namespace ValnoVia.Tests
{
    // Screen "041 - Lançamento de nota fiscal de entrada" driven through its own handlers and view model, as the invoice
    // list opens it; company 1 (state registration 1), supplier 1 and its order 1 (item 1: 8 000 of 20 000 KG to receive).
    public class NotaFiscalDeCompraTests
    {
        public NotaFiscalDeCompraTests()
        {
            Telas.AbreSessao();
            Banco.Reinicia();
        }

        // A new invoice as the list's "Incluir" builds it.
        private static NotaFiscalDeCompraDTO NovaNota()
        {
            var nota = new NotaFiscalDeCompraDTO
            {
                DataDeEmissao = DateTime.Today,
                DataDeEntrada = DateTime.Today,
                Empresa = new NotaFiscalDeCompraDTO.EmpresaDTO { Id = 1, CnpjCpf = "24318675000141", NomeFantasia = "Vale do Cerrado - Matriz", RazaoSocial = "Agropecuária Vale do Cerrado Ltda" },
                IdInscricaoEstadual = 1,
                NumeroDaInscricaoEstadual = "10.674.523-9",
                IdFornecedor = 1,
                NomeDoFornecedor = "Fertilizantes Planalto Ltda",
                CnpjCpfDoFornecedor = "12845693000100",
                IdTipoDeEntrada = 1,
                Itens = new ExtendedBindingList<NotaFiscalDeCompraDTO.ItemDTO>(),
                LancamentoContabil = new LancamentoContabilDTO(),
                NotasReferenciadas = new List<NotaFiscalDeCompraDTO.NotaReferenciadaDTO>(),
                Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO { Itens = new List<NotaFiscalDeCompraDTO.RetencaoDTO>() },
                SiglaDoEstadoDeOrigem = "GO"
            };
            // Merges the names of the taxes subject to withholding into Retencoes, so the
            // withholding dialog later finds an INSS row to fill.
            nota.MergeRetencoes(Constants.Constants.NomeDeImposto.NomesDeImpostosComRetencao);
            return nota;
        }

        // An item as the item editor returns it, its net already worked out.
        private static NotaFiscalDeCompraDTO.ItemDTO Item(decimal valor, decimal ipi = 0, decimal frete = 0, decimal desconto = 0)
        {
            // ValorAcrescimosEDescontos and ValorLiquido are filled here, so the screen starts
            // from a ready net. For example, Item(100, 5, 10, 3) gives 5 + 10 − 3 = 12 and a net
            // of 112.
            return new NotaFiscalDeCompraDTO.ItemDTO { Especificacoes = "Serviço", Destino = "Consumo", Quantidade = 1, ValorUnitario = valor, Valor = valor, ValorIpi = ipi, ValorFrete = frete, ValorDesconto = desconto,
                ValorAcrescimosEDescontos = ipi + frete - desconto, ValorLiquido = valor + ipi + frete - desconto };
        }

        /// <summary>
        /// The view model is a private field of the form and is reached by its name.
        /// </summary>
        private static NotaFiscalDeCompraViewModel ViewModel(NotaFiscalDeCompraView tela) => Telas.Campo<NotaFiscalDeCompraViewModel>(tela, "viewModel");

        [Fact]
        public void CalculaLiquidoDosItensDescontoRetencoesERateioDoFreteComAjusteDeArredondamento()
        {
            var nota = NovaNota();
            nota.Itens.Add(Item(100, ipi: 5, frete: 10, desconto: 3));
            nota.Itens.Add(Item(100));
            nota.Itens.Add(Item(100));
            using (var tela = new NotaFiscalDeCompraView(nota, false))
            {
                var vm = ViewModel(tela);
                // Sets freight of 10, an invoice discount of 12 and withholdings of 15 directly on
                // the view model.
                vm.Nota.ConhecimentoDeTransporte = new ConhecimentoDeTransporteDTO { ValorTotalLiquido = 10m };
                vm.ValorDoDesconto = 12m;
                vm.ValorTotalDasRetencoes = 15m;

                Assert.Equal(new[] { 112m, 100m, 100m }, nota.Itens.Select(i => i.ValorLiquido));
                Assert.Equal(300m, nota.ValorTotalDosProdutos);
                // 312 = 112 + 100 + 100. The 300 of products excludes IPI, freight and item
                // discounts.
                Assert.Equal(312m, vm.ValorLiquidoDosItens);
                // 285 = 312 − 12 of discount − 15 of withholdings. The 10 of transport freight is
                // not part of this net.
                Assert.Equal(285m, vm.ValorLiquido);
                // 10 x 112/312 = 3.59 and 10 x 100/312 = 3.21 twice add up to 10.01: the last share absorbs the cent.
                Assert.Equal(new[] { 3.59m, 3.21m, 3.20m }, nota.Itens.Select(i => i.ValorRateioFrete));
                // Each final net is the item's net plus its freight share, for example 112 + 3.59
                // = 115.59.
                Assert.Equal(new[] { 115.59m, 103.21m, 103.20m }, nota.Itens.Select(i => i.ValorFinalLiquido));
                Assert.Equal(10m, nota.Itens.Sum(i => i.ValorRateioFrete));
            }
        }

        // A discount as large as the items zeroes the invoice and the items' nets; a smaller one counts the items again.
        [Fact]
        public void DescontoMenorDepoisDeZerarANotaRecontaOsItens()
        {
            var nota = NovaNota();
            nota.Itens.Add(Item(100));
            using (var tela = new NotaFiscalDeCompraView(nota, false))
            {
                var vm = ViewModel(tela);
                vm.ValorDoDesconto = 100m;
                // A discount of 100 on the single item of 100 leaves a net of 0.
                Assert.Equal(0m, vm.ValorLiquido);
                vm.ValorDoDesconto = 40m;
                // Lowering the discount to 40 recounts the items: their net is back at 100, the
                // note's net is 100 − 40 = 60, and the item keeps its own net of 100.
                Assert.Equal((100m, 60m, 100m), (vm.ValorLiquidoDosItens, vm.ValorLiquido, nota.Itens[0].ValorLiquido));
            }
        }

        [Fact]
        public void RateiaDescontoPelosItensComASobraNoPrimeiro()
        {
            var nota = NovaNota();
            nota.Itens.Add(Item(100));
            nota.Itens.Add(Item(100));
            nota.Itens.Add(Item(100));
            using (var tela = new NotaFiscalDeCompraView(nota, false))
            {
                var vm = ViewModel(tela);
                // With no discount set, the spread button only shows a warning and changes
                // nothing.
                Assert.Equal(new[] { "Para esta operação é necessário informar o valor do desconto!" }, Telas.Responde(() => Telas.Clica(tela, "btRatearDesconto_Click")).Select(d => d.Texto));

                vm.ValorDoDesconto = 10m;
                // Before spreading, the net is 300 − 10 = 290.
                Assert.Equal(290m, vm.ValorLiquido);
                // A successful spread shows no dialog.
                Assert.Empty(Telas.Responde(() => Telas.Clica(tela, "btRatearDesconto_Click")));

                // 10 / 3 = 3.333…, so each share rounds to 3.33 and the leftover cent goes to the
                // first item, which gets 3.34.
                Assert.Equal(new[] { 3.34m, 3.33m, 3.33m }, nota.Itens.Select(i => i.ValorDesconto));
                // Each item's net is 100 minus its share, so the first item's is 96.66.
                Assert.Equal(new[] { 96.66m, 96.67m, 96.67m }, nota.Itens.Select(i => i.ValorLiquido));
                // The note-level discount is cleared once it lives in the items, so the net stays
                // at 290 instead of falling by another 10.
                Assert.Equal(0m, vm.ValorDoDesconto);
                Assert.Equal(290m, nota.Itens.Sum(i => i.ValorLiquido));
                Assert.Equal(290m, vm.ValorLiquido);
            }
        }

        /// <summary>
        /// Entry type 1 with an access key the screen rejects, and type 9 with no coupon linked:
        /// each save stops with one message.
        /// </summary>
        [Theory]
        [InlineData(1, "3526 1012 8456 9300 0100 5500 1000 0458 7110", "Chave de acesso inválida.")]
        [InlineData(9, null, "Nenhum cupom fiscal vinculado!")]
        public void SalvaNotaRecusaEMantemATelaAberta(int idTipoDeEntrada, string chaveDeAcesso, string mensagem)
        {
            var nota = NovaNota();
            nota.NumeroNotaFiscal = 777;
            using (var tela = new NotaFiscalDeCompraView(nota, false))
            {
                var vm = ViewModel(tela);
                vm.IdTipoDeEntrada = idTipoDeEntrada;
                vm.ChaveDeAcessoFormatada = chaveDeAcesso;
                // Counts the stored invoices before the save, to show afterwards that nothing was
                // written.
                var quantas = Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").Count;

                // Any confirmation would be answered Yes, so the single dialog shows that the
                // refusal comes first.
                var dialogos = Telas.Responde(() => Telas.Clica(tela, "btSalvar_Click"), DialogResult.Yes);

                Assert.Equal(new[] { mensagem }, dialogos.Select(d => d.Texto));
                // The form does not close with OK, the note keeps id 0 and the store count is
                // unchanged.
                Assert.NotEqual(DialogResult.OK, tela.DialogResult);
                Assert.Equal(0, nota.Id);
                Assert.Equal(quantas, Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").Count);
            }
        }

        [Fact]
        public void SalvaNotaComOrdemFreteERetencoesEReabreEmConsulta()
        {
            var nota = NovaNota();
            int idNota;
            using (var tela = new NotaFiscalDeCompraView(nota, false))
            {
                var vm = ViewModel(tela);
                vm.NumeroNotaFiscal = 99123;
                vm.SerieNotaFiscal = "1";
                // Importar OC: the picker lists the supplier's items with a balance; the first (order 1, item 1) is checked.
                var dialogos = Telas.Responde(() => Telas.Chama(tela, "btImportarOrdemDeCompra_LinkClicked", null, null),
                    preenche: d => Telas.Campo<DataGridView>(d, "grid").Rows[0].Cells[0].Value = true);
                // Only the item picker opened, with no message box.
                Assert.Equal(new[] { "SelecaoDeItensDeOrdensDeComprasView" }, dialogos.Select(d => d.Tipo));
                var importado = nota.Itens.Single();
                // Order 1, item 1 brings its 8 000 KG balance: a value of 30 800 less a 400
                // discount gives a net of 30 400, which is 3.80 per KG.
                Assert.Equal((1, 1, 8000m, 30800m, 400m, 30400m), (importado.IdOrdemDeCompra.Value, importado.IdItemDeOrdemDeCompra.Value, importado.Quantidade, importado.Valor, importado.ValorDesconto, importado.ValorLiquido));
                // An item of 600 with no order brings the products to 31 400, or 31 000 after item
                // discounts.
                nota.Itens.Add(Item(600));
                vm.Nota.ConhecimentoDeTransporte = new ConhecimentoDeTransporteDTO
                {
                    IdEmpresa = 1, DataDeEmissao = DateTime.Today, DataDeEntrada = DateTime.Today, IdTransportadora = 5, Numero = 3321, Serie = "1", PesoBruto = 8000, PesoLiquido = 8000,
                    ValorPorTonelada = 100m, ValorTotalBruto = 800m, ValorTotalLiquido = 800m, ClassificacaoContabil = new ClassificacaoContabilDTO { IdEmpresa = 1, Itens = new List<ClassificacaoContabilDTO.Item>() }
                };
                // Recomputes the totals and freight shares now that the transport document is set.
                vm.Calcula();
                // Withholdings: 1.5 % of INSS over the suggested base (products less item discounts = 31 000).
                dialogos = Telas.Responde(() => Telas.Clica(tela, "btAlterarRetencoes_Click"), preenche: d =>
                {
                    var grid = Telas.Campo<DataGridView>(d, "gridRetencoes");
                    var inss = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "INSS");
                    // Writes the rate into the second cell of the INSS row.
                    inss.Cells[1].Value = 1.5m;
                });
                Assert.Equal(new[] { "RetencoesDeImpostosCompraView" }, dialogos.Select(d => d.Tipo));
                // 1.5 % of the 31 000 base is 465.
                Assert.Equal(465m, vm.ValorTotalDasRetencoes);
                // The net is 31 000 − 465 = 30 535; the 800 of freight stays out of it.
                Assert.Equal(30535m, vm.ValorLiquido);

                dialogos = Telas.Responde(() => Telas.Clica(tela, "btSalvar_Click"), DialogResult.Yes);

                // The only question concerns the item without an order. Answering Yes saves the
                // note and closes the form with OK.
                Assert.Equal(new[] { "Ordem de compra não informada. Continuar assim mesmo?" }, dialogos.Select(d => d.Texto));
                Assert.Equal(DialogResult.OK, tela.DialogResult);
                idNota = nota.Id;
                Assert.True(idNota > 0);
            }

            var salva = Services.Compras.ConsultaNotaFiscalDeCompra(null, idNota);
            // Reads the saved note back through the service: its two items, net, withholding total
            // and the 31 000 base.
            Assert.Equal((99123, 2, 30535m, 465m, 31000m), (salva.NumeroNotaFiscal, salva.Itens.Count, salva.ValorLiquido, salva.Retencoes.ValorTotal, salva.Retencoes.ValorDaBaseDeCalculo));
            Assert.Equal(1, salva.Itens.First().IdItemDeOrdemDeCompra);
            // The 800 of freight is spread over the two items with nothing lost to rounding.
            Assert.Equal(800m, salva.Itens.Sum(i => i.ValorRateioFrete));
            // The transport document was stored along with the note and appears in the freight
            // list with its 800.
            var frete = RestClient.Get<FretesDeComprasDTO>("ComprasAPI/FretesDeCompras", true, false).Itens.Single(f => f.Id == salva.ConhecimentoDeTransporte.Id);
            Assert.Equal(800m, frete.ValorTotalLiquido);

            // Reopens the saved note with true as the second argument, which sets read-only
            // fields, hides Save and changes Cancel to Fechar.
            using (var tela = new NotaFiscalDeCompraView(salva, true))
            {
                tela.Show();
                // Lets the form finish loading so its controls are bound before they are read.
                Application.DoEvents();
                Assert.True(Telas.Campo<TextBox>(tela, "tbSerieDaNota").ReadOnly);
                Assert.False(Telas.Campo<Button>(tela, "btSalvar").Visible);
                Assert.Equal("Fechar", Telas.Campo<Button>(tela, "btCancelar").Text);
                // The net label uses the #,##0.00 format in the current culture, so the expected
                // text is built the same way.
                Assert.Equal(30535m.ToString("#,##0.00"), Telas.Campo<Label>(tela, "lbValorLiquidoDaNota").Text);
                Assert.Equal("1", Telas.Campo<TextBox>(tela, "tbSerieDaNota").Text);
                tela.Close();
            }
        }

        // "Importar OC" of supplier 9's order 4 (transport, then spreading of limestone): the spreading first, then both checked.
        // The spreading already on the note stops the batch after the transport, which stays and counts in the totals.
        [Fact]
        public void ImportarOrdemComItemJaNaNotaContaOsItensImportados()
        {
            var nota = NovaNota();
            nota.IdFornecedor = 9;
            using (var tela = new NotaFiscalDeCompraView(nota, false))
            {
                var vm = ViewModel(tela);
                // importa invokes the Importar OC link. In the item picker it checks every row
                // when todas is true, and otherwise only the last row. Any other dialog is
                // ignored.
                List<(string Tipo, string Texto)> importa(bool todas) => Telas.Responde(() => Telas.Chama(tela, "btImportarOrdemDeCompra_LinkClicked", null, null), preenche: d =>
                {
                    if (!(d is SelecaoDeItensDeOrdensDeComprasView)) return;
                    var linhas = Telas.Campo<DataGridView>(d, "grid").Rows.Cast<DataGridViewRow>().ToList();
                    foreach (var linha in linhas) linha.Cells[0].Value = todas || linha == linhas.Last();
                });
                // The first pass brings only the last listed row, order item 7.
                importa(false);
                // The second pass checks both rows, and the last message reports the duplicate.
                Assert.Equal("Item(ns) já consta(m) na nota!", importa(true).Last().Texto);

                // Item 6 was added before the batch stopped at item 7, and item 7 stays on the
                // note only once.
                Assert.Equal(new[] { 7, 6 }, nota.Itens.Select(i => i.IdItemDeOrdemDeCompra.Value));
                Assert.Equal(nota.Itens.Sum(i => i.ValorLiquido), vm.ValorLiquidoDosItens);
                // With no discount or withholding, the note's net equals the items' net.
                Assert.Equal(vm.ValorLiquidoDosItens, vm.ValorLiquido);
            }
        }

        // Order 3's oil filter (supplier 4, company 2, for consumption) whose stock item has no group: it comes into the note
        // with no expense account.
        [Fact]
        public void ImportarOrdemComItemDeEstoqueSemGrupo()
        {
            // The cached stock item 9 is changed in place, and the finally block restores its
            // group so other tests see the cache unchanged.
            var filtro = Facilities.Caches.Cache.ItemDeEstoqueCache.Consulta(9);
            var grupo = filtro.Grupo;
            filtro.Grupo = null;
            var nota = NovaNota();
            nota.IdFornecedor = 4;
            nota.Empresa.Id = 2;
            try
            {
                using (var tela = new NotaFiscalDeCompraView(nota, false))
                {
                    var dialogos = Telas.Responde(() => Telas.Chama(tela, "btImportarOrdemDeCompra_LinkClicked", null, null),
                        preenche: d => Telas.Campo<DataGridView>(d, "grid").Rows[0].Cells[0].Value = true);
                    Assert.Equal(new[] { "SelecaoDeItensDeOrdensDeComprasView" }, dialogos.Select(d => d.Tipo));
                    var item = Assert.Single(nota.Itens);
                    // The item comes from order item 4 with no cost or expense account, and its
                    // single classification line has no ledger account.
                    Assert.Equal((4, (int?)null, (int?)null), (item.IdItemDeOrdemDeCompra.Value, item.IdContaCustoDespesa, item.ClassificacaoContabil.Itens.Single().IdContaContabil));
                }
            }
            finally
            {
                filtro.Grupo = grupo;
            }
        }

        // Order 1's item at 3,80/KG with 2 000 of freight not bought on an order: 4,05/KG is 6.6 % over the order's price,
        // past the 5 % limit, so the save asks first.
        [Fact]
        public void SalvarComPrecoAcimaDoLimitePercentualDaOrdemPedeConfirmacao()
        {
            var nota = NovaNota();
            nota.NumeroNotaFiscal = 99124;
            using (var tela = new NotaFiscalDeCompraView(nota, false))
            {
                var vm = ViewModel(tela);
                // Imports order 1's item as before: 8 000 KG with a net of 30 400.
                Telas.Responde(() => Telas.Chama(tela, "btImportarOrdemDeCompra_LinkClicked", null, null),
                    preenche: d => Telas.Campo<DataGridView>(d, "grid").Rows[0].Cells[0].Value = true);
                // The 2 000 of freight is spread over that item: (30 400 + 2 000) / 8 000 = 4.05
                // per KG.
                vm.Nota.ConhecimentoDeTransporte = new ConhecimentoDeTransporteDTO { ValorTotalLiquido = 2000m };
                vm.Calcula();

                // Answering No to the price warning stops the save.
                var dialogos = Telas.Responde(() => Telas.Clica(tela, "btSalvar_Click"), DialogResult.No);

                Assert.StartsWith("Há diferenças de preços em relação à ordem de compra", dialogos.Single().Texto);
                Assert.Equal(0, nota.Id);
            }
        }

        // Sales return from customer 8 under state registration 1: its output invoices of the six months up to the entry
        // date are 2190 (already referenced, so pre-checked) and 2214; the choice replaces the referenced list.
        [Fact]
        public void NotasDeSaidaReferenciadasSubstituemALista()
        {
            var nota = NovaNota();
            nota.IdTipoDeEntrada = 4;
            nota.IdFornecedor = 8;
            nota.DataDeEntrada = new DateTime(2026, 12, 10);
            // Output invoice 2190 is already referenced, with id 3, so its row comes checked.
            nota.NotasReferenciadas.Add(new NotaFiscalDeCompraDTO.NotaReferenciadaDTO { IdNotaDeSaidaReferenciada = 3, NumeroNotaDeSaidaReferenciada = 2190 });
            using (var tela = new NotaFiscalDeCompraView(nota, false))
            {
                var marcadas = new List<string>();
                Telas.Responde(() => Telas.Clica(tela, "btSelecionarNFsReferenciadas_Click"), preenche: d =>
                {
                    var linhas = Telas.Campo<DataGridView>(d, "grid").Rows.Cast<DataGridViewRow>().ToList();
                    // Records the pre-checked rows, read from the formatted number column, before
                    // changing any checks.
                    marcadas.AddRange(linhas.Where(l => true.Equals(l.Cells[0].Value)).Select(l => (string)l.Cells[1].FormattedValue));
                    // Then leaves only 2.214 checked. The grid shows the number with a dot as the
                    // thousands separator.
                    foreach (var linha in linhas) linha.Cells[0].Value = (string)linha.Cells[1].FormattedValue == "2.214";
                });

                Assert.Equal(new[] { "2.190" }, marcadas);
                // The referenced list is replaced, not extended: only id 1, the invoice numbered
                // 2214, remains.
                Assert.Equal(new int?[] { 1 }, nota.NotasReferenciadas.Select(n => n.IdNotaDeSaidaReferenciada));
                // The screen's summary shows the number without separators.
                Assert.Equal("2214", ViewModel(tela).NumerosDasNotasFiscaisReferenciadas);
            }
        }

        [Fact]
        public void VinculaItemAoImobilizadoENotaANotaDeDebito()
        {
            var nota = NovaNota();
            nota.Itens.Add(Item(250));
            using (var tela = new NotaFiscalDeCompraView(nota, false))
            {
                tela.Show();
                // The item row must be selected for the link to act on it.
                Telas.Campo<DataGridView>(tela, "gridItens").Rows[0].Selected = true;
                // Links the selected item to asset 3 with a specialty and an hour-meter reading.
                // The reading is typed with a comma as the decimal mark and stored as 1234.5.
                Telas.Responde(() => Telas.Chama(tela, "lbVincularItemDoImobilizado_LinkClicked", null, null), preenche: d =>
                {
                    Telas.Campo<ComboBox>(d, "cbItemDoImobilizado").SelectedValue = 3;
                    Telas.Campo<ComboBox>(d, "cbEspecialidade").SelectedItem = "Mecânica";
                    Telas.Campo<TextBox>(d, "tbLeituraHorimetro").Text = "1234,5";
                });
                var bem = nota.Itens[0].ItemDeImobilizado;
                // The link sets the item's destination to corrective maintenance and copies the
                // asset's fleet code and work unit onto it.
                Assert.Equal(("Manutenção corretiva de ativo fixo", 3, "VL-01", "Km", "Mecânica", 1234.5m), (nota.Itens[0].Destino, bem.Id, bem.CodigoDeFrota, bem.UnidadeDeTrabalho, bem.Especialidade, bem.LeituraHorimetro));

                ViewModel(tela).IdTipoDeEntrada = 11;
                Telas.Responde(() => Telas.Clica(tela, "btSelecionarNotaDeDebito_Click"), preenche: d =>
                {
                    var grid = Telas.Campo<DataGridView>(d, "grid");
                    // Making the row with id 2 the current one selects it. The note's description
                    // then joins the id and the name.
                    grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(l => (int)l.Cells[0].Value == 2).Cells[0];
                });
                Assert.Equal(2, nota.IdNotaDeDebito);
                Assert.Equal("2 - João Batista Ferreira", nota.DescricaoDaNotaDeDebito);
                tela.Close();
            }
        }

        // New freight on a note whose first item (consumption) lost its debit lines to an automatic-debit type, the last
        // freight account asking for a cost centre: the freight document opens.
        [Fact]
        public void NovoFreteComPrimeiroItemSemClassificacaoAbreOConhecimento()
        {
            var nota = NovaNota();
            var item = Item(250);
            // The item starts with a classification that the factory makes for company 1.
            item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(1);
            nota.Itens.Add(item);
            using (var tela = new NotaFiscalDeCompraView(nota, false))
            {
                // Switching to entry type 7 clears the item's debit lines, as the next assertion
                // shows.
                ViewModel(tela).IdTipoDeEntrada = 7;
                Assert.Empty(item.ClassificacaoContabil.Itens);
                // Stores 35 as the freight account preference, which is in force when the new
                // freight is created.
                Login.SetPreferencia("FreteDeCompraIdContaContabil", 35);

                // Cancel closes the freight document once it opens.
                var dialogos = Telas.Responde(() => Telas.Clica(tela, "btAlterarFrete_Click"), DialogResult.Cancel);

                // Only the freight document opened; the missing classification raised no message
                // box.
                Assert.Equal(new[] { "ConhecimentoDeTransporteView" }, dialogos.Select(d => d.Tipo));
            }
        }
    }
}
