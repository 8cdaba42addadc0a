using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Facilities.classes;
using GRBase.generico;
using Servidor;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using Xunit;

namespace ValnoVia.Tests
{
    // The menu's supplier-invoice items and "Compras frotas" screens driven through its own handlers and the period dialog behind IView.EditaPeriodo.
    public class ListasDeComprasTests
    {
        public ListasDeComprasTests()
        {
            Banco.Reinicia();
            Telas.AbreSessao();
        }

        // Seed: fleet orders 5 (14/10/2026: material 195,60 with 9,78 rebate, service 900,00 with 45,00) and
        // 6 (01/12/2026, budget ORC-3342: material 860,00 with 86,00, service 1 600,00 with 80,00).
        [Fact]
        public void ComprasFrotasDoPeriodoComOsRebatesNoRodape()
        {
            using (var tela = Abre(new ComprasFrotasView()))
            {
                var vm = Telas.Campo<ComprasFrotasViewModel>(tela, "viewModel");
                Assert.Empty(MudaPeriodo(tela, "01/10/2026", "15/12/2026"));

                Assert.Equal(new int?[] { 5, 6, null }, vm.Detalhes.Select(d => d.IdOrdemDeCompra));
                var rodape = Assert.IsType<ComprasFrotasViewModel.Rodape>(vm.Detalhes.Last());
                Assert.Equal((1055.60m, 95.78m, 9.073513m), (rodape.ValorBrutoDosMateriais, rodape.ValorRebateDosMateriais, rodape.PercentagemRebateDosMateriais));
                Assert.Equal((2500m, 125m, 5m), (rodape.ValorBrutoDosServicos, rodape.ValorRebateDosServicos, rodape.PercentagemRebateDosServicos));
                Assert.Equal((3555.60m, 3334.82m, 6.209360m), (rodape.ValorBrutoTotal, rodape.ValorLiquidoTotal, rodape.PercentagemRebateTotal));
                Assert.Equal("Tratorpeças Máquinas Agrícolas Ltda", vm.Detalhes[0].NomeDoFornecedor);
                Assert.Equal(new DateTime(2026, 10, 1), Login.GetPreferenciaAsDateTime("ComprasDORNEVODataInicial", DateTime.MinValue));

                Telas.Campo<ToolStripTextBox>(tela, "tbBusca").Text = "ORC-3342";
                Assert.Equal(new int?[] { 6, null }, vm.Detalhes.Select(d => d.IdOrdemDeCompra));
                Assert.Equal((860m, 10m, 6.747967m), (rodape.ValorBrutoDosMateriais, rodape.PercentagemRebateDosMateriais, rodape.PercentagemRebateTotal));
                Assert.Equal(2, Telas.Campo<DataGridView>(tela, "grid").Rows.Count);
            }
        }

        // Seed: invoice 11 (entered 21/10/2026: item 21, NPK, 46 200,00 gross, 45 600,00 net; item 22, limestone, 5 400,00),
        // the others entered in November and December.
        [Fact]
        public void ItensDasNotasDoPeriodoComOTotal()
        {
            using (var tela = Abre(new ItensDeNotasFiscaisDeFornecedoresView()))
            {
                var vm = Telas.Campo<ItensDeNotasFiscaisDeFornecedoresViewModel>(tela, "viewModel");
                Assert.Empty(MudaPeriodo(tela, "01/10/2026", "31/10/2026"));

                Assert.Equal(new[] { 21, 22, 0 }, vm.Itens.Select(i => i.IdItem));
                Assert.Same(vm.Total, vm.Itens.Last());
                Assert.Equal((51600m, 51000m), (vm.Total.ValorBruto, vm.Total.ValorFinalLiquido));
                Assert.Equal(("Fertilizantes Planalto Ltda", "Calcário dolomítico"), (vm.Itens[1].NomeDoFornecedor, vm.Itens[1].NomeDoItemDeEstoque));
                Assert.Equal(new DateTime(2026, 10, 31), Login.GetPreferenciaAsDateTime("ItensDeNotasFiscaisDeFornecedoresDataFinal", DateTime.MinValue));

                Telas.Campo<ToolStripTextBox>(tela, "tbBusca").Text = "calcário";
                Assert.Equal(new[] { 22, 0 }, vm.Itens.Select(i => i.IdItem));
                Assert.Equal(5400m, vm.Total.ValorFinalLiquido);

                // The column filter, applied while the search is still active, clears the search itself.
                Telas.Responde(() => vm.FiltraItens("NomeDoItemDeEstoque"), preenche: dialogo =>
                {
                    var lista = dialogo.Controls.OfType<CheckedListBox>().Single();
                    lista.SetItemChecked(lista.Items.IndexOf("Calcário dolomítico"), false);
                });
                Assert.Equal(new[] { 21, 0 }, vm.Itens.Select(i => i.IdItem));
                Assert.Equal((45600m, vm.Total), (vm.Total.ValorFinalLiquido, vm.Itens.Last()));
            }
        }

