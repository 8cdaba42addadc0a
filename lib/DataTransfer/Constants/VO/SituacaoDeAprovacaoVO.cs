/*
 * Approval states Pendente, Aprovada and Indeferida with codes 1 to 3; Situacao resolves a stored
 * code back to its instance.
 */
using System.Linq;

namespace Constants.VO
{
    public class SituacaoDeAprovacaoVO
    {
        public static readonly SituacaoDeAprovacaoVO Pendente = new SituacaoDeAprovacaoVO(1, "Pendente");
        public static readonly SituacaoDeAprovacaoVO Aprovada = new SituacaoDeAprovacaoVO(2, "Aprovada");
        public static readonly SituacaoDeAprovacaoVO Indeferida = new SituacaoDeAprovacaoVO(3, "Indeferida");

        /// <summary>
        /// Must stay below the three fields, because static initializers run in textual order and
        /// an earlier placement would fill it with nulls.
        /// </summary>
        private static readonly SituacaoDeAprovacaoVO[] todos = { Pendente, Aprovada, Indeferida };

        private SituacaoDeAprovacaoVO(int codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }

        public int Codigo { get; }
        public string Nome { get; }

        /// <summary>
        /// Unknown codes, including 0 and 4, return null.
        /// </summary>
        public static SituacaoDeAprovacaoVO Situacao(int codigo) => todos.FirstOrDefault(t => t.Codigo == codigo);
    }
}
