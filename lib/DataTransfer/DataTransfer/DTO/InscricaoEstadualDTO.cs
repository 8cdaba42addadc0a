/*
 * Holds a state registration: Id, Ativa flag, company, optional main property and Numero string.
 */
namespace DataTransfer.DTO
{
    public class InscricaoEstadualDTO
    {
        public int Id { get; set; }
        public bool Ativa { get; set; }
        public int IdEmpresa { get; set; }
        public int? IdImovelPrincipal { get; set; }
        public string Numero { get; set; }
    }
}
