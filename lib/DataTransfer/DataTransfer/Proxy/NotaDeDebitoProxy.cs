namespace DataTransfer.Proxy
{
    public class NotaDeDebitoProxy
    {
        public int Id { get; set; }
        public string NomeDoCliente { get; set; }
    }
}
