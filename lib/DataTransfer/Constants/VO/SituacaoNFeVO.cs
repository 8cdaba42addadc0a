/*
 * Electronic invoice states Autorizada, Denegada and Cancelada with codes 1 to 3; Situacao
 * resolves a stored code.
 */
using System.Linq;

namespace Constants.VO
{
    public class SituacaoNFeVO
    {
        public static readonly SituacaoNFeVO Autorizada = new SituacaoNFeVO(1, "Autorizada");
        public static readonly SituacaoNFeVO Denegada = new SituacaoNFeVO(2, "Denegada");
        public static readonly SituacaoNFeVO Cancelada = new SituacaoNFeVO(3, "Cancelada");

        /// <summary>
        /// Declared after the three instances so that static initialization finds them filled
        /// rather than null.
        /// </summary>
        private static readonly SituacaoNFeVO[] todos = { Autorizada, Denegada, Cancelada };

        private SituacaoNFeVO(int codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }

        public int Codigo { get; }
        public string Nome { get; }

        /// <summary>
        /// Returns null for any code outside 1 to 3, such as 0.
        /// </summary>
        public static SituacaoNFeVO Situacao(int codigo) => todos.FirstOrDefault(t => t.Codigo == codigo);
    }
}
