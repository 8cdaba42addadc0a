/*
 * Holds an optional client id and one flag, IsNomearXmlComChaveDeAcesso.
 */
namespace DataTransfer.DTO
{
    public class OrigemDeIntegracaoDTO
    {
        public int? IdCliente { get; set; }
        public bool IsNomearXmlComChaveDeAcesso { get; set; }
    }
}
