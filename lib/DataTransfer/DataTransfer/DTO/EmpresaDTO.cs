/*
 * Carries a company's name, legal name, CnpjCpf, email, a physical-person flag, optional principal
 * company id, main activity, head-office address, certificate name and logo bytes.
 */
namespace DataTransfer.DTO
{
    public class EmpresaDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string RazaoSocial { get; set; }
        public string CnpjCpf { get; set; }
        public string Email { get; set; }
        public bool IsFisica { get; set; }
        /// <summary>
        /// Nullable, so a company with no principal leaves it null.
        /// </summary>
        public int? IdEmpresaPrincipal { get; set; }
        public string AtividadePrincipal { get; set; }
        public Endereco EnderecoDaSede { get; set; }
        public string NomeCertificadoNFe { get; set; }
        public byte[] Logotipo { get; set; }
        /// <summary>
        /// Only SiglaDoEstado and CodigoIbgeDoMunicipio are kept for the head-office address.
        /// </summary>
        public class Endereco
        {
            public string SiglaDoEstado { get; set; }
            public string CodigoIbgeDoMunicipio { get; set; }
        }
    }
}
