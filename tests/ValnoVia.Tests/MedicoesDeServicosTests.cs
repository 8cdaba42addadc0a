/*
 * Drives the service-measurement dialog of order 4 through its grid and private handlers, and also
 * tests the requisition and order-balance writers. The seed is restored before every test. Abre
 * fetches order 4 from the store, shows the dialog and pumps pending messages so the grid is bound
 * before it is read. Seleciona marks grid rows by measurement id, Medicoes re-reads the order's
 * measurements from the store, and Texto turns a PDF into searchable content text. Each grid row
 * is bound to a MedicaoVM; the last row has no id and is the summary.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DataTransfer.DTO;
using iTextSharp.text.pdf;
using NPOI.XSSF.UserModel;
using Servidor;
using ValnoVia.ViewModels;
using ValnoVia.Views;
using ValnoVia.Writers;
using WebserviceClients.Rest;
using Xunit;

namespace ValnoVia.Tests
{
    // The parts other modules call: the measurements dialog of a service order and the requisition and order-balance writers.
    public class MedicoesDeServicosTests
    {
        public MedicoesDeServicosTests()
        {
            Banco.Reinicia();
            Telas.AbreSessao();
        }

        // Seed: order 4 has measurements 1, 2 (approved), 3 (rejected), 4 (cancelled), 5 and 6 (pending), all in TON.
        [Fact]
        public void ListaAsMedicoesDaOrdemComOSumarioNoFim()
        {
            using (var tela = Abre())
            {
                var linhas = Telas.Campo<DataGridView>(tela, "gridMedicoes").Rows.Cast<DataGridViewRow>().Select(r => (MedicoesDeServicosViewModel.MedicaoVM)r.DataBoundItem).ToList();
                // The six measurements appear in id order, followed by the summary row with a null
                // id.
                Assert.Equal(new int?[] { 1, 2, 3, 4, 5, 6, null }, linhas.Select(m => m.Id));
                Assert.Equal(new[] { "Aprovada", "Aprovada", "Indeferida", "Cancelada", "Pendente", "Pendente" }, linhas.Take(6).Select(m => m.SituacaoDaAprovacao));
                Assert.Equal(new[] { 5, 6 }, linhas.Where(m => m.IsPendente).Select(m => m.Id.Value));
                Assert.Equal((3, 4), (linhas.Single(m => m.IsIndeferida).Id.Value, linhas.Single(m => m.IsCancelada).Id.Value));
                Assert.Equal(8400.00m, linhas[0].ValorTotal);
                // The summary counts the pending and approved ones: 200 + 150 + 180 + 120 TON.
                var sumario = linhas.Last();
                // The four counted measurements total 650 TON and 20955.00.
                Assert.Equal((650m, "TON", 20955.00m), (sumario.QuantidadeMedida.Value, sumario.AbreviaturaDaUnidadeDeMedida, sumario.ValorTotal.Value));
                // The seeded user holds the delete permission, so the delete button starts
                // enabled.
                Assert.True(Telas.Campo<ToolStripButton>(tela, "btExcluir").Enabled);
            }
        }

        // Without the permission the button is off and the Delete key is refused; with it, a confirmed delete removes
        // the row from the store and the list, and the summary no longer counts it.
        [Fact]
        public void ExclusaoPedePermissaoEConfirmacao()
        {
            // Removes the delete permission from the first stored user before the dialog opens, so
            // the view is built without it.
            Banco.Conjunto<Usuario>("Usuarios").First().Permissoes.Remove(MedicoesDeServicosViewModel.PermissaoDeExclusaoDeMedicoes);
            using (var tela = Abre())
            {
                Assert.False(Telas.Campo<ToolStripButton>(tela, "btExcluir").Enabled);
                Seleciona(tela, 4);
                // Calls the private key handler directly with Delete. A confirmation would be
                // answered Yes, yet the only dialog shown is the refusal.
                var dialogos = Telas.Responde(() => Telas.Chama(tela, "view_KeyDown", null, new KeyEventArgs(Keys.Delete)), DialogResult.Yes);
                Assert.Equal(new[] { "Você não tem permissão para excluir medições!" }, dialogos.Select(d => d.Texto));
                Assert.Equal(6, Medicoes().Count);
            }

            // Resetting the seed restores the permission before the second part.
            Banco.Reinicia();
            using (var tela = Abre())
            {
                // Selects cancelled measurement 4 and pending measurement 6.
                Seleciona(tela, 4, 6);
                // Answering No to the single confirmation deletes nothing.
                Assert.Single(Telas.Responde(() => Telas.Clica(tela, "btExcluir_Click"), DialogResult.No));
                Assert.Equal(6, Medicoes().Count);
                Assert.Single(Telas.Responde(() => Telas.Clica(tela, "btExcluir_Click"), DialogResult.Yes));
                // Both selected measurements are gone from the store.
                Assert.Equal(new[] { 1, 2, 3, 5 }, Medicoes().Select(m => m.Id));
                var viewModel = Telas.Campo<MedicoesDeServicosViewModel>(tela, "viewModel");
                Assert.Equal(new int?[] { 1, 2, 3, 5, null }, viewModel.Medicoes.Select(m => m.Id));
                // Of the two deleted rows, only pending measurement 6 was counted in the summary,
                // so its 2220.00 leaves the total: 20955.00 − 2220.00 = 18735.00.
                Assert.Equal(20955.00m - 2220.00m, viewModel.Medicoes.Last().ValorTotal);
            }
        }

        [Fact]
        public void RequisicaoEmPlanilhaEPdfTrazNumeroEItens()
        {
            // The requisition is built in memory; nothing in this test reads it from the store.
            var requisicao = new RequisicaoDeCompraDTO
            {
                Id = 57, NumeroDaVersao = 2, IdEmpresa = 1, NomeDaEmpresa = "Vale do Cerrado - Matriz", Data = new System.DateTime(2026, 12, 1),
                NomeDoSolicitante = "Carlos Mendes", Titulo = "Peças para a plantadeira", SituacaoDaRequisicao = "Aguardando aprovação",
                CentroDeCusto = new CentroDeCustoDTO { Id = 3, Nome = "Oficina e manutenção de máquinas" },
                Itens = new List<RequisicaoDeCompraDTO.Item>
                {
                    new RequisicaoDeCompraDTO.Item { IdItemDeEstoque = 9, NomeDoItem = "Filtro de óleo do motor", AbreviaturaDaUnidade = "UN", Quantidade = 4, Prioridade = "Alta", Referencia = "PEC001" }
                }
            };

            var textos = new List<string>();
            // The second argument, 3, appears as the total after the version number, as in "Versão
            // 2/3".
            using (var entrada = File.OpenRead(new RequisicaoDeCompraExcelWriter().Write(requisicao, 3)))
                foreach (var row in new XSSFWorkbook(entrada).GetSheetAt(0))
                    textos.AddRange(((NPOI.SS.UserModel.IRow)row).Cells.Select(c => c.ToString()));
            Assert.Contains("Requisição de Compra 57 - Versão 2/3", textos);
            // Items are written as the stock id, a dash and the item name.
            Assert.Contains("9 - Filtro de óleo do motor", textos);

            var conteudo = Texto(RequisicaoDeCompraPdfWriter.Write(requisicao, 3));
            Assert.Contains("(Requisição de compra 57 - Versão 2/3)", conteudo);
            Assert.Contains("(9 - Filtro de óleo do motor)", conteudo);
        }

        // Order 1: item 1 has 12 000 of 20 000 KG received.
        [Fact]
        public void SaldoDaOrdemTrazNumeroEItens()
        {
            var ordem = RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", 1);
            // The title is passed in by the caller and drawn as given.
            var conteudo = Texto(SaldoDeOrdemDeCompraPdfWriter.Write(ordem, "Saldo da ordem de compra 1"));
            Assert.Contains("(Saldo da ordem de compra 1)", conteudo);
            Assert.Contains("(Fertilizante NPK 04-14-08)", conteudo);
            // The balance is 20 000 − 12 000 = 8 000, written with a dot as the thousands
            // separator.
            Assert.Contains("(8.000)", conteudo);
        }

        private static MedicoesDeServicosView Abre()
        {
            var tela = new MedicoesDeServicosView(RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", 4));
            tela.Show();
            // Processes pending messages so the shown form finishes loading and binding its grid
            // before the caller reads it.
            Application.DoEvents();
            return tela;
        }

        private static void Seleciona(Form tela, params int[] ids)
        {
            var grid = Telas.Campo<DataGridView>(tela, "gridMedicoes");
            grid.ClearSelection();
            foreach (DataGridViewRow linha in grid.Rows)
                linha.Selected = ids.Contains(((MedicoesDeServicosViewModel.MedicaoVM)linha.DataBoundItem).Id ?? 0);
        }

        private static List<MedicaoDeServicoDTO> Medicoes()
        {
            return RestClient.Get<List<MedicaoDeServicoDTO>>("ComprasAPI/MedicoesDeServicos/ListaMedicoesDaOrdem", 4);
        }

        private static string Texto(MemoryStream pdf)
        {
            var leitor = new PdfReader(pdf.ToArray());
            // Decodes each page's content stream with code page 28591 and joins the pages, so
            // literal strings in parentheses can be searched across the whole document.
            return string.Concat(Enumerable.Range(1, leitor.NumberOfPages).Select(p => Encoding.GetEncoding(28591).GetString(leitor.GetPageContent(p))));
        }
    }
}
