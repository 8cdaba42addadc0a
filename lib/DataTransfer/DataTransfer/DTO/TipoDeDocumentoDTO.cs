/*
 * A plain id and name pair for a document type.
 */
namespace DataTransfer.DTO
{
    public class TipoDeDocumentoDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
