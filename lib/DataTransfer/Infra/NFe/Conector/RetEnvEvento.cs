/*
 * Wrapper holding one RetEvento; Evento stays null until it is assigned.
 */
namespace Infra.NFe.Conector
{
    public class RetEnvEvento
    {
        public RetEvento Evento { get; set; }
    }
}
