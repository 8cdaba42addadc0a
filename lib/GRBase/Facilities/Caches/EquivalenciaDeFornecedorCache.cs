/*
 * Caches supplier equivalences for each pair of supplier Id and class, fetched from ComprasAPI
 * once per pair and then searched locally by value. Consulta returns a new Item built from the
 * matching equivalence. RemoveFornecedor drops every class of one supplier, so that supplier's
 * next look-up fetches again.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using DataTransfer.Requests;
using WebserviceClients.Rest;

namespace Facilities.Caches
{
    // Each supplier's equivalences of one class are loaded on the first look-up.
    public static class EquivalenciaDeFornecedorCache
    {
        /// <summary>
        /// A cached empty list marks a pair with no equivalences, so that pair is not requested
        /// again.
        /// </summary>
        private static readonly Dictionary<(int, string), List<EquivalenciaFornecedorDTO>> equivalencias = new Dictionary<(int, string), List<EquivalenciaFornecedorDTO>>();

        public static EquivalenciasFornecedorDTO.Item Consulta(int idFornecedor, string classe, string valor)
        {
            List<EquivalenciaFornecedorDTO> lista;
            // The lock covers the check, the request and the store, so two threads asking for the
            // same pair send only one request.
            lock (equivalencias)
                if (!equivalencias.TryGetValue((idFornecedor, classe), out lista))
                {
                    var pedido = new EquivalenciasDeFornecedorPorClasseEValorRequest { IdFornecedor = idFornecedor, Classe = classe, Valores = null };
                    lista = RestClient.Post<List<EquivalenciaFornecedorDTO>>("ComprasAPI/EquivalenciasDeFornecedor/ListaPorClasseEValor", pedido) ?? new List<EquivalenciaFornecedorDTO>();
                    equivalencias[(idFornecedor, classe)] = lista;
                }
            // Matching uses exact, case-sensitive string equality on Valor, and null means no
            // equivalence for that value.
            var equivalencia = lista.FirstOrDefault(e => e.Valor == valor);
            if (equivalencia == null) return null;
            return new EquivalenciasFornecedorDTO.Item { IdFornecedor = idFornecedor, Classe = classe, Valor = equivalencia.Valor, IdEquivalente = equivalencia.IdEquivalente };
        }

        public static void RemoveFornecedor(int idFornecedor)
        {
            // The keys are copied with ToList before removal, because a Dictionary cannot change
            // while its Keys are being enumerated.
            lock (equivalencias)
                foreach (var chave in equivalencias.Keys.Where(k => k.Item1 == idFornecedor).ToList())
                    equivalencias.Remove(chave);
        }
    }
}
