/*
 * Carries one distributed document's schema name, its document text and its Nsu.
 */
namespace Infra.NFe.Conector
{
    public class DocZip
    {
        public string Schema { get; set; }
        public string Documento { get; set; }
        public string Nsu { get; set; }
    }
}
