/*
 * Invoice operation direction, with Entrada as code 0 and Saída as code 1; Tipo resolves a stored
 * code.
 */
using System.Linq;

namespace Constants.VO
{
    public class TipoDeOperacaoNFeVO
    {
        public static readonly TipoDeOperacaoNFeVO Entrada = new TipoDeOperacaoNFeVO(0, "Entrada");
        public static readonly TipoDeOperacaoNFeVO Saida = new TipoDeOperacaoNFeVO(1, "Saída");

        private static readonly TipoDeOperacaoNFeVO[] todos = { Entrada, Saida };

        private TipoDeOperacaoNFeVO(int codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }

        public int Codigo { get; }
        public string Nome { get; }

        /// <summary>
        /// A default int 0 resolves to Entrada. Codes other than 0 and 1 return null.
        /// </summary>
        public static TipoDeOperacaoNFeVO Tipo(int codigo) => todos.FirstOrDefault(t => t.Codigo == codigo);
    }
}
