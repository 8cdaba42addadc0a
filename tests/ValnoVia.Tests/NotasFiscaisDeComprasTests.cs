/*
 * Drives the purchase-invoice list screen as a user would. Each test opens the form, sets the
 * filter fields, and runs its private handlers through Telas, then reads the grid rows back as
 * NotaVM. Abre shows the form and lets it load before anything is checked. Atende and
 * Telas.Responde record the modal dialogs that open during an action and answer them, so the
 * action can return. Some tests change the seed in Banco directly to set up the conditions under
 * which a deletion must be refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Constants.VO;
using DataTransfer.DTO;
using Servidor;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using WebserviceClients.Rest;
using Xunit;
using NotaVM = ValnoVia.ViewModels.NotasFiscaisDeComprasViewModel.NotaVM;

namespace ValnoVia.Tests
{
    // Screen "Notas fiscais de fornecedores" over the seeded invoices (15 posted, the others not), driven through its own handlers.
    public class NotasFiscaisDeComprasTests
    {
        /// <summary>
        /// The access key carried by the sample XML; the import test uses it to find the stored
        /// invoice and to show that a second import adds nothing.
        /// </summary>
        private const string Chave = "35240311222333000181550010000012341123456781";

        public NotasFiscaisDeComprasTests()
        {
            Telas.AbreSessao();
            Banco.Reinicia();
        }

        [Theory]
        [InlineData(false, false, "", "", "Marque pelo menos uma situação!")]
        [InlineData(true, false, "", "", "A situação 'Lançadas em contas a pagar' requer informação da data de entrada inicial e final!")]
        [InlineData(true, true, "01/01/2025", "31/12/2026", "O período máximo permitido para a situação 'Lançadas em contas a pagar' é de 366 dias!")]
        public void RecusaOFiltroQueNaoPassaNasVerificacoes(bool lancadas, bool naoLancadas, string inicial, string final, string mensagem)
        {
            // The row count taken before filtering shows that a refused filter leaves the grid as
            // it was.
            using (var tela = Abre())
            {
                var linhas = Linhas(tela).Count;
                Filtra(tela, lancadas, naoLancadas, inicial, final);
                // Exactly one dialog must appear, and the apply button staying visible shows the
                // filter was not accepted.
                var dialogo = Assert.Single(Telas.Responde(() => Telas.Clica(tela, "btAplicarFiltro_Click")));
                Assert.Equal(("MessageBoxForm", mensagem), (dialogo.Tipo, dialogo.Texto.Trim()));
                Assert.True(Telas.Campo<Button>(tela, "btAplicarFiltro").Visible);
                Assert.Equal(linhas, Linhas(tela).Count);
            }
        }

        [Fact]
        public void AplicaOFiltroDeDatasEProcuraNaTela()
        {
            using (var tela = Abre())
            {
                // At opening only unlaunched invoices are listed, followed by the totals row,
                // whose Id is null.
                Assert.Equal(new int?[] { 11, 12, 13, 16, 17, 18, 14, null }, Linhas(tela).Select(l => l.Id));
                Filtra(tela, true, true, "01/11/2026", "30/11/2026");
                Assert.Empty(Telas.Responde(() => Telas.Clica(tela, "btAplicarFiltro_Click")));
                // Taking both situations for the period adds launched invoice 15 and drops 11 and
                // 14; the last row holds the sum of the six net values.
                Assert.Equal(new int?[] { 12, 15, 13, 16, 17, 18, null }, Linhas(tela).Select(l => l.Id));
                Assert.Equal(3600m + 5680m + 88350m + 350m + 280m + 280m, Linhas(tela).Last().ValorLiquido);
                // A hidden apply button means the panel matches the filter now in force.
                Assert.False(Telas.Campo<Button>(tela, "btAplicarFiltro").Visible);

                // The search narrows the rows already on screen, and the totals row stays.
                Telas.Campo<TextBox>(tela, "tbLocalizar").Text = "118204";
                Assert.Equal(new int?[] { 13, null }, Linhas(tela).Select(l => l.Id));
            }
        }

        // Supplier auto-filter on "Auto Posto" alone: Planalto, absent from the first reload, stays unticked when the next brings it back.
        [Fact]
        public void AutoFiltroGuardaOValorDesmarcadoAtravesDasRecargas()
        {
            using (var tela = Abre())
            {
                // The supplier column's entry in the filter menu is found by its Tag.
                var filtro = Telas.Campo<ToolStripDropDownButton>(tela, "btFiltrar").DropDownItems.Cast<ToolStripItem>().Single(i => (string)i.Tag == "NomeDoFornecedor");
                Telas.Responde(() => Telas.Chama(tela, "btFiltrar_DropDownItemClicked", null, new ToolStripItemClickedEventArgs(filtro)), preenche: dialogo =>
                {
                    var lista = dialogo.Controls.OfType<CheckedListBox>().Single();
                    foreach (var fornecedor in new[] { "Fertilizantes Planalto Ltda", "Cerrado Defensivos Comércio de Insumos Agrícolas Ltda" })
                        lista.SetItemChecked(lista.Items.IndexOf(fornecedor), false);
                });
                // Both periods must give the same rows, so the unticked supplier must not come
                // back when the second period lists it again.
                foreach (var inicial in new[] { "10/11/2026", "01/10/2026" })
                {
                    Filtra(tela, true, true, inicial, "30/11/2026");
                    Assert.Empty(Telas.Responde(() => Telas.Clica(tela, "btAplicarFiltro_Click")));
                    Assert.Equal(new int?[] { 13, 16, 17, 18, null }, Linhas(tela).Select(l => l.Id));
                }
            }
        }

        [Fact]
        public void CancelarMostraNoPainelOFiltroAplicado()
        {
            using (var tela = Abre())
            {
                Filtra(tela, true, false, "01/11/2026", "30/11/2026");
                // Validation commits the typed dates before cancelling, so cancel has edits to
                // undo; the panel must then show unlaunched only with no dates.
                tela.ValidateChildren();
                Telas.Clica(tela, "btCancelarFiltro_Click");
                Assert.Equal((false, true, "", ""), (Telas.Campo<CheckBox>(tela, "cbLancadas").Checked, Telas.Campo<CheckBox>(tela, "cbNaoLancadas").Checked,
                    Telas.Campo<TextBox>(tela, "tbDataDeEntradaInicial").Text, Telas.Campo<TextBox>(tela, "tbDataDeEntradaFinal").Text));
                Assert.False(Telas.Campo<Button>(tela, "btAplicarFiltro").Visible);
            }
        }

        [Fact]
        public void ImportaONFe400ComFornecedorNovoEUnidadeEquivalenteERecusaASegundaImportacao()
        {
            // The sample's second item in a unit the store lacks: the user adds it and the supplier's equivalence is saved.
            var xml = Path.Combine(Path.GetTempPath(), "nfe400-cx.xml");
            File.WriteAllText(xml, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dados", "nfe400.xml")).Replace("<uCom>UN</uCom>", "<uCom>CX</uCom>"));
            using (var tela = Abre())
            {
                var viewModel = Telas.Campo<NotasFiscaisDeComprasViewModel>(tela, "viewModel");
                // In the 041 editor the user gives the entry type, which the XML lacks, and saves (its own questions answered "Sim").
                var dialogos = Atende(() => viewModel.ImportaNota(xml),
                    dialogo => { if (dialogo is NotaFiscalDeCompraView) Telas.Campo<NotaFiscalDeCompraViewModel>(dialogo, "viewModel").IdTipoDeEntrada = TipoDeEntradaVO.Compra.Id; });

                // The full import path is checked in order: destination, two questions, supplier
                // registration, a message, the new unit, then the invoice editor.
                Assert.Equal(new[] { "SelecaoDeDestinatarioDeNotaFiscalView", "MessageBoxForm", "MessageBoxForm", "ClienteFornecedorView", "FMensagem", "UnidadeDeMedidaView", "NotaFiscalDeCompraView" },
                    dialogos.Select(d => d.Tipo).Take(7));
                var fornecedor = Assert.Single(Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores"), c => c.Cnpj == "11222333000181");
                var unidade = Assert.Single(Banco.Conjunto<UnidadeDeMedidaDTO>("UnidadesDeMedida"), u => u.Abreviatura == "CX");
                Assert.Single(Banco.Conjunto<EquivalenciasFornecedorDTO.Item>("EquivalenciasFornecedores"),
                    e => e.IdFornecedor == fornecedor.Id && e.Classe == "UnidadeDeMedida" && e.Valor == "CX" && e.IdEquivalente == unidade.Id);
                var nota = Assert.Single(Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra"), n => n.ChaveDeAcesso == Chave);
                // The invoice belongs to the new supplier and to the first active company.
                Assert.Equal((fornecedor.Id, Facilities.Caches.Cache.EmpresaCache.EmpresasAtivas.First().Id), (nota.IdFornecedor, nota.Empresa.Id));
                // The first item uses existing unit 2, and the second uses the unit just created.
                Assert.Equal(new int?[] { 2, unidade.Id }, nota.Itens.Select(i => i.IdUnidade));
                // The imported invoice becomes the last row before the totals.
                Assert.Equal(nota.Id, Linhas(tela)[Linhas(tela).Count - 2].Id);
                var arquivo = Assert.Single(RestClient.Get<DocumentosVinculadosDTO>("AdministracaoAPI/DocumentosVinculados", "Nota Fiscal de Fornecedor", nota.Id).Itens);
                Assert.Equal(".xml", arquivo.Extensao);
                Seleciona(tela, nota.Id);
                // Once the XML is attached, viewing the DANFE opens no dialog.
                Assert.Empty(Atende(() => Telas.Clica(tela, "mnVisualizarDanfe_Click")));

                // A second import finds the key and offers to show the stored invoice; answering
                // Sim opens its editor instead of saving a copy.
                var segunda = Atende(() => viewModel.ImportaNota(xml));
                Assert.Contains(("MessageBoxForm", "Chave de acesso já consta no sistema!\nDeseja visualizar?"), segunda);
                Assert.Equal("NotaFiscalDeCompraView", segunda.Last().Tipo);
                Assert.Single(Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra"), n => n.ChaveDeAcesso == Chave);
                // Nine rows: the eight invoices and the totals.
                Assert.Equal(9, Linhas(tela).Count);
            }
        }

        [Theory]
        [InlineData("local", "Acesso não permitido ao local de armazenagem!")]
        [InlineData("contas a pagar", "Nota já lançada em contas a pagar!")]
        [InlineData("frete", "Operação não permitida para nota contendo frete com pagamento já autorizado!")]
        public void RecusaExcluirANota(string motivo, string mensagem)
        {
            // Each case changes the seed before the screen opens: a storage location not allowed
            // to the user, an integration with payables, or a freight entry whose payment is
            // authorised.
            var nota = Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").Single(n => n.Id == 12);
            if (motivo == "local")
                nota.Itens[0].IdLocalDeArmazenagem = 6;
            else if (motivo == "contas a pagar")
                Banco.Conjunto<IntegracaoDeNotaFiscal>("IntegracoesDeNotasFiscais").Add(new IntegracaoDeNotaFiscal { Id = 99, IdNotaFiscal = 12, Data = DateTime.Today, TipoDeIntegracao = "CONTA A PAGAR", Valor = 100 });
            else
                Banco.Conjunto<ConhecimentoDeTransporteDTO>("ConhecimentosDeTransporte").Single(f => f.IdOrigem == 12 && f.Origem == "Nota Fiscal de Fornecedor").IdAutorizacaoDePagamento = 1;
            using (var tela = Abre())
            {
                Seleciona(tela, 12);
                // The refusal is the only dialog, so no confirmation is asked before these checks.
                var dialogo = Assert.Single(Atende(() => Telas.Clica(tela, "btExcluir_Click")));
                Assert.Equal(("MessageBoxForm", mensagem), dialogo);
                Assert.Contains(Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra"), n => n.Id == 12);
                Assert.Contains(Linhas(tela), l => l.Id == 12);
            }
        }

        [Fact]
        public void ExcluiANotaConfirmada()
        {
            using (var tela = Abre())
            {
                Seleciona(tela, 12);
                // Atende answers Sim to the confirmation.
                Assert.Equal(new[] { ("MessageBoxForm", "Confirma exclusão?") }, Atende(() => Telas.Clica(tela, "btExcluir_Click")));
                Assert.DoesNotContain(Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra"), n => n.Id == 12);
                var linhas = Linhas(tela);
                Assert.Equal(new int?[] { 11, 13, 16, 17, 18, 14, null }, linhas.Select(l => l.Id));
                // The totals row is recomputed over the rows that remain.
                Assert.Equal(linhas.Take(linhas.Count - 1).Sum(l => l.ValorLiquido), linhas.Last().ValorLiquido);
            }
        }

        private static NotasFiscaisDeComprasView Abre()
        {
            var tela = new NotasFiscaisDeComprasView();
            tela.Show();
            // Processing pending messages lets the form finish loading, so the grid is filled
            // before a test reads it.
            Application.DoEvents();
            return tela;
        }

        private static List<NotaVM> Linhas(Form tela)
        {
            // Each row's bound item is returned, including the totals row, whose Id is null.
            return Telas.Campo<DataGridView>(tela, "grid").Rows.Cast<DataGridViewRow>().Select(r => (NotaVM)r.DataBoundItem).ToList();
        }

        private static void Seleciona(Form tela, int id)
        {
            var grid = Telas.Campo<DataGridView>(tela, "grid");
            // Making a cell current selects that invoice as the row the handlers act on.
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => ((NotaVM)r.DataBoundItem).Id == id).Cells[0];
        }

        private static void Filtra(Form tela, bool lancadas, bool naoLancadas, string inicial, string final)
        {
            Telas.Campo<CheckBox>(tela, "cbLancadas").Checked = lancadas;
            Telas.Campo<CheckBox>(tela, "cbNaoLancadas").Checked = naoLancadas;
            Telas.Campo<TextBox>(tela, "tbDataDeEntradaInicial").Text = inicial;
            tela.ValidateChildren(); // the user leaves the field
            // This date is not validated here; the cancel test validates again before it acts.
            Telas.Campo<TextBox>(tela, "tbDataDeEntradaFinal").Text = final;
        }

        // Answers each dialog that opens while acao runs as a user who accepts: "Sim" to the questions, elsewhere what preenche
        // fills in and then the accept button (or closing, when it is hidden). Clicks run after the timer's tick, so the
        // questions an accepted dialog asks are answered too.
        private static List<(string Tipo, string Texto)> Atende(Action acao, Action<Form> preenche = null)
        {
            var dialogos = new List<(string, string)>();
            // Forms already open are left out, so only dialogs raised while acao runs are
            // recorded.
            var abertos = Application.OpenForms.Cast<Form>().ToList();
            // A WinForms timer ticks on the UI thread inside a modal dialog's message loop, which
            // lets it act while acao is blocked in ShowDialog.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var dialogo in Application.OpenForms.Cast<Form>().Except(abertos).Where(f => f.Modal).ToList())
                    {
                        abertos.Add(dialogo);
                        // The dialog's message is its first non-empty private string field that
                        // differs from its caption; the caption is used when there is none.
                        var texto = dialogo.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(c => c.FieldType == typeof(string))
                            .Select(c => (string)c.GetValue(dialogo)).FirstOrDefault(t => !string.IsNullOrEmpty(t) && t != dialogo.Text);
                        dialogos.Add((dialogo.GetType().Name, texto ?? dialogo.Text));
                        // Setting DialogResult on a modal form closes it with that result.
                        if (dialogo.GetType().Name == "MessageBoxForm")
                            dialogo.DialogResult = DialogResult.Yes;
                        else
                            dialogo.BeginInvoke((Action)(() =>
                            {
                                preenche?.Invoke(dialogo);
                                // A hidden accept button would not respond to PerformClick, so the
                                // dialog is closed instead.
                                if (dialogo.AcceptButton is Button aceitar && aceitar.Visible) aceitar.PerformClick(); else dialogo.Close();
                            }));
                    }
                };
                timer.Start();
                // acao runs inside the using block, so the timer keeps answering until it returns
                // and is only then disposed.
                acao();
            }
            return dialogos;
        }
    }
}
