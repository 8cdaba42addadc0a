/*
 * Reply status for a distribution query: any CStat other than 137 or 138 is a rejection, and Lote
 * starts as an empty batch.
 */
namespace Infra.NFe.Conector
{
    public class RetDistDFeInt
    {
        public int CStat { get; set; }
        public string XMotivo { get; set; }
        public bool IsRejeicao => CStat != 137 && CStat != 138;
        public LoteDistDFeInt Lote { get; set; } = new LoteDistDFeInt();
    }
}
