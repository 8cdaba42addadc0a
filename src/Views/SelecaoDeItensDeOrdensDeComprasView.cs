/*
 * Lists the supplier's purchase-order items that still have a quantity to receive, fetched from
 * the server for the supplier and company. After acceptance it hands back every checked item
 * rather than the current row. Both ids are passed to the request unchanged, so a null idEmpresa
 * goes to the server as is.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.Caches;
using WebserviceClients.Rest;

namespace ValnoVia.Views
{
    /// <summary>
    /// Checks the supplier's purchase-order items still to be received, to import them as invoice items. A null
    /// company lists the orders of every company.
    /// </summary>
    public class SelecaoDeItensDeOrdensDeComprasView : SelecaoEmGradeView<OrdemDeCompraComSaldoAReceberDTO.Item>
    {
        /// <summary>
        /// The supplier name appears only in the title. The second argument to the base is true
        /// here, where the fleet order view passes false.
        /// </summary>
        public SelecaoDeItensDeOrdensDeComprasView(int idFornecedor, string nomeDoFornecedor, int? idEmpresa) : base("Itens de ordens de compra a receber - " + nomeDoFornecedor, true)
        {
            Name = "SelecaoDeItensDeOrdensDeComprasView";
            ClientSize = new System.Drawing.Size(860, 380);
            Coluna("Ordem", i => i.IdOrdem, null, DataGridViewContentAlignment.MiddleRight, 55);
            Coluna("Pedido", i => i.NumeroDoPedido, null, DataGridViewContentAlignment.MiddleLeft, 80);
            Coluna("Item", i => i.NomeDoItem, null, DataGridViewContentAlignment.MiddleLeft, 0);
            Coluna("Destino", i => i.Destino, null, DataGridViewContentAlignment.MiddleLeft, 90);
            // The unit abbreviation comes from the cache, and the cell is blank when the cache has
            // no entry.
            Coluna("Unid.", i => Cache.UnidadeDeMedidaCache.Consulta(i.IdUnidadeDeMedida)?.Abreviatura, null, DataGridViewContentAlignment.MiddleCenter, 45);
            Coluna("Quantidade", i => i.Quantidade, "#,##0.00##", DataGridViewContentAlignment.MiddleRight, 85);
            Coluna("Saldo a receber", i => i.SaldoAReceber, "#,##0.00##", DataGridViewContentAlignment.MiddleRight, 85);
            Coluna("Preço unitário", i => i.PrecoUnitario, "#,##0.00##", DataGridViewContentAlignment.MiddleRight, 85);
            // The columns are declared first, then the list is loaded with the supplier and
            // company ids in that order.
            Carrega(RestClient.Get<List<OrdemDeCompraComSaldoAReceberDTO.Item>>("ComprasAPI/OrdensDeCompras/ItensComSaldoAReceberDoFornecedor", idFornecedor, idEmpresa));
        }

        public List<OrdemDeCompraComSaldoAReceberDTO.Item> ItensSelecionados { get; private set; }

        protected override bool Aceita()
        {
            if (!base.Aceita()) return false;
            // ItensSelecionados stays null unless the base accepts.
            ItensSelecionados = Marcados;
            return true;
        }
    }
}
