/*
 * Holds a recipient's CnpjCpf and InscricaoEstadual as plain strings.
 */
namespace DataTransfer.DTO
{
    public class DestinatarioDeNotaFiscalDTO
    {
        public string CnpjCpf { get; set; }
        public string InscricaoEstadual { get; set; }
    }
}
