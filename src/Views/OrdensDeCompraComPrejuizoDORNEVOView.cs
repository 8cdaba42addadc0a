namespace ValnoVia.Views
{
    /// <summary>
    /// Picks one fleet service order item that carries a non-reimbursable value (a loss), for the
    /// non-reimbursable fleet expenses entry type.
    /// </summary>
    public class OrdensDeCompraComPrejuizoDORNEVOView : OrdensDeCompraFrotasView
    {
        public OrdensDeCompraComPrejuizoDORNEVOView(string nomeDoFornecedor) : base(nomeDoFornecedor, true, "Ordens de serviço de frotas com prejuízo")
        {
        }
    }
}
