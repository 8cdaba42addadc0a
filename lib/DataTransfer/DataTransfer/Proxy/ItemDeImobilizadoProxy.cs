/*
 * A flat asset-item row: its id, an optional parent item id, description, fleet code, work unit,
 * and whether it consumes fuel.
 */
namespace DataTransfer.Proxy
{
    public class ItemDeImobilizadoProxy
    {
        public int Id { get; set; }
        public int? IdItemPrincipal { get; set; }
        public string Descricao { get; set; }
        public string CodigoDeFrota { get; set; }
        public string UnidadeDeTrabalho { get; set; }
        public bool ConsomeCombustivel { get; set; }
    }
}
