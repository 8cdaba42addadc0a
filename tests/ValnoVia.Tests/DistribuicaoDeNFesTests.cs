/*
 * Drives the NF-e distribution screens and the scheduled download against the replacement SEFAZ
 * and the test server. It checks the summaries, the manifestations, the recovery of missing NSUs
 * and the last NSU kept for each company. Most tests open the screen for company 1 and download
 * first, because every later step reads the summaries that download saved. The screens are driven
 * by calling their private handlers through Telas, and atende answers modal dialogs by polling on
 * a Windows Forms timer while the handler's own modal loop runs. executaTick runs the scheduled
 * service one tick at a time and otherwise keeps its timer stopped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Constants.VO;
using DataTransfer.DTO;
using Facilities.classes;
using GRNFe.Conector;
using Servidor;
using ValnoVia.Scheduled;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using WebserviceClients.Rest;
using Xunit;

namespace ValnoVia.Tests
{
    // NF-e distribution over the SEFAZ replacement, which serves the sample files of dfes/ (company 1 receives
    // NSUs 1-4: three NF-es and the cancellation of the third).
    public class DistribuicaoDeNFesTests
    {
        private const string CnpjDaEmpresa1 = "24318675000141";

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own session and a
        /// database reset to the seeded distribution state.
        /// </summary>
        public DistribuicaoDeNFesTests()
        {
            Telas.AbreSessao();
            Banco.Reinicia();
        }

        [Fact]
        public void BaixaADistribuicaoDaEmpresaERetomaDoUltimoNsu()
        {
            using (var tela = abreDistribuicao(1))
            {
                // Empty means the first download raises no dialog at all.
                Assert.Empty(Telas.Responde(() => Telas.Clica(tela, "btBaixarDistribuicao_Click")));

                // Four NSUs give three summaries: the cancellation in NSU 4 shows on the third
                // NF-e, which turns Silver and reads "Cancelada".
                var resumos = Telas.Campo<DistribuicaoDeNFesViewModel>(tela, "viewModel").Resumos;
                Assert.Equal(3, resumos.Count);
                Assert.Equal(new[] { Color.Firebrick, Color.Firebrick, Color.Silver }, resumos.Select(r => r.Cor));
                Assert.Equal("Cancelada", resumos[2].SituacaoNFe);
                Assert.Equal("TRATORPECAS MAQUINAS AGRICOLAS LTDA", resumos[2].RazaoSocial);
                // The last NSU is kept as a 15-digit, zero-padded string.
                Assert.Equal("000000000000004", RestClient.Get<string>("ComprasAPI/DFes/ConsultaUltimoNsu", CnpjDaEmpresa1));

                // Nothing new; a query within the hour after that is refused, and the last NSU is kept.
                Assert.Equal(new[] { "Nenhuma NFe encontrada!" }, Telas.Responde(() => Telas.Clica(tela, "btBaixarDistribuicao_Click")).Select(m => m.Texto));
                // The third click falls within the hour of the second, so the service answers 656,
                // and the message still carries the last NSU.
                Assert.Contains("656 - Rejeição: Consumo Indevido. Último NSU: 000000000000004", Telas.Responde(() => Telas.Clica(tela, "btBaixarDistribuicao_Click")).Single().Texto);
                // Neither refusal moves the last NSU or adds summaries.
                Assert.Equal("000000000000004", RestClient.Get<string>("ComprasAPI/DFes/ConsultaUltimoNsu", CnpjDaEmpresa1));
                Assert.Equal(3, resumos.Count);
                // With every NSU from 1 to 4 present, recovery has nothing to fetch.
                Assert.Equal(new[] { "Não há documentos a recuperar!" }, Telas.Responde(() => Telas.Clica(tela, "btRecuperarDocumentos_Click")).Select(m => m.Texto));
            }
        }

        // The column filter keeps only the rows whose value is chosen: the cancelled NF-e (the last row) left out.
        // A row's text takes its status colour; selected, it keeps the grid's own selection colour, readable on the selection blue.
        [Fact]
        public void LinhaSelecionadaUsaACorDeSelecaoDaGrade()
        {
            using (var tela = abreDistribuicao(1))
            {
                Telas.Responde(() => Telas.Clica(tela, "btBaixarDistribuicao_Click"));
                // A copy of the cell's inherited style is passed as the formatting style, so the
                // handler writes its colours into an object the test can read afterwards.
                var estilo = new DataGridViewCellStyle(Telas.Campo<DataGridView>(tela, "grid").Rows[0].Cells[0].InheritedStyle);
                // Read before formatting; the assertion requires it to be unchanged afterwards.
                var corDeSelecao = estilo.SelectionForeColor;
                Telas.Chama(tela, "grid_CellFormatting", null, new DataGridViewCellFormattingEventArgs(0, 0, null, typeof(string), estilo));
                Assert.Equal((Color.Firebrick, corDeSelecao), (estilo.ForeColor, estilo.SelectionForeColor));
            }
        }

        [Fact]
        public void FiltroDaColunaDeixaForaANotaCancelada()
        {
            using (var tela = abreDistribuicao(1))
            {
                Telas.Responde(() => Telas.Clica(tela, "btBaixarDistribuicao_Click"));
                // The filter items are told apart by Tag, which holds the column's property name;
                // Single fails unless exactly one item is for SituacaoNFe.
                var filtro = Telas.Campo<ToolStripDropDownButton>(tela, "btFiltrar").DropDownItems.Cast<ToolStripItem>().Single(i => (string)i.Tag == "SituacaoNFe");

                // preenche runs on the filter's dialog before it is accepted and unchecks only the
                // cancelled status.
                Telas.Responde(() => Telas.Chama(tela, "btFiltrar_DropDownItemClicked", null, new ToolStripItemClickedEventArgs(filtro)), preenche: dialogo =>
                {
                    var lista = dialogo.Controls.OfType<CheckedListBox>().Single();
                    lista.SetItemChecked(lista.Items.IndexOf("Cancelada"), false);
                });

                var resumos = Telas.Campo<DistribuicaoDeNFesViewModel>(tela, "viewModel").Resumos;
                Assert.Equal(2, resumos.Count);
                Assert.DoesNotContain(resumos, r => r.SituacaoNFe == "Cancelada");
            }
        }

        [Fact]
        public void ImportaOXmlDoResumoNumaNotaDeCompraPelaListaDeNotas()
        {
            using (var lista = new NotasFiscaisDeComprasView())
            {
                lista.Show();
                Application.DoEvents();
                // Single requires exactly one distribution screen to be open after the list screen
                // opens it.
                Telas.Clica(lista, "AbreDistribuicaoDeNFes");
                using (var tela = Application.OpenForms.OfType<DistribuicaoDeNFesView>().Single())
                {
                    seleciona(tela, 1);
                    Telas.Responde(() => Telas.Clica(tela, "btBaixarDistribuicao_Click"));
                    var resumos = Telas.Campo<DistribuicaoDeNFesViewModel>(tela, "viewModel").Resumos;
                    // Row 0 is the first NF-e, which is only a summary until the import.
                    DataGridFacilities.SelectRows(Telas.Campo<DataGridView>(tela, "grid"), new[] { 0 });

                    // Only the summary is known: the ciência is sent and the full XML fetched by its key, then imported
                    // through the list's 041 editor, where the user gives the entry type and saves.
                    var dialogos = atende(() => Telas.Clica(tela, "btImportarXml_Click"), dialogo =>
                    {
                        // Only the purchase-invoice editor gets a field filled; every other modal
                        // dialog is just accepted or answered Yes.
                        if (dialogo is NotaFiscalDeCompraView) Telas.Campo<NotaFiscalDeCompraViewModel>(dialogo, "viewModel").IdTipoDeEntrada = TipoDeEntradaVO.Compra.Id;
                    });

                    // The order shows the editor opening first and the missing-purchase-order
                    // question on saving it, which atende answers Yes.
                    Assert.Equal(new[] { ("NotaFiscalDeCompraView", "041 - Lançamento de nota fiscal de entrada"), ("MessageBoxForm", "Ordem de compra não informada. Continuar assim mesmo?") }, dialogos);
                    var nota = Assert.Single(Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra"), n => n.ChaveDeAcesso == resumos[0].ChaveDeAcesso);
                    // Company 1, supplier 1 and invoice number 4521 come from the full XML fetched
                    // by the access key.
                    Assert.Equal((1, 1, 4521), (nota.Empresa.Id, nota.IdFornecedor, nota.NumeroNotaFiscal));
                    // Refreshing rereads the summaries, so row 0 now shows the saved invoice's
                    // entry date, Black, and the ciência sent during the import.
                    Telas.Clica(tela, "btAtualizar_Click");
                    Assert.Equal(nota.DataDeEntrada, resumos[0].DataDeEntrada);
                    Assert.Equal(Color.Black, resumos[0].Cor);
                    Assert.Equal("Ciência da operação", resumos[0].Manifestacao);
                }
            }
        }

        [Fact]
        public void ManifestaConfirmacaoEOperacaoNaoRealizadaERecusaANotaCancelada()
        {
            using (var tela = abreDistribuicao(1))
            {
                Telas.Responde(() => Telas.Clica(tela, "btBaixarDistribuicao_Click"));
                var resumos = Telas.Campo<DistribuicaoDeNFesViewModel>(tela, "viewModel").Resumos;

                Assert.Equal(new[] { "Nota fiscal cancelada!" }, manifesta(tela, 2, TipoDeManifestacaoDoDestinatarioVO.Confirmacao));
                // 210200 is the code the listing later reports for a confirmation; sent straight
                // to the service for the cancelled note, it is rejected with status 650.
                var recusa = new NFeConector().TransmiteManifestacaoDoDestinatario(210200, CnpjDaEmpresa1, null, resumos[2].ChaveDeAcesso).Evento.InfEvento;
                Assert.True(recusa.IsRejeicao);
                Assert.Equal(650, recusa.CStat);

                // A repeated manifestation is refused by the service for duplicity, and still recorded.
                Assert.Empty(manifesta(tela, 0, TipoDeManifestacaoDoDestinatarioVO.Confirmacao));
                // The repeated confirmation also shows no message, so the duplicity refusal is not
                // surfaced to the user.
                Assert.Empty(manifesta(tela, 0, TipoDeManifestacaoDoDestinatarioVO.Confirmacao));
                // A 10-character justification is refused before the one sent.
                var mensagens = manifesta(tela, 1, TipoDeManifestacaoDoDestinatarioVO.OperacaoNaoRealizada, dialogo =>
                {
                    if (!(dialogo is JustificativaDeOperacaoNFeNaoRealizadaView)) return;
                    // "Sem pedido" has 10 characters, so accepting with it raises the length
                    // message, which atende's timer answers; the valid text set afterwards is the
                    // one atende accepts.
                    Telas.Campo<TextBox>(dialogo, "txJustificativa").Text = "Sem pedido";
                    dialogo.AcceptButton.PerformClick();
                    Telas.Campo<TextBox>(dialogo, "txJustificativa").Text = "Mercadoria não recebida";
                });
                // Single shows that the short text was the only refusal and that the accepted
                // justification raised no other message.
                Assert.Contains("pelo menos 15 caracteres", mensagens.Single());

                Assert.Equal(new[] { "Confirmação da operação", "Operação não realizada", "Sem manifestação" }, resumos.Select(r => r.Manifestacao));
                // The saved summaries carry numeric codes: 210200 for confirmation, 210240 for
                // operation not performed and 0 where nothing was sent.
                Assert.Equal(new[] { 210200, 210240, 0 }, listaResumos(1).Select(r => r.CodigoManifestacao));
            }
        }

        [Fact]
        public void RecuperaOsNsusAusentesPelaRecuperacaoDeDocumentos()
        {
            // A download whose second document was lost leaves NSU 2 missing.
            var resumos = new NFeConector().ConsultaDistribuicaoDFes(CnpjDaEmpresa1, 52, 0);
            Assert.Equal(new[] { "000000000000001", "000000000000002", "000000000000003", "000000000000004" }, resumos.Resumos.Select(r => r.Nsu));
            // Dropping index 1 removes NSU 2 before saving, which leaves a gap between NSU 1 and
            // NSU 3.
            resumos.Resumos.RemoveAt(1);
            RestClient.Post("ComprasAPI/DFes/SalvaResumos", resumos);
            var ausentes = RestClient.Get<List<string>>("ComprasAPI/DFes/NsusAusentes", 1);
            Assert.Equal(new[] { "000000000000002" }, ausentes);

            var recuperacao = new RecuperacaoDeDocumentosViewModel(1, ausentes);
            recuperacao.Recupera();

            Assert.Equal("Concluído", recuperacao.Mensagem);
            // NSU 2 is an NF-e, so one document is processed, no event is recovered and one NF-e
            // is recovered.
            Assert.Equal(1, recuperacao.ContagemDeEventosProcessados);
            Assert.Equal(0, recuperacao.ContagemDeEventosRecuperados);
            Assert.Equal(1, recuperacao.ContagemDeNFesRecuperadas);
            Assert.Empty(RestClient.Get<List<string>>("ComprasAPI/DFes/NsusAusentes", 1));
            // Three summaries again, as after a full download.
            Assert.Equal(3, listaResumos(1).Count);

            // An NSU the service does not have recovers nothing.
            var semDocumento = new RecuperacaoDeDocumentosViewModel(1, new List<string> { "000000000000099" });
            semDocumento.Recupera();
            Assert.Equal("Nenhum documento foi recuperado!", semDocumento.Mensagem);
        }

        [Fact]
        public void DownloadAgendadoBaixaManifestaCienciaERetomaDoUltimoNsu()
        {
            // A unique temp folder keeps this test's files apart from the dfes/ samples served to
            // the other tests.
            var pasta = Path.Combine(Path.GetTempPath(), "dfes-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            // Pointing the replacement at this folder makes it serve the files copied into it;
            // finally sets it back to null.
            Sefaz.PastaDeDFes = pasta;
            try
            {
                copiaRecebidaHoje("01-nfe-fertilizantes-planalto.xml", pasta);
                // The tick counts as done once the first summary carries the ciência code, which
                // the service sends without any user action.
                var tick = executaTick(() => listaResumos(1).Any(r => r.CodigoManifestacao == TipoDeManifestacaoDoDestinatarioVO.Ciencia.Codigo));
                Assert.True(tick, "o download agendado não manifestou a ciência");
                Assert.Equal("000000000000001", RestClient.Get<string>("ComprasAPI/DFes/ConsultaUltimoNsu", CnpjDaEmpresa1));
                // After the first tick only the summary is known, so there is no invoice number
                // yet.
                Assert.Null(listaResumos(1).Single().NumeroNotaFiscal);

                // An hour later, the next tick brings the full NF-e released by the ciência and the file added meanwhile.
                copiaRecebidaHoje("02-nfe-cerrado-defensivos.xml", pasta);
                // Another download within the hour is not yet authorized.
                Assert.False(RestClient.Get<bool>("ComprasAPI/DFes/AutorizaDownload"));
                // Moving every recorded authorization an hour back lets the next tick download at
                // once.
                Banco.Conjunto<ComprasAPI.AutorizacaoDeDownloadDeDFes>("AutorizacoesDeDownloadDeDFes").ForEach(a => a.Data = a.Data.AddHours(-1));
                tick = executaTick(() => listaResumos(1).Count(r => r.CodigoManifestacao != 0) == 2);
                Assert.True(tick, "o segundo download agendado não trouxe o arquivo novo");
                // Two new NSUs, the full NF-e and the new file, move the last NSU from 1 to 3.
                Assert.Equal("000000000000003", RestClient.Get<string>("ComprasAPI/DFes/ConsultaUltimoNsu", CnpjDaEmpresa1));
                // The first file now has its invoice number from the full XML; the second is still
                // only a summary.
                Assert.Equal(new int?[] { 4521, null }, listaResumos(1).Select(r => r.NumeroNotaFiscal));
            }
            finally
            {
                Sefaz.PastaDeDFes = null;
                // The recursive delete also removes the copied files.
                Directory.Delete(pasta, true);
            }
        }

        // A tick that outlasts the period: while the first one waits on the server, the timer's next tick runs nothing.
        [Fact]
        public void TickDuranteOTickAnteriorNaoRodaDeNovo()
        {
            // execute is the private static method the service runs on each tick; here it is
            // invoked with a null argument on two threads.
            var execute = typeof(DownloadDfesScheduledService).GetMethod("execute", BindingFlags.Static | BindingFlags.NonPublic);
            var primeiro = new Thread(() => execute.Invoke(null, new object[] { null }));
            var segundo = new Thread(() => execute.Invoke(null, new object[] { null }));
            // Holding the server's own lock makes every server call of the first tick block, so it
            // is still running when the second tick starts.
            var servidor = typeof(Banco).GetField("trava", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Monitor.Enter(servidor);
            try
            {
                primeiro.Start();
                // WaitSleepJoin shows the first thread blocked on that lock; the wait gives up
                // after 10 seconds.
                Assert.True(SpinWait.SpinUntil(() => primeiro.ThreadState == System.Threading.ThreadState.WaitSleepJoin, 10000));
                segundo.Start();
                // The second tick must return within 5 seconds while the lock is still held, so it
                // finishes without reaching the server.
                Assert.True(segundo.Join(TimeSpan.FromSeconds(5)), "o segundo tick esperou pelo primeiro");
            }
            finally
            {
                // Releasing the lock lets the first tick finish; both joins keep the threads from
                // outliving the test.
                Monitor.Exit(servidor);
                primeiro.Join();
                segundo.Join();
            }
        }

        [Fact]
        public void JustificativaDeOperacaoNaoRealizadaTemDe15A255Caracteres()
        {
            using (var dialogo = new JustificativaDeOperacaoNFeNaoRealizadaView())
            {
                dialogo.Show();
                var caixa = Telas.Campo<TextBox>(dialogo, "txJustificativa");
                // Sets the text and clicks OK, then returns the one message shown, or null when
                // the dialog accepted without any.
                string confirma(string texto)
                {
                    caixa.Text = texto;
                    return Telas.Responde(() => Telas.Clica(dialogo, "btOk_Click")).Select(m => m.Texto).SingleOrDefault();
                }

                // The text has 19 characters as typed but 10 after trimming, so the minimum is
                // checked on the trimmed text.
                Assert.Contains("pelo menos 15 caracteres", confirma("   Sem pedido      "));
                Assert.Contains("no máximo 255 caracteres", confirma(new string('x', 256)));
                // Neither refusal set a result, so the dialog stays open.
                Assert.Equal(DialogResult.None, dialogo.DialogResult);
                Assert.Null(confirma("  Mercadoria não recebida  "));
                Assert.Equal(DialogResult.OK, dialogo.DialogResult);
                // The justification is returned untrimmed, spaces included.
                Assert.Equal("  Mercadoria não recebida  ", dialogo.Justificativa);
                // The counter shows 23, the trimmed length; the text as typed has 27 characters.
                Assert.Equal("23", Telas.Campo<Label>(dialogo, "lbNumeroDeCaracteres").Text);
            }
        }

        private static DistribuicaoDeNFesView abreDistribuicao(int idEmpresa)
        {
            var tela = new DistribuicaoDeNFesView(null);
            tela.Show();
            seleciona(tela, idEmpresa);
            return tela;
        }

        private static void seleciona(DistribuicaoDeNFesView tela, int idEmpresa)
        {
            // The company is chosen by its id through SelectedValue; applying it must raise no
            // dialog.
            Telas.Campo<ComboBox>(tela, "cbEmpresa").SelectedValue = idEmpresa;
            Assert.Empty(Telas.Responde(() => Telas.Clica(tela, "btAplicar_Click")));
        }

        // Answers the dialogs as a user who accepts: "Sim" to the questions; elsewhere what preenche fills in, then the accept
        // button (or closing), clicked after the timer's tick so that the questions it asks are answered too.
        private static List<(string Tipo, string Texto)> atende(Action acao, Action<Form> preenche)
        {
            var dialogos = new List<(string, string)>();
            // Forms already open before the action are never answered, only modal forms that
            // appear during it.
            var abertos = Application.OpenForms.Cast<Form>().ToList();
            // A Windows Forms timer ticks on the UI thread only while a message loop runs, here
            // the loop of each modal dialog the action opens.
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var dialogo in Application.OpenForms.Cast<Form>().Except(abertos).Where(f => f.Modal).ToList())
                    {
                        abertos.Add(dialogo);
                        // The recorded text is the dialog's first non-empty private string field
                        // that differs from its caption, so a message box reports its message; a
                        // form without such a field reports its caption.
                        var texto = dialogo.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(c => c.FieldType == typeof(string))
                            .Select(c => (string)c.GetValue(dialogo)).FirstOrDefault(t => !string.IsNullOrEmpty(t) && t != dialogo.Text);
                        dialogos.Add((dialogo.GetType().Name, texto ?? dialogo.Text));
                        // Setting DialogResult on a modal form closes it with that result, here
                        // Yes.
                        if (dialogo.GetType().Name == "MessageBoxForm")
                            dialogo.DialogResult = DialogResult.Yes;
                        else
                            dialogo.BeginInvoke((Action)(() =>
                            {
                                preenche(dialogo);
                                // A dialog without a visible accept button is just closed.
                                if (dialogo.AcceptButton is Button aceitar && aceitar.Visible) aceitar.PerformClick(); else dialogo.Close();
                            }));
                    }
                };
                timer.Start();
                acao();
            }
            // Dialogs are listed once each, in the order they appeared.
            return dialogos;
        }

        // The manifestation's messages (the justification dialog left out).
        private static List<string> manifesta(DistribuicaoDeNFesView tela, int linha, TipoDeManifestacaoDoDestinatarioVO tipo, Action<Form> preenche = null)
        {
            DataGridFacilities.SelectRows(Telas.Campo<DataGridView>(tela, "grid"), new[] { linha });
            // The manifestation items are told apart by Tag, which holds the manifestation code.
            var item = Telas.Campo<ToolStripDropDownButton>(tela, "btManifestar").DropDownItems.Cast<ToolStripItem>().Single(i => (int)i.Tag == tipo.Codigo);
            // An empty preenche is used when none is given, and the justification dialog's entry
            // is dropped from the result.
            return atende(() => Telas.Chama(tela, "btManifestar_DropDownItemClicked", null, new ToolStripItemClickedEventArgs(item)), preenche ?? (dialogo => { }))
                .Where(m => m.Tipo != nameof(JustificativaDeOperacaoNFeNaoRealizadaView)).Select(m => m.Texto).ToList();
        }

        private static List<ResumoNFeDTO> listaResumos(int idEmpresa)
        {
            // Lists the company's saved summaries through the API, with a default receiving
            // period.
            return RestClient.Post<List<ResumoNFeDTO>>("ComprasAPI/DFes/ListaResumos", new FiltroResumosNFesDTO { IdEmpresa = idEmpresa, PeriodoDeRecebimento = new BasicPeriodoDTO() });
        }

        private static void copiaRecebidaHoje(string arquivo, string pasta)
        {
            var xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dfes", arquivo));
            // Every dhRecbto is set to today at 08:00, UTC−3, so the copied files count as
            // received today.
            xml = Regex.Replace(xml, "<dhRecbto>[^<]*</dhRecbto>", "<dhRecbto>" + DateTime.Today.ToString("yyyy-MM-dd") + "T08:00:00-03:00</dhRecbto>");
            File.WriteAllText(Path.Combine(pasta, arquivo), xml);
        }

        // One tick of the program's scheduled service, on its timer thread; true once concluido holds.
        private static bool executaTick(Func<bool> concluido)
        {
            // An infinite due time and period keep the timer from ticking on its own.
            DownloadDfesScheduledService.Inicializa(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            // Fires exactly one tick now, on the timer's thread.
            DownloadDfesScheduledService.Timer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
            var relogio = Stopwatch.StartNew();
            while (!concluido())
            {
                // Gives up after 20 seconds, checking the condition every 100 ms.
                if (relogio.Elapsed > TimeSpan.FromSeconds(20)) return false;
                Thread.Sleep(100);
            }
            // The extra 300 ms lets the tick finish the steps that follow the condition before the
            // test moves on.
            Thread.Sleep(300);
            return true;
        }
    }
}
