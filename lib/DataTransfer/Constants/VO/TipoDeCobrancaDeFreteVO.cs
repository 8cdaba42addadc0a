/*
 * Freight billing options, each an integer code with a fixed display name; Tipos returns them as a
 * fresh list.
 */
using System.Collections.Generic;

namespace Constants.VO
{
    public class TipoDeCobrancaDeFreteVO
    {
        /// <summary>
        /// Nome is stored verbatim, so code 99 shows "Não informado" with no prefix. There are no
        /// codes between 3 and 8.
        /// </summary>
        private static readonly TipoDeCobrancaDeFreteVO[] tipos =
        {
            new TipoDeCobrancaDeFreteVO(0, "0 - Por conta do emitente"),
            new TipoDeCobrancaDeFreteVO(1, "1 - Por conta do destinatário/remetente"),
            new TipoDeCobrancaDeFreteVO(2, "2 - Por conta de terceiros"),
            new TipoDeCobrancaDeFreteVO(9, "9 - Sem cobrança de frete"),
            new TipoDeCobrancaDeFreteVO(99, "Não informado")
        };

        private TipoDeCobrancaDeFreteVO(int codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }

        public int Codigo { get; }
        public string Nome { get; }

        /// <summary>
        /// Each call copies the array into a new list.
        /// </summary>
        public static List<TipoDeCobrancaDeFreteVO> Tipos() => new List<TipoDeCobrancaDeFreteVO>(tipos);
    }
}
