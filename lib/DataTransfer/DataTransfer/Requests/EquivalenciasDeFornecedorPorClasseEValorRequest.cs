/*
 * Asks for one supplier's equivalences within one class, for a list of values.
 */
using System.Collections.Generic;

namespace DataTransfer.Requests
{
    public class EquivalenciasDeFornecedorPorClasseEValorRequest
    {
        public int IdFornecedor { get; set; }
        public string Classe { get; set; }
        public List<string> Valores { get; set; }
    }
}
