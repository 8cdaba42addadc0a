/*
 * Holds the PIS tax situation codes as a two-column string table and turns each row into a cached
 * instance whose Nome joins the code and the description. The same table also feeds CstCofinsVO,
 * so editing a row changes both lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    public class CstPisVO
    {
        /// <summary>
        /// Column 0 is the code and column 1 the description, and row order becomes list order.
        /// With 33 rows, GetLength(0) returns 33. Codes are strings so that leading zeros such as
        /// "01" are kept.
        /// </summary>
        internal static readonly string[,] Tabela =
        {
            { "01", "Operação tributável com alíquota básica" },
            { "02", "Operação tributável com alíquota diferenciada" },
            { "03", "Operação tributável com alíquota por unidade de medida de produto" },
            { "04", "Operação tributável monofásica - revenda a alíquota zero" },
            { "05", "Operação tributável por substituição tributária" },
            { "06", "Operação tributável a alíquota zero" },
            { "07", "Operação isenta da contribuição" },
            { "08", "Operação sem incidência da contribuição" },
            { "09", "Operação com suspensão da contribuição" },
            { "49", "Outras operações de saída" },
            { "50", "Operação com direito a crédito - vinculada exclusivamente a receita tributada no mercado interno" },
            { "51", "Operação com direito a crédito - vinculada exclusivamente a receita não tributada no mercado interno" },
            { "52", "Operação com direito a crédito - vinculada exclusivamente a receita de exportação" },
            { "53", "Operação com direito a crédito - vinculada a receitas tributadas e não tributadas no mercado interno" },
            { "54", "Operação com direito a crédito - vinculada a receitas tributadas no mercado interno e de exportação" },
            { "55", "Operação com direito a crédito - vinculada a receitas não tributadas no mercado interno e de exportação" },
            { "56", "Operação com direito a crédito - vinculada a receitas tributadas e não tributadas no mercado interno e de exportação" },
            { "60", "Crédito presumido - operação de aquisição vinculada exclusivamente a receita tributada no mercado interno" },
            { "61", "Crédito presumido - operação de aquisição vinculada exclusivamente a receita não tributada no mercado interno" },
            { "62", "Crédito presumido - operação de aquisição vinculada exclusivamente a receita de exportação" },
            { "63", "Crédito presumido - operação de aquisição vinculada a receitas tributadas e não tributadas no mercado interno" },
            { "64", "Crédito presumido - operação de aquisição vinculada a receitas tributadas no mercado interno e de exportação" },
            { "65", "Crédito presumido - operação de aquisição vinculada a receitas não tributadas no mercado interno e de exportação" },
            { "66", "Crédito presumido - operação de aquisição vinculada a receitas tributadas e não tributadas no mercado interno e de exportação" },
            { "67", "Crédito presumido - outras operações" },
            { "70", "Operação de aquisição sem direito a crédito" },
            { "71", "Operação de aquisição com isenção" },
            { "72", "Operação de aquisição com suspensão" },
            { "73", "Operação de aquisição a alíquota zero" },
            { "74", "Operação de aquisição sem incidência da contribuição" },
            { "75", "Operação de aquisição por substituição tributária" },
            { "98", "Outras operações de entrada" },
            { "99", "Outras operações" }
        };

        /// <summary>
        /// Static initializers run in textual order, so this field must stay below Tabela. If it
        /// were moved above, Tabela would still be null when the Range reads it, and type
        /// initialization would fail.
        /// </summary>
        private static readonly CstPisVO[] situacoes = Enumerable.Range(0, Tabela.GetLength(0)).Select(i => new CstPisVO(Tabela[i, 0], Tabela[i, 1])).ToArray();

        /// <summary>
        /// The constructor is private, so only the table rows produce instances. For the row {"06",
        /// ...}, Nome becomes "06 - Operação tributável a alíquota zero".
        /// </summary>
        private CstPisVO(string codigo, string descricao)
        {
            Codigo = codigo;
            Nome = codigo + " - " + descricao;
        }

        public string Codigo { get; }
        public string Nome { get; }

        /// <summary>
        /// ToList copies the cached array, so callers can reorder or remove entries without
        /// touching the cache. The instances themselves are shared and read-only.
        /// </summary>
        public static List<CstPisVO> Situacoes() => situacoes.ToList();
    }
}
