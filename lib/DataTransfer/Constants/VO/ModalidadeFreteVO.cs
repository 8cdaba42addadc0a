/*
 * Fixed list of freight modality options, each an integer code with a ready display name.
 */
using System.Collections.Generic;

namespace Constants.VO
{
    public class ModalidadeFreteVO
    {
        /// <summary>
        /// Unlike the other value classes here, Nome is stored as given rather than built from the
        /// code, so entry 99 reads "Não informado" with no code prefix.
        /// </summary>
        private static readonly ModalidadeFreteVO[] modalidades =
        {
            new ModalidadeFreteVO(0, "0 - Contratação do frete por conta do remetente (CIF)"),
            new ModalidadeFreteVO(1, "1 - Contratação do frete por conta do destinatário (FOB)"),
            new ModalidadeFreteVO(2, "2 - Contratação do frete por conta de terceiros"),
            new ModalidadeFreteVO(3, "3 - Transporte próprio por conta do remetente"),
            new ModalidadeFreteVO(4, "4 - Transporte próprio por conta do destinatário"),
            new ModalidadeFreteVO(9, "9 - Sem ocorrência de transporte"),
            new ModalidadeFreteVO(99, "Não informado")
        };

        private ModalidadeFreteVO(int codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }

        public int Codigo { get; }
        public string Nome { get; }

        /// <summary>
        /// Copies the array into a new list on each call.
        /// </summary>
        public static List<ModalidadeFreteVO> Modalidades() => new List<ModalidadeFreteVO>(modalidades);
    }
}
