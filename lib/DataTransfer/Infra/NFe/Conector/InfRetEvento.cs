/*
 * Reply status for an event: any CStat other than 135 or 136 counts as a rejection, and 573 as a
 * duplicate.
 */
namespace Infra.NFe.Conector
{
    public class InfRetEvento
    {
        public int CStat { get; set; }
        public string XMotivo { get; set; }
        public bool IsRejeicao => CStat != 135 && CStat != 136;
        public bool IsRejeicaoPorDuplicidade => CStat == 573;
    }
}
