/*
 * Filters NFe summaries by company and an optional receipt period. Clona creates an empty instance
 * and fills it through the static Copia, which rebuilds the period so the copy shares no object
 * with the source.
 */
namespace DataTransfer.DTO
{
    public class FiltroResumosNFesDTO
    {
        public int IdEmpresa { get; set; }
        public BasicPeriodoDTO PeriodoDeRecebimento { get; set; }
        public FiltroResumosNFesDTO Clona()
        {
            var copia = new FiltroResumosNFesDTO();
            Copia(this, copia);
            return copia;
        }
        /// <summary>
        /// Both arguments must be non-null; a null PeriodoDeRecebimento stays null, otherwise its
        /// four fields are copied into a new BasicPeriodoDTO.
        /// </summary>
        public static void Copia(FiltroResumosNFesDTO origem, FiltroResumosNFesDTO destino)
        {
            destino.IdEmpresa = origem.IdEmpresa;
            destino.PeriodoDeRecebimento = origem.PeriodoDeRecebimento == null ? null : new BasicPeriodoDTO
            {
                DataInicial = origem.PeriodoDeRecebimento.DataInicial,
                DataFinal = origem.PeriodoDeRecebimento.DataFinal,
                ConsiderarDataInicial = origem.PeriodoDeRecebimento.ConsiderarDataInicial,
                ConsiderarDataFinal = origem.PeriodoDeRecebimento.ConsiderarDataFinal
            };
        }
    }
}
