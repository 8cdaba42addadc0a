using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Constants.VO;
using DataTransfer.DTO;
using Servidor;
using ValnoVia.Views;
using WebserviceClients.Rest;
using Xunit;

namespace ValnoVia.Tests
{
    // The invoice's item and freight-bill dialogs driven through their fields, over the first commit's view models and the store.
    public class ItemEFreteDaNotaTests : IDisposable
    {
        public ItemEFreteDaNotaTests()
        {
            Telas.AbreSessao();
            Banco.Reinicia();
        }

        // The other screens' tests read the seed as shipped.
        public void Dispose()
        {
            Banco.Reinicia();
            Facilities.Caches.Cache.ItemDeEstoqueCache.Carrega();
        }

        // Seed freight 1 as the invoice embeds it: 42 000 kg at 85,00/t, discount 60 kg at 1,20, split 60/40 over two accounts.
        private static ConhecimentoDeTransporteDTO Frete()
        {
            var frete = Banco.Copia<ConhecimentoDeTransporteDTO>(Banco.Conjunto<ConhecimentoDeTransporteDTO>("ConhecimentosDeTransporte").First(c => c.Id == 1));
            frete.ClassificacaoContabil.Itens = new List<ClassificacaoContabilDTO.Item>
            {
                new ClassificacaoContabilDTO.Item { IdContaContabil = 35, Valor = 2098.80m },
                new ClassificacaoContabilDTO.Item { IdContaContabil = 34, Valor = 1399.20m }
            };
            return frete;
        }

        [Fact]
        public void FreteRecalculaPesoValoresEContabilizacaoEmCascata()
        {
            var frete = Frete();
            using (var tela = Abre(new ConhecimentoDeTransporteView(frete, true, false)))
            {
                Digita(tela, "txTara", "16860");
                Assert.Equal(("40000", "3400,00", "3328,00"), (Texto(tela, "txPesoLiquido"), Texto(tela, "txValorTotalBruto"), Texto(tela, "txValorTotalLiquido")));
                Assert.Equal(new[] { 1996.80m, 1331.20m }, frete.ClassificacaoContabil.Itens.Select(i => i.Valor));

                Digita(tela, "txPrecoDesconto", "1,50");
                Assert.Equal(("90,00", "3310,00"), (Texto(tela, "txValorDesconto"), Texto(tela, "txValorTotalLiquido")));
                Assert.Equal(new[] { 1986.00m, 1324.00m }, frete.ClassificacaoContabil.Itens.Select(i => i.Valor));

                // A net weight typed by hand stays as typed and only the values follow it.
                Digita(tela, "txPesoLiquido", "30000");
                Assert.Equal((56860, 16860, 30000, 2550.00m, 2460.00m), (frete.PesoBruto, frete.Tara, frete.PesoLiquido, frete.ValorTotalBruto, frete.ValorTotalLiquido));

                Telas.Clica(tela, "btSalvar_Click");
                Assert.Equal(DialogResult.OK, tela.DialogResult);
            }
        }

        // Weights imported from sales invoice 2 (destination ticket: 38 500 kg out, 38 400 kg in, tolerance 0,25 %): the
        // discount base becomes 3,75 kg and the discount, net value and split follow it at the bill's 1,20.
        [Fact]
        public void FreteImportaPesosDoTicketDeDestinoERecalculaODesconto()
        {
            var frete = Frete();
            frete.Origem = "Nota Fiscal de Saída";
            frete.IdOrigem = 2;
            using (var tela = Abre(new ConhecimentoDeTransporteView(frete, true, false)))
            {
                Telas.Campo<Button>(tela, "btImportarPesos").PerformClick();
                Assert.Equal(("38400", "3,75", "4,50", "3259,50"), (Texto(tela, "txPesoLiquido"), Texto(tela, "txPesoBaseDesconto"), Texto(tela, "txValorDesconto"), Texto(tela, "txValorTotalLiquido")));
                Assert.Equal(new[] { 1955.70m, 1303.80m }, frete.ClassificacaoContabil.Itens.Select(i => i.Valor));
            }
        }

