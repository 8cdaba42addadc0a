using System.Linq;
using System.Windows.Forms;
using Servidor;
using ValnoVia.Views;
using WebserviceClients.Services;
using Xunit;

namespace ValnoVia.Tests
{
    // What the user sees in the linked-payables dialog and the items list (QA of issues 10 and 12).
    public class ContasAPagarNaTelaTests
    {
        public ContasAPagarNaTelaTests()
        {
            Telas.AbreSessao();
            Banco.Reinicia();
        }

        // Invoice 15 is linked to payable 2 (5.680,00, nothing paid): the TOTAL row shows what is left to pay.
        [Fact]
        public void TotalDasContasVinculadasMostraOSaldoAPagar()
        {
            using (var tela = new FIntegraNotaFiscalDeCompra(Compras.ConsultaNotaFiscalDeCompra("s", 15)))
            {
                tela.Show();
                Application.DoEvents();
                var grid = Telas.Campo<DataGridView>(tela, "grid");
                Assert.Equal(new object[] { "5.680,00", "5.680,00" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["SaldoAPagar"].FormattedValue));
            }
        }

        // Under Mono a tool-strip text box is laid out at its preferred width, nothing while it is empty.
        [Fact]
        public void CaixaDeBuscaDaListaDeItensTemLargura()
        {
            using (var tela = ListasDeComprasTests.Abre(new ItensDeNotasFiscaisDeFornecedoresView()))
                Assert.Equal(200, Telas.Campo<ToolStripTextBox>(tela, "tbBusca").Bounds.Width);
        }
    }
}
