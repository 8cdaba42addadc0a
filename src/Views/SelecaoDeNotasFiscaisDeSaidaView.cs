using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;

namespace ValnoVia.Views
{
    /// <summary>
    /// Checks the output invoices a sales-return invoice refers to. The rows already referenced come checked,
    /// and OK returns the whole final selection (the caller replaces its list with it); none checked is a valid answer.
    /// </summary>
    public class SelecaoDeNotasFiscaisDeSaidaView : SelecaoEmGradeView<NotasFiscaisDeSaidaDTO.Nota>
    {
        public SelecaoDeNotasFiscaisDeSaidaView(NotasFiscaisDeSaidaDTO notas, List<int> idsSelecionados) : base("Notas fiscais de saída referenciadas", true)
        {
            Name = "SelecaoDeNotasFiscaisDeSaidaView";
            Coluna("Número", n => n.NumeroNotaFiscal, "#,##0", DataGridViewContentAlignment.MiddleRight, 80);
            Coluna("Série", n => n.SerieNotaFiscal, null, DataGridViewContentAlignment.MiddleCenter, 50);
            Coluna("Emissão", n => n.DataDeEmissao, "dd/MM/yyyy", DataGridViewContentAlignment.MiddleCenter, 80);
            Coluna("Valor líquido", n => n.ValorLiquido, "#,##0.00", DataGridViewContentAlignment.MiddleRight, 0);
            Carrega(notas.Notas, n => idsSelecionados != null && idsSelecionados.Contains(n.Id));
        }

        public List<int> IdsSelecionados { get; private set; }

        protected override bool Aceita()
        {
            IdsSelecionados = Marcados.Select(n => n.Id).ToList();
            return true;
        }
    }
}
