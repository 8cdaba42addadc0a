/*
 * Recipient manifestation types, each an integer event code with a name, plus a Tipo lookup from a
 * stored code.
 */
using System.Linq;

namespace Constants.VO
{
    public class TipoDeManifestacaoDoDestinatarioVO
    {
        /// <summary>
        /// Code 0 is a real entry, so an unset int resolves to SemManifestacao rather than to null.
        /// </summary>
        public static readonly TipoDeManifestacaoDoDestinatarioVO SemManifestacao = new TipoDeManifestacaoDoDestinatarioVO(0, "Sem manifestação");
        public static readonly TipoDeManifestacaoDoDestinatarioVO Confirmacao = new TipoDeManifestacaoDoDestinatarioVO(210200, "Confirmação da operação");
        public static readonly TipoDeManifestacaoDoDestinatarioVO Ciencia = new TipoDeManifestacaoDoDestinatarioVO(210210, "Ciência da operação");
        public static readonly TipoDeManifestacaoDoDestinatarioVO Desconhecimento = new TipoDeManifestacaoDoDestinatarioVO(210220, "Desconhecimento da operação");
        public static readonly TipoDeManifestacaoDoDestinatarioVO OperacaoNaoRealizada = new TipoDeManifestacaoDoDestinatarioVO(210240, "Operação não realizada");

        /// <summary>
        /// Must stay after the five fields, because static initializers run in textual order and an
        /// earlier placement would hold nulls.
        /// </summary>
        private static readonly TipoDeManifestacaoDoDestinatarioVO[] todos = { SemManifestacao, Confirmacao, Ciencia, Desconhecimento, OperacaoNaoRealizada };

        private TipoDeManifestacaoDoDestinatarioVO(int codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }

        public int Codigo { get; }
        public string Nome { get; }

        /// <summary>
        /// Only exact codes match. Any code that is not one of the five, such as 1, returns null.
        /// </summary>
        public static TipoDeManifestacaoDoDestinatarioVO Tipo(int codigo) => todos.FirstOrDefault(t => t.Codigo == codigo);
    }
}
