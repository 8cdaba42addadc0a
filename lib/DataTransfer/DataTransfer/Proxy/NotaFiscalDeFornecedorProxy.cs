namespace DataTransfer.Proxy
{
    public class NotaFiscalDeFornecedorProxy
    {
    }
}
