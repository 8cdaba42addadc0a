namespace DataTransfer.DTO
{
    // One line of a purchase order's budget checks: an item of the order against its company's budget for the crop year.
    public class VerificacaoOrcamentariaDTO
    {
        public string Item { get; set; }
        public decimal ValorOrcado { get; set; }
        public decimal ValorEmOutrasOrdens { get; set; }
        public decimal ValorNestaOrdem { get; set; }
        public decimal Saldo { get; set; }
        public string Situacao { get; set; }
    }
}
