/*
 * Lists the given entry invoices in the check-box grid picker, pre-checking each one whose Id is
 * in idsSelecionados, and hands the checked invoices back through NotasSelecionadas once OK is
 * accepted. The columns are declared before Carrega because Carrega builds each row's cells from
 * the getters already registered.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DataTransfer.DTO;

namespace ValnoVia.Views
{
    /// <summary>
    /// Checks the supplier's fiscal coupons that a coupon-cover invoice covers; the ones already covered come checked.
    /// </summary>
    public class SelecaoDeNotasFiscaisDeEntradaView : SelecaoEmGradeView<NotasFiscaisDeEntradaDTO.Nota>
    {
        public SelecaoDeNotasFiscaisDeEntradaView(NotasFiscaisDeEntradaDTO notas, List<int> idsSelecionados) : base("Cupons fiscais não acobertados", true)
        {
            Name = "SelecaoDeNotasFiscaisDeEntradaView";
            Coluna("Emissão", n => n.DataDeEmissao, "dd/MM/yyyy", DataGridViewContentAlignment.MiddleCenter, 80);
            Coluna("Número", n => n.NumeroNotaFiscal, "#,##0", DataGridViewContentAlignment.MiddleRight, 80);
            Coluna("Série", n => n.SerieNotaFiscal, null, DataGridViewContentAlignment.MiddleCenter, 50);
            Coluna("Modelo", n => n.CodigoDocumentoFiscalIcms, null, DataGridViewContentAlignment.MiddleCenter, 55);
            Coluna("Fornecedor", n => n.Fornecedor?.Nome, null, DataGridViewContentAlignment.MiddleLeft, 0);
            Coluna("Valor líquido", n => n.ValorLiquido, "#,##0.00", DataGridViewContentAlignment.MiddleRight, 90);
            // A null idsSelecionados leaves every row unchecked and a null Notas list gives an
            // empty grid, but notas itself must not be null.
            Carrega(notas.Notas, n => idsSelecionados != null && idsSelecionados.Contains(n.Id));
        }

        public List<NotasFiscaisDeEntradaDTO.Nota> NotasSelecionadas { get; private set; }

        protected override bool Aceita()
        {
            if (!base.Aceita()) return false;
            // Set only when OK is accepted, so after Cancel it stays null.
            NotasSelecionadas = Marcados;
            return true;
        }
    }
}
