/*
 * Checks rules used under the purchase-invoice editor without opening it: a lookup text box bound
 * to a view model, the payable built from several invoices, the accounting split that follows an
 * item's value, and the grain-grading discount. Each test opens a session only, and the database
 * is not reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using GRBase.components;
using GRBase.contabil.ViewModels;
using GRGraos.Service;
using Infra.Type;
using Presentation.Infra.Factory;
using Presentation.Infra.Lookup;
using Xunit;

namespace ValnoVia.Tests
{
    // The rules under the purchase-invoice editor: its lookups, the payable it proposes, the accounting
    // split of an item and the grain-grading discount.
    public class FrameworkTests
    {
        public FrameworkTests()
        {
            Telas.AbreSessao();
        }

        /// <summary>
        /// Raises PropertyChanged on every set, so a binding with OnPropertyChanged carries changes
        /// made in code back into the lookup and out of it.
        /// </summary>
        private class VM : INotifyPropertyChanged
        {
            private int? id;
            public event PropertyChangedEventHandler PropertyChanged;
            public int? Id { get => id; set { id = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Id))); } }
        }

        [Fact]
        public void LookupCarregaAListaQuandoPrecisaEEscolhePeloTextoDigitado()
        {
            var vm = new VM { Id = 1 };
            using (var form = new Form())
            {
                var lookup = new LookupTextBox { IsNullableId = true };
                var pedidos = 0;
                // Counts the loads so the test can show the list is loaded once and then reused.
                lookup.DataSourceNeeded += e =>
                {
                    pedidos++;
                    lookup.DataSource = new ExtendedBindingList<LookupItem>(new[] { new LookupItem(1, "Soja"), new LookupItem(2, "Milho"), new LookupItem(3, "Milheto") });
                };
                form.Controls.Add(lookup);
                lookup.DataBindings.Add("SelectedId", vm, "Id", true, DataSourceUpdateMode.OnPropertyChanged);
                form.Show();
                lookup.TextBox.Focus();

                // "milh" matches both Milho and Milheto, so leaving keeps Id 1 and restores Soja's
                // text.
                lookup.TextBox.Text = "milh";
                Telas.Chama(lookup, "textBox_Leave", null, EventArgs.Empty);
                Assert.Equal(1, pedidos);
                Assert.Equal(1, vm.Id);
                Assert.Equal("Soja", lookup.TextBox.Text);

                // An exact name, matched regardless of case, picks Milho.
                lookup.TextBox.Text = "MILHO";
                Telas.Chama(lookup, "textBox_Leave", null, EventArgs.Empty);
                Assert.Equal(2, vm.Id);

                // Setting SelectedId in code reaches the view model through the binding and shows
                // the item's text.
                lookup.SelectedId = 3;
                Assert.Equal(3, vm.Id);
                Assert.Equal("Milheto", lookup.TextBox.Text);

                // With IsNullableId set, empty text clears the selection to null.
                lookup.TextBox.Text = "";
                Telas.Chama(lookup, "textBox_Leave", null, EventArgs.Empty);
                Assert.Null(lookup.SelectedId);
                Assert.Null(vm.Id);
                // Still only one load after all four selections.
                Assert.Equal(1, pedidos);
            }
        }

        /// <summary>
        /// Every invoice has ValorIntegrado 10, which the payable subtracts from ValorLiquido.
        /// </summary>
        private static NotaFiscalDeCompraDTO nota(int numero, decimal valor, DateTime emissao, DateTime? vencimento) => new NotaFiscalDeCompraDTO
        {
            IdFornecedor = 7, NomeDoFornecedor = "FORNECEDORA", NumeroNotaFiscal = numero, ValorLiquido = valor, ValorIntegrado = 10,
            DataDeEmissao = emissao, DataDeVencimento = vencimento, Empresa = new NotaFiscalDeCompraDTO.EmpresaDTO { Id = 1, NomeFantasia = "Matriz" }
        };

        [Fact]
        public void ContaAPagarDasNotasTemUmaParcelaPorVencimentoOuAsDaFaixaDePrazo()
        {
            var emissao = new DateTime(2024, 3, 1);
            var notas = new[] { nota(1, 110, emissao, new DateTime(2024, 4, 1)), nota(2, 60, emissao, null), nota(3, 40, emissao, new DateTime(2024, 4, 1)) };

            var lancamento = new LancamentoDeContasAPagarFactory().Cria(notas, null, "Boleto");
            // 180 = (110 − 10) + (60 − 10) + (40 − 10).
            Assert.Equal(180m, lancamento.ValorTotal);
            Assert.Equal(1, lancamento.IdMoeda);
            Assert.Equal(2, lancamento.NumeroDeParcelas);
            // One installment per due date, in date order: invoice 2 has no due date and falls on
            // its issue date with 50, and invoices 1 and 3 share 1 April with 100 + 30 = 130.
            Assert.Equal(new[] { (emissao, 50m), (new DateTime(2024, 4, 1), 130m) }, lancamento.Parcelas.Select(p => (p.DataVencimento, p.ValorPrincipal)));

            var faixa = new FaixaDePrazoDePagamentoDTO { ValorLimite = 1000, NumeroDeParcelas = 3, PrazoEmDias = 30, IntervaloEmDias = 15 };
            // When a range is given it sets the installments: 3 of them, the first after 30 days
            // and then every 15 days.
            lancamento = new LancamentoDeContasAPagarFactory().Cria(notas.Take(1), new ValorDeMoedaDTO { IdMoeda = 2, Valor = 5 }, faixa, "Boleto", "Cliente X");
            Assert.Equal(2, lancamento.IdMoeda);
            // 100 at a rate of 5 gives 20 in the foreign currency.
            Assert.Equal(20m, lancamento.ValorEmMoedaEstrangeira);
            Assert.Contains("Cliente X", lancamento.Observacoes);
            // 100 / 3 rounds to 33.33 for each installment, and the last one takes the 0.01
            // remainder as 33.34.
            Assert.Equal(new[] { (emissao.AddDays(30), 33.33m), (emissao.AddDays(45), 33.33m), (emissao.AddDays(60), 33.34m) }, lancamento.Parcelas.Select(p => (p.DataVencimento, p.ValorPrincipal)));
        }

        [Fact]
        public void ClassificacaoContabilAcompanhaOValorDoItemEMantemSoAPrimeiraLinha()
        {
            var classificacao = new ClassificacaoContabilDTO { IdEmpresa = 1, Itens = new List<ClassificacaoContabilDTO.Item> { new ClassificacaoContabilDTO.Item { Valor = 60 }, new ClassificacaoContabilDTO.Item { Valor = 40 } } };
            var vm = new ClassificacaoContabilViewModel(null, false, classificacao);

            vm.Valor = 250;
            // The items keep their 60/40 proportions: 250 × 0.6 = 150 and 250 × 0.4 = 100.
            Assert.Equal(new[] { 150m, 100m }, classificacao.Itens.Select(i => i.Valor));
            Assert.Equal(40m, vm.Linhas[1].Percentual);

            vm.IdContaContabil = 4;
            // Only the first line stays, with the full value and the account set on the view
            // model.
            vm.SuprimeItensAdicionais();
            Assert.Single(classificacao.Itens);
            Assert.Equal(250m, classificacao.Itens[0].Valor);
            Assert.Equal(4, classificacao.Itens[0].IdContaContabil);
        }

        [Fact]
        public void DescontoDaClassificacaoDeGraosSomaOsPercentuaisSobreABase()
        {
            var classificacao = new ClassificacaoDeProdutoDTO
            {
                IdTabela = 1, QuantidadeBase = 1000,
                Itens = new List<ClassificacaoDeProdutoDTO.Item> { new ClassificacaoDeProdutoDTO.Item { IdVariavel = 1, PercentagemDesconto = 2 }, new ClassificacaoDeProdutoDTO.Item { IdVariavel = 2, PercentagemDesconto = 1.5m } }
            };
            var tabela = new TabelaDeClassificacaoDeGraosDTO { Id = 1, Variaveis = new List<TabelaDeClassificacaoDeGraosDTO.VariavelDTO> { new TabelaDeClassificacaoDeGraosDTO.VariavelDTO { Id = 1 }, new TabelaDeClassificacaoDeGraosDTO.VariavelDTO { Id = 2 } } };

            new ClassificacaoDeProdutoService(tabela, classificacao).CalculaDescontos();

            // 2% + 1.5% = 3.5% of the base 1000, which gives 35.
            Assert.Equal(35m, classificacao.QuantidadeDesconto);
        }
    }
}
