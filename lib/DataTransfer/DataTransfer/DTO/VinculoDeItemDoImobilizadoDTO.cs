/*
 * Links a destination text to an asset item id and carries that item's fleet code, description,
 * specialty, work unit and hour-meter reading.
 */
namespace DataTransfer.DTO
{
    public class VinculoDeItemDoImobilizadoDTO
    {
        public string Destino { get; set; }
        public int IdItemDeImobilizado { get; set; }
        public string CodigoDeFrota { get; set; }
        public string Descricao { get; set; }
        public string Especialidade { get; set; }
        public string UnidadeDeTrabalho { get; set; }
        public decimal LeituraHorimetro { get; set; }
    }
}