        // A standalone freight is saved by its dialog, accounted, and shown by the freight list (054) with its values;
        // linking a carrier's order takes the order's price per tonne.
        [Fact]
        public void FreteAvulsoSalvoComOrdemDaTransportadoraEVistoNaListaDeFretes()
        {
            Banco.Conjunto<ComprasAPI.OrdemDeCompra>("OrdensDeCompras").Add(new ComprasAPI.OrdemDeCompra
            {
                IdOrdem = 90, IdEmpresa = 1, IdFornecedor = 6, IdMoeda = 1, NumeroDoPedido = "FR-7",
                Itens = { new ComprasAPI.ItemDeOrdemDeCompra { Id = 90, NomeDoItem = "Frete de grãos", Quantidade = 500, ValorUnitarioMedio = 92.50m } }
            });
            var frete = Frete();
            frete.Id = 0;
            frete.TimeStamp = null;
            frete.IdTransportadora = 6;
            frete.Origem = "Nota Fiscal de Saída";
            frete.IdOrigem = 3;
            using (var tela = Abre(new ConhecimentoDeTransporteView(frete, false, false)))
            {
                var dialogos = Telas.Responde(() => Telas.Campo<Button>(tela, "btSelecionarOrdem").PerformClick());
                Assert.Equal(new[] { "ItensDeOrdensDeCompraAVincularView" }, dialogos.Select(d => d.Tipo));
                Assert.Equal((90, "FR-7", 5m), (frete.OrdemDeCompra.IdItemDeOrdem, frete.OrdemDeCompra.NumeroDoPedido, frete.OrdemDeCompra.VariacaoPercentualPermitida));
                Assert.Equal(("92,50", "3885,00", "3813,00"), (Texto(tela, "txValorPorTonelada"), Texto(tela, "txValorTotalBruto"), Texto(tela, "txValorTotalLiquido")));

                Telas.Clica(tela, "btSalvar_Click");
                Assert.Equal(DialogResult.OK, tela.DialogResult);
            }

            var linha = Assert.Single(RestClient.Get<FretesDeComprasDTO>("ComprasAPI/FretesDeCompras", true, false).Itens, f => f.Id == frete.Id);
            Assert.Equal((6, 42000, 92.50m, 3813.00m), (linha.IdTransportadora, linha.PesoLiquido, linha.ValorPorTonelada, linha.ValorTotalLiquido));
            Assert.NotNull(linha.NomeDaContaContabil);
            Assert.Contains(RestClient.Get<ItensDeOrdensDeCompraAVincularDTO>("ComprasAPI/ItensDeOrdensDeComprasComSaldoAReceber", 6, null, 1).Itens, i => i.IdItemDeOrdem == 90);
            Assert.Equal(500m - 42m, RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", 90).Itens.Single().SaldoAReceber);
        }

        // Over the order's tolerance the dialog refuses with the view model's message and stays open.
        [Fact]
        public void FreteAcimaDaOrdemERecusado()
        {
            var frete = Frete();
            frete.OrdemDeCompra = new ConhecimentoDeTransporteDTO.OrdemDeCompraDTO { IdItemDeOrdem = 1, IdOrdem = 1, ValorUnitarioMedio = 75m, VariacaoPercentualPermitida = 5 };
            using (var tela = Abre(new ConhecimentoDeTransporteView(frete, true, false)))
            {
                var dialogo = Assert.Single(Telas.Responde(() => Telas.Clica(tela, "btSalvar_Click")));
                Assert.Equal("Valor por tonelada superior à ordem de compra!", dialogo.Texto.Trim());
                Assert.NotEqual(DialogResult.OK, tela.DialogResult);
            }
        }

        // Quantity × unit price (4 and 2 decimals, total to cents), plus IPI, ICMS ST, freight, insurance and other
        // expenses, less the discount; a typed total gives the unit price back; the accounting split follows the net value.
        [Fact]
        public void ItemCalculaValorEValorLiquido()
        {
            var nota = Nota();
            var item = new NotaFiscalDeCompraDTO.ItemDTO { Destino = "Consumo" };
            using (var tela = Abre(new ItemDeNotaFiscalDeCompraView(nota, item, false)))
            {
                Digita(tela, "txQuantidade", "1,2346");
                Digita(tela, "txValorUnitario", "10,00");
                Assert.Equal("12,35", Texto(tela, "txValor"));
                Assert.Equal(1.2346m, item.QuantidadeLiquida);
                foreach (var (campo, valor) in new[] { ("txValorIpi", "10,00"), ("txValorIcmsSt", "5,00"), ("txValorFrete", "20,00"), ("txValorDesconto", "15,00") })
                    Digita(tela, campo, valor);
                Assert.Equal("32,35", Texto(tela, "txValorLiquido"));
                Assert.Equal(20.00m, item.ValorAcrescimosEDescontos);

                Digita(tela, "txValor", "100,00");
                Assert.Equal((80.9979m, 120.00m), (item.ValorUnitario, item.ValorLiquido));
                Assert.Equal(120.00m, item.ClassificacaoContabil.ValorTotal);

                Telas.Clica(tela, "btOk_Click");
                Assert.Equal(DialogResult.OK, tela.DialogResult);
            }
        }

        // The product picked fills "Especificações" with its name, on screen and in the item that OK keeps.
        [Fact]
        public void ItemDeEstoqueEscolhidoDaSuaEspecificacaoAoItem()
        {
            var item = new NotaFiscalDeCompraDTO.ItemDTO { Destino = "Consumo" };
            using (var tela = Abre(new ItemDeNotaFiscalDeCompraView(Nota(), item, false)))
            {
                Telas.Campo<GRBase.components.LookupTextBox>(tela, "lookupItemDeEstoque").SelectedId = 7;
                Assert.Equal("Óleo diesel S10", Texto(tela, "txEspecificacoes"));
                Digita(tela, "txQuantidade", "100");
                Digita(tela, "txValorUnitario", "6,00");
                Telas.Clica(tela, "btOk_Click");
                Assert.Equal((DialogResult.OK, "Óleo diesel S10"), (tela.DialogResult, item.Especificacoes));
            }
        }

        // A stock item with no group, for consumption: the line opens for it, or takes it from the lookup, with no
        // expense account.
        [Fact]
        public void ItemDeEstoqueSemGrupoParaConsumo()
        {
            Banco.Conjunto<ItemDeEstoqueDTO>("ItensDeEstoque").Add(new ItemDeEstoqueDTO { Id = 90, Nome = "Lona plástica 8x50 m", IdUnidade = 2, Ativo = true });
            Facilities.Caches.Cache.ItemDeEstoqueCache.Carrega();
            var item = new NotaFiscalDeCompraDTO.ItemDTO { Destino = "Consumo", IdItem = 90 };
            using (var tela = Abre(new ItemDeNotaFiscalDeCompraView(Nota(), item, false)))
                Assert.Null(item.ClassificacaoContabil.Itens.Single().IdContaContabil);

            item = new NotaFiscalDeCompraDTO.ItemDTO { Destino = "Consumo" };
            using (var tela = Abre(new ItemDeNotaFiscalDeCompraView(Nota(), item, false)))
            {
                Telas.Campo<GRBase.components.LookupTextBox>(tela, "lookupItemDeEstoque").SelectedId = 90;
                Assert.Equal(("Lona plástica 8x50 m", null), (item.NomeDoItemDeEstoque, item.ClassificacaoContabil.Itens.Single().IdContaContabil));
            }
        }

        // The item's split edited in the classification dialog stays the one its view model works on: the lines follow a
        // new net value in proportion, and a stock destination keeps only the first line.
        [Fact]
        public void ClassificacaoDoItemEditadaNoDialogoSegueOItem()
        {
            var item = new NotaFiscalDeCompraDTO.ItemDTO { Destino = "Consumo" };
            using (var tela = Abre(new ItemDeNotaFiscalDeCompraView(Nota(), item, false)))
            {
                Digita(tela, "txQuantidade", "10");
                Digita(tela, "txValorUnitario", "10,00");
                var dialogos = Telas.Responde(() => Telas.Campo<Button>(tela, "btClassificar").PerformClick(), DialogResult.OK, dialogo =>
                {
                    var classificacao = ((GRBase.contabil.Views.ClassificacaoContabilView)dialogo).ViewModel;
                    classificacao.AdicionaLinha();
                    foreach (var (linha, conta, valor) in new[] { (0, 30, 60m), (1, 34, 40m) })
                    {
                        classificacao.Linhas[linha].IdContaContabil = conta;
                        classificacao.Linhas[linha].IdCentroDeCustos = 1;
                        classificacao.Linhas[linha].IdUnidadeDeNegocio = 2;
                        classificacao.Linhas[linha].Valor = valor;
                    }
                });
                Assert.Equal(new[] { "ClassificacaoContabilView" }, dialogos.Select(d => d.Tipo));
                Assert.StartsWith("Fertilizantes e corretivos e mais 1 - 100,00", Texto(tela, "txContabilizacao"));

                Digita(tela, "txValorUnitario", "20,00");
                Assert.Equal(new[] { (30, 120.00m), (34, 80.00m) }, item.ClassificacaoContabil.Itens.Select(i => (i.IdContaContabil.Value, i.Valor)));

                var destino = Telas.Campo<ComboBox>(tela, "cbDestino");
                destino.SelectedItem = "Estoque";
                Telas.Chama(destino, "OnSelectionChangeCommitted", EventArgs.Empty);
                Assert.Equal(new[] { 200.00m }, item.ClassificacaoContabil.Itens.Select(i => i.Valor));
            }
        }

        // "+" beside the product opens the stock-item editor, which saves the item; the line then takes it with its unit
        // and its group's accounts.
        [Fact]
        public void ItemDeEstoqueIncluidoPeloItemDaNota()
        {
            var nota = Nota();
            var item = new NotaFiscalDeCompraDTO.ItemDTO { Destino = "Consumo", Especificacoes = "Inoculante turfoso para soja", CodigoNcmDoProduto = "31059090" };
            using (var tela = Abre(new ItemDeNotaFiscalDeCompraView(nota, item, false)))
            {
                var dialogos = Telas.Responde(() => Telas.Campo<Button>(tela, "btIncluirItemDeEstoque").PerformClick(), DialogResult.OK, dialogo =>
                {
                    Telas.Campo<ComboBox>(dialogo, "cbGrupo").SelectedValue = 1;
                    Telas.Campo<ComboBox>(dialogo, "cbUnidade").SelectedValue = 4;
                });
                Assert.Equal(new[] { "ItemDeEstoqueView" }, dialogos.Select(d => d.Tipo));
            }
            var salvo = Banco.Conjunto<ItemDeEstoqueDTO>("ItensDeEstoque").Single(i => i.Id == item.IdItem);
            Assert.Equal((salvo.Id, "Inoculante turfoso para soja", 4, "L", 4, 30), (item.IdItem.Value, item.NomeDoItemDeEstoque, item.IdUnidade.Value, item.AbreviaturaDaUnidade, item.IdContaEstoque.Value, item.IdContaCustoDespesa.Value));
            Assert.Equal(("31059090", 1), (salvo.CodigoNcm, salvo.IdGrupo.Value));
            Assert.Equal(30, item.ClassificacaoContabil.Itens.Single().IdContaContabil);
        }

        // A lot-controlled item to stock: a new lot is saved by its editor and taken by the line; the picker lists the
        // item's lots, the new one among them.
        [Fact]
        public void LoteIncluidoESelecionadoParaOItem()
        {
            var item = new NotaFiscalDeCompraDTO.ItemDTO { Destino = "Estoque", IdItem = 13, NomeDoItemDeEstoque = "Inseticida clorantraniliprole 200 g/L" };
            using (var tela = Abre(new ItemDeNotaFiscalDeCompraView(Nota(), item, false)))
            {
                Telas.Responde(() => Telas.Campo<Button>(tela, "btIncluirLote").PerformClick(), DialogResult.OK, dialogo =>
                {
                    Telas.Campo<TextBox>(dialogo, "txNumero").Text = "CL2026-204";
                    Telas.Campo<GRBase.components.DateTextBox>(dialogo, "tbValidade").TextBox.Text = "31/12/2027";
                });
                Assert.Equal("CL2026-204 - Validade 31/12/27", Texto(tela, "txLote"));
                var lote = Assert.Single(Banco.Conjunto<LoteDeEstoqueDTO>("LotesDeEstoque"), l => l.Numero == "CL2026-204");
                Assert.Equal((lote.Id, new DateTime(2027, 12, 31)), (item.Lote.Id, item.Lote.DataDeValidade.Value));

                var dialogos = Telas.Responde(() => Telas.Campo<Button>(tela, "btSelecionarLote").PerformClick(), DialogResult.OK,
                    dialogo => Assert.Equal(new[] { "CL2026-118", "CL2026-204" }, ((IEnumerable<LoteDeEstoqueDTO>)Telas.Campo<DataGridView>(dialogo, "gridLotes").DataSource).Select(l => l.Numero)));
                Assert.Equal(new[] { "SelecaoDeLoteDeEstoqueView" }, dialogos.Select(d => d.Tipo));
                Assert.Equal((1, "CL2026-118"), (item.Lote.Id, item.Lote.Numero));
            }
        }

        // A new grading of the soy line: the percentages typed in its editor discount the graded quantity by the table's
        // rules, and a new quantity grades again.
        [Fact]
        public void ClassificacaoIncluidaDescontaAQuantidade()
        {
            var item = new NotaFiscalDeCompraDTO.ItemDTO { Destino = "Estoque", IdItem = 10, NomeDoItemDeEstoque = "Soja em grãos" };
            using (var tela = Abre(new ItemDeNotaFiscalDeCompraView(Nota(), item, false)))
            {
                Digita(tela, "txQuantidade", "1000");
                Telas.Responde(() => Telas.Campo<Button>(tela, "btIncluirClassificacao").PerformClick(), DialogResult.OK, dialogo =>
                {
                    var grid = Telas.Campo<DataGridView>(dialogo, "gridItens");
                    grid.Rows[0].Cells["PercentagemDesconto"].Value = 2m;
                    grid.Rows[1].Cells["PercentagemDesconto"].Value = 1.5m;
                    Telas.Campo<ComboBox>(dialogo, "cbFazenda").SelectedValue = 1;
                });
                Assert.Equal((35m, 965m, 1), (item.QuantidadeDescontos, item.QuantidadeLiquida, item.ClassificacaoDoProduto.IdFazenda));
                Assert.Equal("35,00", Texto(tela, "txQuantidadeDescontos"));

                Digita(tela, "txQuantidade", "2000");
                Assert.Equal((70m, 1930m), (item.QuantidadeDescontos, item.QuantidadeLiquida));
            }
        }

        // "+" beside the asset (destination "Imobilizado"): not part of a set, the asset prefilled from the line is saved
        // by its editor, with the value typed there, and linked to the line.
        [Fact]
        public void BemDoImobilizadoIncluidoPeloItemDaNota()
        {
            var nota = Nota();
            nota.NomeDoFornecedor = "Tratorpeças Máquinas Agrícolas Ltda";
            var item = new NotaFiscalDeCompraDTO.ItemDTO { Destino = "Imobilizado", Especificacoes = "Pulverizador autopropelido 3000 L", IdUnidade = 2, AbreviaturaDaUnidade = "UN" };
            using (var tela = Abre(new ItemDeNotaFiscalDeCompraView(nota, item, false)))
            {
                Digita(tela, "txQuantidade", "1");
                var dialogos = Telas.Responde(() => Telas.Campo<Button>(tela, "btIncluirImobilizado").PerformClick(), DialogResult.OK, dialogo =>
                {
                    if (dialogo is ItemDeImobilizadoView) Telas.Campo<TextBox>(dialogo, "txValorDeAquisicao").Text = "412.000,00";
                });
                Assert.Equal(new[] { "MessageBoxForm", "ItemDeImobilizadoView" }, dialogos.Select(d => d.Tipo));
            }
            var bem = Banco.Conjunto<ItemDeImobilizadoDTO>("ItensDeImobilizado").Single(b => b.Id == item.ItemDeImobilizado.Id);
            Assert.Equal(("Pulverizador autopropelido 3000 L", 1, 2, 412000.00m, "Tratorpeças Máquinas Agrícolas Ltda", null),
                (bem.Descricao, bem.IdEmpresa, bem.IdUnidadeDeMedida, bem.ValorAtual, bem.Adquirido, bem.IdItemPrincipal));
        }

        private static NotaFiscalDeCompraDTO Nota() => new NotaFiscalDeCompraDTO { IdTipoDeEntrada = TipoDeEntradaVO.Compra.Id, Empresa = new NotaFiscalDeCompraDTO.EmpresaDTO { Id = 1 } };

        private static T Abre<T>(T tela) where T : Form
        {
            tela.Show();
            Application.DoEvents();
            return tela;
        }

        // Types into a box and leaves it, which is when its binding writes the view model.
        private static void Digita(Form tela, string campo, string texto)
        {
            var caixa = Telas.Campo<TextBox>(tela, campo);
            caixa.Text = texto;
            caixa.DataBindings["Text"].WriteValue();
        }

        private static string Texto(Form tela, string campo) => Telas.Campo<TextBox>(tela, campo).Text;
    }
}
