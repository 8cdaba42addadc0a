namespace DataTransfer.DTO
{
    public class RequisicoesDeComprasProxyDTO
    {
        public class RequisicaoDTO
        {
        }
    }
}
