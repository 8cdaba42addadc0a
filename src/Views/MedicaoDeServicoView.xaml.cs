using System.Windows;
using Constants.VO;
using DataTransfer.DTO;
using GRBase.Views;
using ValnoVia.Interfaces;

namespace ValnoVia.Views
{
    /// <summary>
    /// Shows one service measurement. In consultation mode (the only one its callers use) nothing can be changed and
    /// only Fechar is offered; DialogResult stays null, which the callers read as false.
    /// </summary>
    public partial class MedicaoDeServicoView : Window, IMedicaoDeServicoView
    {
        public MedicaoDeServicoView(MedicaoDeServicoDTO medicao, bool isModoConsulta)
        {
            InitializeComponent();
            Title = $"Medição de serviço {medicao.Id}";
            tbId.Text = medicao.Id.ToString();
            tbData.Text = medicao.DataDeRealizacao.ToString("dd/MM/yyyy");
            tbDiscriminacao.Text = medicao.DiscriminacaoDoServico;
            tbQuantidade.Text = $"{medicao.QuantidadeMedida:#,##0.00} {medicao.AbreviaturaDaUnidadeDeMedida}";
            tbValorUnitario.Text = medicao.ValorUnitario.ToString("#,##0.00##");
            tbValorTotal.Text = medicao.ValorTotal.ToString("#,##0.00");
            tbSituacao.Text = medicao.IsCancelada ? "Cancelada" : SituacaoDeAprovacaoVO.Situacao(medicao.IdSituacaoDaAprovacao)?.Nome;
            tbJustificativa.Text = medicao.Justificativa;
            btOk.Visibility = isModoConsulta ? Visibility.Collapsed : Visibility.Visible;
        }

        public bool EditaJustificativa(JustificativaDTO justificativa)
        {
            var view = new JustificativaView(justificativa);
            view.Owner = this;
            view.ShowDialog();
            return view.DialogResult.GetValueOrDefault();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
