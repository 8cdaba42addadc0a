/*
 * Describes a stock item with identifiers, fiscal codes, flags, application text, alternate
 * reference, unit, group, optional cultura, lot control flag and Tipo string.
 */
namespace DataTransfer.DTO
{
    public class ItemDeEstoqueDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Codigo { get; set; }
        public bool Ativo { get; set; }
        public string Cest { get; set; }
        public string CodigoNcm { get; set; }
        public string GTIN { get; set; }
        public bool ExigeRequisicao { get; set; }
        public string OrigemMercadoria { get; set; }
        public string Aplicacao { get; set; }
        public string ReferenciaAlternativa { get; set; }
        /// <summary>
        /// IdUnidade and Unidade, like IdGrupo and Grupo, are set independently; nothing here keeps
        /// an id equal to its object's Id.
        /// </summary>
        public int IdUnidade { get; set; }
        public UnidadeDeMedidaDTO Unidade { get; set; }
        public int? IdGrupo { get; set; }
        public GrupoDeEstoqueDTO Grupo { get; set; }
        public int? IdCultura { get; set; }
        /// <summary>
        /// A plain flag with no link to any lot data in this class.
        /// </summary>
        public bool ControlarEstoquePorLote { get; set; }
        public string Tipo { get; set; }
    }
}
