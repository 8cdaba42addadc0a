/*
 * Pairs a manifestation code with the id of a summary record.
 */
namespace DataTransfer.DTO
{
    public class RegistroDeManifestacaoDoDestinatarioDTO
    {
        public int CodigoManifestacao { get; set; }
        public int IdResumo { get; set; }
    }
}