        // A double click opens the item's invoice in the 041 editor: read-only when it is posted (invoice 15, with its payable)
        // and the user lacks permission 229; an invoice not posted (12) needs only permission 69, and once saved its rows are
        // refreshed from it, the totals row still last.
        [Fact]
        public void DuploCliqueAbreANotaSomenteLeituraSeLancadaSemPermissao()
        {
            Banco.Conjunto<Usuario>("Usuarios").First().Permissoes.Remove(229);
            using (var tela = Abre(new ItensDeNotasFiscaisDeFornecedoresView()))
            {
                var vm = Telas.Campo<ItensDeNotasFiscaisDeFornecedoresViewModel>(tela, "viewModel");
                MudaPeriodo(tela, "01/11/2026", "30/11/2026");
                bool? abre(int idNota, bool salva)
                {
                    bool? modo = null;
                    var linha = vm.Itens.ToList().FindIndex(i => i.IdNota == idNota);
                    var dialogos = Telas.Responde(() => Telas.Chama(tela, "grid_CellDoubleClick", null, new DataGridViewCellEventArgs(0, linha)),
                        salva ? DialogResult.OK : DialogResult.Cancel, dialogo =>
                        {
                            if (modo != null) return;
                            var editor = Telas.Campo<NotaFiscalDeCompraViewModel>(dialogo, "viewModel");
                            modo = editor.IsModoConsulta;
                            if (!salva) return;
                            editor.Nota.Itens[0].Especificacoes = "Lote 77";
                            // Saved after the timer's tick, so that the editor's own messages could be answered.
                            dialogo.BeginInvoke(new Action(() => Telas.Clica(dialogo, "btSalvar_Click")));
                            dialogo.AcceptButton = new Button();
                        });
                    Assert.Equal("NotaFiscalDeCompraView", dialogos.First().Tipo);
                    return modo;
                }

                Assert.True(abre(15, false));
                Assert.False(abre(12, true));
                Assert.Equal("Lote 77", vm.Itens.Single(i => i.IdNota == 12).Especificacoes);
                Assert.Equal((7, vm.Total), (vm.Itens.Count, vm.Itens.Last()));
            }
        }

        // The period dialog refuses a start after the end and a span over the screen's limit (731 days): the period and
        // the list stay as they were.
        [Theory]
        [InlineData("10/12/2026", "01/12/2026", "A data inicial não pode ser superior à data final!")]
        [InlineData("01/12/2024", "03/12/2026", "O período informado não pode ultrapassar 731 dias!")]
        public void PeriodoRecusado(string inicio, string fim, string mensagem)
        {
            using (var tela = Abre(new ComprasFrotasView()))
            {
                var vm = Telas.Campo<ComprasFrotasViewModel>(tela, "viewModel");
                var periodo = (vm.DataInicial, vm.DataFinal);
                var linhas = vm.Detalhes.ToList();

                Assert.Equal(new[] { ("MessageBoxForm", mensagem) }, MudaPeriodo(tela, inicio, fim));

                Assert.Equal(periodo, (vm.DataInicial, vm.DataFinal));
                Assert.Equal(linhas, vm.Detalhes);
            }
        }

        internal static T Abre<T>(T tela) where T : Form
        {
            tela.Show();
            Application.DoEvents();
            return tela;
        }

        // Clicks the screen's period button and answers the dialog with the dates; a refusal is answered and the dialog
        // closed. Returns the messages shown.
        internal static List<(string Tipo, string Texto)> MudaPeriodo(Form tela, string inicio, string fim)
        {
            Form periodo = null;
            var dialogos = Telas.Responde(() => Telas.Clica(tela, "btPeriodo_Click"), preenche: dialogo =>
            {
                if (periodo == null)
                {
                    periodo = dialogo;
                    var datas = dialogo.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<DateTimePicker>()).ToList();
                    datas[0].Value = DateTime.Parse(inicio);
                    datas[1].Value = DateTime.Parse(fim);
                    // OK is clicked after the timer's tick, so that a refusal's message opens where the timer can answer it.
                    dialogo.BeginInvoke(new Action(((Button)dialogo.AcceptButton).PerformClick));
                    dialogo.AcceptButton = new Button();
                }
                else
                    periodo?.BeginInvoke(new Action(periodo.Close));
            });
            return dialogos.Where(d => d.Tipo != "Form").Select(d => (d.Tipo, d.Texto.Trim())).ToList();
        }
    }
}
