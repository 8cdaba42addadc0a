/*
 * Exercises the purchase-invoice server through the REST routes the screens call and through the
 * Compras and Financeiro entry points. Each test starts from the same freshly reset seed. NovaNota
 * turns a seeded invoice into an unsaved copy, and Salva posts it, so a test can provoke duplicate
 * checks by reusing a number or an access key. The other tests cover the listing filters, which
 * coupons an invoice may cover, and how an integration with payables uses up an invoice's balance
 * and blocks its deletion until the integration is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Infra.Type;
using Servidor;
using WebserviceClients.Rest;
using WebserviceClients.Services;
using Xunit;

namespace ValnoVia.Tests
{
    // The purchase-invoice store through the routes and clients the screens call, over the seed: invoices 11-13 and 16-18
    // of company 1 (16 and 17 are coupons, 17 covered by 18), 14 and 15 of company 2 (15 launched in payable 2 by link 1).
    public class NotasFiscaisDeCompraServidorTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset gives each test the seed
        /// regardless of what earlier tests saved or deleted.
        /// </summary>
        public NotasFiscaisDeCompraServidorTests()
        {
            Banco.Reinicia();
        }

        /// <summary>
        /// Copies seeded invoice 12: clearing Id and TimeStamp makes the server take it as new, and
        /// clearing the item ids and order links keeps the copy from pointing at the original's
        /// rows.
        /// </summary>
        private static NotaFiscalDeCompraDTO NovaNota(int numero, string chave)
        {
            var nota = Compras.ConsultaNotaFiscalDeCompra("s", 12);
            nota.Id = 0;
            nota.TimeStamp = null;
            nota.NumeroNotaFiscal = numero;
            nota.ChaveDeAcesso = chave;
            foreach (var item in nota.Itens)
            {
                item.Id = 0;
                item.IdItemDeOrdemDeCompra = null;
                // After saving, the first test looks up this supplier code among supplier 1's
                // equivalences.
                item.CodigoDoProduto = "CAL-25";
            }
            // Appends a second item to the copied ones, so the saved invoice must come back with
            // two new item ids.
            nota.Itens.Add(new NotaFiscalDeCompraDTO.ItemDTO { IdItem = 1, Quantidade = 100, Valor = 385, ValorLiquido = 385 });
            // The freight document makes the save also register a freight entry, which the freight
            // listing must then show under this invoice's number.
            nota.ConhecimentoDeTransporte = new ConhecimentoDeTransporteDTO { IdTransportadora = 6, Numero = 7801, PesoLiquido = 20000, ValorTotalBruto = 1600, ValorTotalLiquido = 1600, DataDeEntrada = nota.DataDeEntrada };
            return nota;
        }

        /// <summary>
        /// Server-side refusals come back as Exception carrying the server's message, which the
        /// tests compare word for word.
        /// </summary>
        private static NotaFiscalDeCompraDTO Salva(NotaFiscalDeCompraDTO nota) => RestClient.Post<NotaFiscalDeCompraDTO>("ComprasAPI/NotasFiscaisDeEntrada/SalvaNota", nota);

        [Fact]
        public void SalvaANotaComItensEFreteERecusaDuplicataEVersaoAntiga()
        {
            var salva = Salva(NovaNota(99001, "52261212845693000100550010000990011000990010"));

            var lida = Compras.ConsultaNotaFiscalDeCompra("s", salva.Id);
            // Ids above 29 are new to this save, so a count of two means both items got fresh ids.
            Assert.Equal(2, lida.Itens.Select(i => i.Id).Distinct().Count(i => i > 29));
            Assert.Equal(1600m, lida.ConhecimentoDeTransporte.ValorTotalLiquido);
            // The new freight entry is found by the id the saved invoice now references.
            var frete = RestClient.Get<FretesDeComprasDTO>("ComprasAPI/FretesDeCompras", true, true).Itens.Single(f => f.Id == lida.ConhecimentoDeTransporte.Id);
            Assert.Equal(99001, frete.NumeroNotaFiscal);
            Assert.Equal("Fertilizantes Planalto Ltda", frete.NomeDoFornecedor);
            Assert.Equal(3, RestClient.Post<List<EquivalenciaFornecedorDTO>>("ComprasAPI/EquivalenciasDeFornecedor/ListaPorClasseEValor",
                new { IdFornecedor = 1, Classe = "ItemDeEstoque", Valores = new[] { "CAL-25" } }).Single().IdEquivalente);

            // A null key tests the number-and-series check alone; the next call keeps the saved
            // key with a new number to test the key check alone.
            var mesmoNumero = Assert.Throws<Exception>(() => Salva(NovaNota(99001, null)));
            Assert.Equal("Número e série de nota deste fornecedor já consta no sistema!", mesmoNumero.Message);
            var mesmaChave = Assert.Throws<Exception>(() => Salva(NovaNota(99002, lida.ChaveDeAcesso)));
            Assert.Equal("Chave de acesso já consta no sistema!", mesmaChave.Message);

            // Saving without freight removes the freight entry and renews the timestamp, so
            // posting the same stale copy again is refused as a concurrent change.
            lida.ConhecimentoDeTransporte = null;
            var alterada = Salva(lida);
            Assert.DoesNotContain(RestClient.Get<FretesDeComprasDTO>("ComprasAPI/FretesDeCompras", true, true).Itens, f => f.NumeroNotaFiscal == 99001);
            var antiga = Assert.Throws<Exception>(() => Salva(lida));
            Assert.Equal("Registro alterado por outro usuário!", antiga.Message);
            Assert.NotNull(alterada.TimeStamp);
        }

        [Theory]
        [InlineData(true, false, new[] { 15 })]
        [InlineData(false, true, new[] { 11, 12, 13, 14, 16, 17, 18 })]
        public void ListaAsNotasLancadasOuNaoPeloValorIntegrado(bool lancadas, bool naoLancadas, int[] ids)
        {
            // With only launched ticked, invoice 15 appears and its payable value equals its net
            // value; with only unlaunched, every payable value is zero.
            var notas = RestClient.Get<NotasFiscaisDeEntradaDTO>("ComprasAPI/NotasFiscaisDeEntrada", null, null, lancadas, naoLancadas).Notas;
            Assert.Equal(ids, notas.Select(n => n.Id).OrderBy(i => i));
            Assert.All(notas, n => Assert.Equal(lancadas ? n.ValorLiquido : 0, n.ValorContasAPagar));

            // Dispensing invoice 14 counts it as launched without a payable, and the start date
            // given keeps invoice 15 out of this second listing.
            Compras.DispensaLancamentoDeNotasFiscaisDeCompraEmContasAPagar("s", new[] { 14 });
            var depois = RestClient.Get<NotasFiscaisDeEntradaDTO>("ComprasAPI/NotasFiscaisDeEntrada", new DateTime(2026, 12, 1), null, true, false).Notas;
            Assert.Equal(new[] { 14 }, depois.Select(n => n.Id));
        }

        [Fact]
        public void OferecemSeOsCuponsQueNenhumaOutraNotaAcoberta()
        {
            // idNota is the invoice being edited, 0 meaning none: coupon 17, already covered by
            // 18, is offered again only when 18 itself asks.
            int[] cupons(int idNota) => RestClient.Get<NotasFiscaisDeEntradaDTO>("ComprasAPI/NotasFiscaisDeEntrada/CuponsFiscaisNaoAcobertados", 1, 3, new DateTime(2026, 12, 31), idNota)
                .Notas.Select(n => n.Id).OrderBy(i => i).ToArray();
            Assert.Equal(new[] { 16 }, cupons(0));
            Assert.Equal(new[] { 16, 17 }, cupons(18));
            // Company 2 has no coupons, so nothing is offered.
            Assert.Empty(RestClient.Get<NotasFiscaisDeEntradaDTO>("ComprasAPI/NotasFiscaisDeEntrada/CuponsFiscaisNaoAcobertados", 2, 3, new DateTime(2026, 12, 31), 0).Notas);
        }

        [Fact]
        public void ExcluirAIntegracaoExcluiAContaEDevolveOSaldoEAiANotaPodeSerExcluida()
        {
            // Invoice 15 has one integration, which has used up its whole balance, so deletion is
            // refused below.
            var integracao = Compras.ListaIntegracoesDeNotaFiscalDeFornecedor("s", 15).Single();
            Assert.Equal(0m, Compras.ConsultaNotaFiscalDeCompra("s", 15).SaldoAIntegrarComFinanceiro);
            Assert.Equal(5680m, integracao.SaldoAPagar);
            var lancada = Assert.Throws<Exception>(() => Compras.ExcluiNotaFiscalDeCompra("s", Compras.ConsultaNotaFiscalDeCompra("s", 15), false));
            Assert.Equal("Nota já lançada em contas a pagar!", lancada.Message);

            // Removing the integration deletes the payable and gives the balance back to the
            // invoice, and only after that can the invoice be deleted.
            RestClient.Post("ComprasAPI/NotasFiscaisDeEntrada/ExcluiIntegracao", new ExclusaoDTO { Ids = new List<int> { integracao.Id }, Justificativa = new JustificativaDTO { Texto = "Lançada em duplicidade" } });

            var nota = Compras.ConsultaNotaFiscalDeCompra("s", 15);
            Assert.Equal(5680m, nota.SaldoAIntegrarComFinanceiro);
            Assert.False(nota.IsPossuiIntegracoesComContasAPagar);
            Assert.Empty(Compras.ListaIntegracoesDeNotaFiscalDeFornecedor("s", 15));
            Assert.Null(Financeiro.ConsultaContaAPagar("s", integracao.IdObjeto));
            Compras.ExcluiNotaFiscalDeCompra("s", nota, false);
            Assert.Empty(Compras.ListaNotasFiscaisDeCompraIdentificadas("s", new[] { 15 }));
        }

        [Fact]
        public void LancarEmContasAPagarRateiaOSaldoPelasParcelasEBaixaAPrevisao()
        {
            // The two instalments add up to 2566.67 + 5133.33 = 7700, which the server spreads
            // over the invoice's balance and so leaves it at zero.
            var notas = Compras.ListaNotasFiscaisDeCompraIdentificadas("s", new[] { 14 }).ToArray();
            var previsao = Financeiro.ListaPrevisoesDeFornecedor("s", 2).Single();
            var lancamento = new LancamentoDeContasAPagarDTO
            {
                IdFornecedor = 2, IdMoeda = 1, DataEmissao = new DateTime(2026, 12, 3), NumeroDocumento = "30417",
                Parcelas = new List<LancamentoDeContasAPagarDTO.ParcelaDTO>
                {
                    new LancamentoDeContasAPagarDTO.ParcelaDTO { Numero = 1, DataVencimento = new DateTime(2027, 1, 2), ValorPrincipal = 2566.67m },
                    new LancamentoDeContasAPagarDTO.ParcelaDTO { Numero = 2, DataVencimento = new DateTime(2027, 2, 1), ValorPrincipal = 5133.33m,
                        Previsao = new LancamentoDeContasAPagarDTO.PrevisaoDTO { Id = previsao.Id, FormaDeBaixa = "Atualizar o valor" } }
                }
            };

            var lancadas = Compras.LancaNotasFiscaisDeComprasEmContasAPagar("s", notas, lancamento);

            Assert.Equal(0m, lancadas.Single().SaldoAIntegrarComFinanceiro);
            Assert.Equal(new[] { 2566.67m, 5133.33m }, Compras.ListaIntegracoesDeNotaFiscalDeFornecedor("s", 14).Select(i => i.Valor));
            Assert.Equal(20000m - 5133.33m, Financeiro.ConsultaContaAPagar("s", previsao.Id).ValorPrincipal);
            // Posting the same invoices again is refused, because the stored invoice no longer has
            // a balance to launch.
            var repetida = Assert.Throws<Exception>(() => Compras.LancaNotasFiscaisDeComprasEmContasAPagar("s", notas, lancamento));
            Assert.Equal("Nota(s) já lançada(s) em contas a pagar!", repetida.Message);
        }
    }
}
