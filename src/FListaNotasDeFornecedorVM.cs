using System.Collections.Generic;
using DataTransfer.Proxy;

namespace ValnoVia
{
    /// <summary>
    /// The supplier's invoices whose numbers look like the one being typed, shown by FListaNotasDeFornecedor.
    /// </summary>
    public class FListaNotasDeFornecedorVM
    {
        public FListaNotasDeFornecedorVM(List<NotaFiscalDeFornecedorProxy> notas)
        {
            Notas = notas;
        }

        public List<NotaFiscalDeFornecedorProxy> Notas { get; }
    }
}
