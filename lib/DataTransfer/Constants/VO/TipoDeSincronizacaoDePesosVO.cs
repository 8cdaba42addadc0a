/*
 * Two weight synchronization modes, TicketDeOrigem (1) and TicketDeDestino (2), with a Tipo lookup
 * by code.
 */
using System.Linq;

namespace Constants.VO
{
    public class TipoDeSincronizacaoDePesosVO
    {
        public static readonly TipoDeSincronizacaoDePesosVO TicketDeOrigem = new TipoDeSincronizacaoDePesosVO(1, "Ticket de origem");
        public static readonly TipoDeSincronizacaoDePesosVO TicketDeDestino = new TipoDeSincronizacaoDePesosVO(2, "Ticket de destino");

        /// <summary>
        /// Declared after both instances so that it is filled when static initialization runs.
        /// </summary>
        private static readonly TipoDeSincronizacaoDePesosVO[] todos = { TicketDeOrigem, TicketDeDestino };

        private TipoDeSincronizacaoDePesosVO(int codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }

        public int Codigo { get; }
        public string Nome { get; }

        /// <summary>
        /// Code 0, the int default, matches nothing and returns null, as does any code other than 1
        /// or 2.
        /// </summary>
        public static TipoDeSincronizacaoDePesosVO Tipo(int codigo) => todos.FirstOrDefault(t => t.Codigo == codigo);
    }
}
