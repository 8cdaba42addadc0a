/*
 * Pairs an origin weight reading with a destination one, each holding gross, tare and net as whole
 * numbers, plus an optional sync type code.
 */
namespace DataTransfer.DTO
{
    public class PesoTransportadoDTO
    {
        public int? TipoDeSincronizacao { get; set; }
        public PesoTransportadoDTO.PesoDTO PesoOrigem { get; set; }
        public PesoTransportadoDTO.PesoDTO PesoDestino { get; set; }
        public class PesoDTO
        {
            public int PesoBruto { get; set; }
            public int Tara { get; set; }
            public int PesoLiquido { get; set; }
        }
    }
}
