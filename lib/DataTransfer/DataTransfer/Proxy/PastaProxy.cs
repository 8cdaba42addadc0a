/*
 * A plain id and name pair for a folder.
 */
namespace DataTransfer.Proxy
{
    public class PastaProxy
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
