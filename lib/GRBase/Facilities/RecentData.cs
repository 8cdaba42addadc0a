/*
 * Keeps one accounts-payable entry in a static property shared by the whole process.
 */
using DataTransfer.DTO;

namespace Facilities
{
    public static class RecentData
    {
        public static LancamentoDeContasAPagarDTO LancamentoDeContasAPagar { get; set; }
    }
}
