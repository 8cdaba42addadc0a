/*
 * Checks a selection of list indices before it is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Infra.TypeExtension
{
    public static class ValidadorDeIndices
    {
        /// <summary>
        /// Runs the basic checks first, then refuses any index above indiceMaximo, using the same
        /// message as an empty selection.
        /// </summary>
        public static void Valida(this IEnumerable<int> indices, int indiceMaximo, bool isSelecaoUnica = false)
        {
            Valida(indices, isSelecaoUnica);
            if (indices.Any(i => i > indiceMaximo)) throw new ArgumentOutOfRangeException("Nenhum item selecionado!", (Exception)null);
        }

        public static void Valida(this IEnumerable<int> indices, bool isSelecaoUnica = false)
        {
            // Null, empty or negative indices all count as no selection.
            if (indices == null || !indices.Any()) throw new ArgumentOutOfRangeException("Nenhum item selecionado!", (Exception)null);
            if (indices.Any(i => i < 0)) throw new ArgumentOutOfRangeException("Nenhum item selecionado!", (Exception)null);
            // Repeats of the same index still count as a single selection.
            if (isSelecaoUnica && indices.Distinct().Count() > 1) throw new ArgumentOutOfRangeException("Selecione apenas um item!", (Exception)null);
        }
    }
}
