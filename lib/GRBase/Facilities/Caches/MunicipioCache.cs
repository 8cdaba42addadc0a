/*
 * Holds municipalities in a private subclass that keeps the IBGE code sent by the server, and
 * exposes them only as MunicipioDTO.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Facilities.Caches
{
    public class MunicipioCache : CacheBase
    {
        private List<Municipio> municipios;

        public override void Carrega()
        {
            municipios = Lista<Municipio>("AdministracaoAPI/Municipios");
        }

        /// <summary>
        /// Returns a new list on every read, so changes to it never reach the cache.
        /// </summary>
        public List<MunicipioDTO> Municipios => Carregada(ref municipios).ToList<MunicipioDTO>();

        public MunicipioDTO Consulta(int id)
        {
            return Carregada(ref municipios).FirstOrDefault(m => m.Id == id);
        }

        public MunicipioDTO ConsultaPeloCodigoDoIBGE(string codigoIbge)
        {
            // The argument is trimmed before comparing, but the stored codes are compared exactly
            // as they are.
            return Carregada(ref municipios).FirstOrDefault(m => m.CodigoDoIBGE == codigoIbge?.Trim());
        }

        // The record as the server sends it: the DTO plus its IBGE code.
        private class Municipio : MunicipioDTO
        {
            public string CodigoDoIBGE { get; set; }
        }
    }
}
