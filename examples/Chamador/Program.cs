// Example: the caller's part for what this module offers other modules. Signed in, it opens the measurements of the
// seeded service order 4, writes a requisition it fills itself (spreadsheet and PDF) and the balance PDF of order 1,
// and prints the three files' paths. With --fechar the dialog closes itself once loaded (a run without a user).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.classes;
using ValnoVia.Views;
using ValnoVia.Writers;
using WebserviceClients.Rest;

namespace Chamador
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo("pt-BR");
            Application.EnableVisualStyles();
            // As the host program does: an error no screen catches is shown, and the dialog stays open.
            Application.ThreadException += (s, e) => MessageBox.Show(Form.ActiveForm, e.Exception.Message, Form.ActiveForm?.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            Login.Entra();

            var ordemDeServico = RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", 4);
            using (var medicoes = new MedicoesDeServicosView(ordemDeServico))
            {
                if (args.Contains("--fechar"))
                    medicoes.Shown += (s, e) => medicoes.BeginInvoke(new Action(medicoes.Close));
                medicoes.ShowDialog();
            }

            var requisicao = new RequisicaoDeCompraDTO
            {
                Id = 58, NumeroDaVersao = 1, IdEmpresa = 1, NomeDaEmpresa = "Vale do Cerrado - Matriz", Data = DateTime.Today,
                NomeDoSolicitante = "Carlos Mendes", Titulo = "Revisão da plantadeira", SituacaoDaRequisicao = "Aguardando aprovação",
                CentroDeCusto = new CentroDeCustoDTO { Id = 3, Nome = "Oficina e manutenção de máquinas" },
                Itens = new List<RequisicaoDeCompraDTO.Item>
                {
                    new RequisicaoDeCompraDTO.Item { IdItemDeEstoque = 9, NomeDoItem = "Filtro de óleo do motor", AbreviaturaDaUnidade = "UN", Quantidade = 4, Prioridade = "Alta", Referencia = "PEC001" },
                    new RequisicaoDeCompraDTO.Item { IdItemDeEstoque = 8, NomeDoItem = "Óleo lubrificante 15W40", AbreviaturaDaUnidade = "L", Quantidade = 40, Prioridade = "Normal" }
                }
            };
            Console.WriteLine(new RequisicaoDeCompraExcelWriter().Write(requisicao, 1));
            Console.WriteLine(grava(RequisicaoDeCompraPdfWriter.Write(requisicao, 1), $"Requisicao-{requisicao.Id}.pdf"));

            var ordem = RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", 1);
            Console.WriteLine(grava(SaldoDeOrdemDeCompraPdfWriter.Write(ordem, $"Saldo da ordem de compra {ordem.IdOrdem}"), $"Saldo-da-ordem-{ordem.IdOrdem}.pdf"));
        }

        private static string grava(MemoryStream pdf, string nome)
        {
            var arquivo = Path.Combine(Path.GetTempPath(), nome);
            File.WriteAllBytes(arquivo, pdf.ToArray());
            return arquivo;
        }
    }
}
