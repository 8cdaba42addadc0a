/*
 * Shows the fleet service order items returned by the server for one supplier, one grid row per
 * item, and keeps the row that is current when the dialog is accepted. The supplier and item names
 * are looked up in local caches by id. The protected constructor serves a not-reimbursable mode:
 * the same flag changes both the columns and the request, so the list and its columns always
 * match.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.Caches;
using WebserviceClients.Rest;

namespace ValnoVia.Views
{
    /// <summary>
    /// Picks one fleet service order item not yet invoiced. The text given (supplier name, trade name or CNPJ, as the
    /// user's preference chooses) narrows the list to the matching suppliers.
    /// </summary>
    public class OrdensDeCompraFrotasView : SelecaoEmGradeView<OrdemDeCompraFrotasDTO>
    {
        /// <summary>
        /// The public constructor always builds the ordinary layout, with discount columns, under
        /// this fixed title.
        /// </summary>
        public OrdensDeCompraFrotasView(string nomeDoFornecedor) : this(nomeDoFornecedor, false, "Ordens de serviço de frotas")
        {
        }

        /// <summary>
        /// comPrejuizo is also passed to the request, so the server is asked for the list that fits
        /// the columns chosen below.
        /// </summary>
        protected OrdensDeCompraFrotasView(string nomeDoFornecedor, bool comPrejuizo, string titulo) : base(titulo, false)
        {
            Name = GetType().Name;
            ClientSize = new System.Drawing.Size(800, 360);
            Coluna("OS", o => o.NumeroDaOS, null, DataGridViewContentAlignment.MiddleRight, 55);
            // The ?. leaves the cell blank when the cache has no entry for the id.
            Coluna("Fornecedor", o => Cache.ClienteFornecedorCache.Consulta(o.IdFornecedor)?.Nome, null, DataGridViewContentAlignment.MiddleLeft, 0);
            Coluna("Item", o => Cache.ItemDeEstoqueCache.Consulta(o.IdItemDeEstoque)?.Nome, null, DataGridViewContentAlignment.MiddleLeft, 200);
            Coluna("Valor bruto", o => o.ValorBruto, "#,##0.00", DataGridViewContentAlignment.MiddleRight, 85);
            if (comPrejuizo)
                Coluna("Não reembolsável", o => o.ValorNaoReembolsavel, "#,##0.00", DataGridViewContentAlignment.MiddleRight, 95);
            else
            {
                Coluna("Descontos", o => o.ValorDosDescontos, "#,##0.00", DataGridViewContentAlignment.MiddleRight, 80);
                Coluna("% desc.", o => o.PercentagemDeDesconto, "#,##0.00", DataGridViewContentAlignment.MiddleRight, 55);
            }
            // Every column is declared before Carrega receives the list.
            Carrega(RestClient.Get<List<OrdemDeCompraFrotasDTO>>("ComprasAPI/OrdensDeCompras/OrdensDeServicoFrotas", nomeDoFornecedor, comPrejuizo));
        }

        public OrdemDeCompraFrotasDTO ItemSelecionado { get; private set; }

        protected override bool Aceita()
        {
            if (!base.Aceita()) return false;
            // ItemSelecionado is set only after the base accepts, so it stays null when the dialog
            // closes any other way.
            ItemSelecionado = Atual;
            return true;
        }
    }
}
