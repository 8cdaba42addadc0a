/*
 * Wrapper holding one InfRetEvento, whose CStat decides whether the event was rejected.
 */
namespace Infra.NFe.Conector
{
    public class RetEvento
    {
        public InfRetEvento InfEvento { get; set; }
    }
}
