namespace DataTransfer.Proxy
{
    public class ItemDeImobilizadoProxy
    {
        public int Id { get; set; }
        public int? IdItemPrincipal { get; set; }
        public string Descricao { get; set; }
        public string CodigoDeFrota { get; set; }
    }
}
