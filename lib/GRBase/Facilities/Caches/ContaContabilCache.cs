/*
 * Holds the chart of accounts and finds an account by Id, by reduced code, or through a system
 * parameter.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Facilities.Caches
{
    public class ContaContabilCache : CacheBase
    {
        private List<ContaContabilDTO> contas;

        public override void Carrega()
        {
            contas = Lista<ContaContabilDTO>("ContabilidadeAPI/ContasContabeis");
        }

        public List<ContaContabilDTO> Contas => Carregada(ref contas);
        /// <summary>
        /// An empty chart gives 0 instead of the exception that Max throws on an empty sequence.
        /// </summary>
        public int MaiorGrau => Contas.Select(c => c.Grau).DefaultIfEmpty(0).Max();

        // The system parameter holds the account Id.
        public ContaContabilDTO ConsultaContaParametrizada(string nomeDoParametro)
        {
            var id = Cache.ParametroDeSistemaCache.ValorDeParametroAsInt(nomeDoParametro);
            // A missing or unparsable parameter reads as 0 and returns null without searching.
            return id == 0 ? null : ConsultaContaPorId(id);
        }

        public ContaContabilDTO ConsultaContaPorId(int? id)
        {
            return id == null ? null : Contas.FirstOrDefault(c => c.Id == id);
        }

        public ContaContabilDTO ConsultaContaPorCodigo(int codigoReduzido)
        {
            // Returns the first account with that reduced code, or null if none has it.
            return Contas.FirstOrDefault(c => c.CodigoReduzido == codigoReduzido);
        }
    }
}
