/*
 * Exposes the COFINS tax situation codes, built row by row from the PIS table in CstPisVO, so both
 * lists always share codes, descriptions and order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    public class CstCofinsVO
    {
        private static readonly CstCofinsVO[] situacoes = Enumerable.Range(0, CstPisVO.Tabela.GetLength(0)).Select(i => new CstCofinsVO(CstPisVO.Tabela[i, 0], CstPisVO.Tabela[i, 1])).ToArray();

        private CstCofinsVO(string codigo, string descricao)
        {
            Codigo = codigo;
            Nome = codigo + " - " + descricao;
        }

        public string Codigo { get; }
        public string Nome { get; }

        /// <summary>
        /// Each call copies the cached array into a new list.
        /// </summary>
        public static List<CstCofinsVO> Situacoes() => situacoes.ToList();
    }
}
