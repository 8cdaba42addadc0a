/*
 * Holds business units in a private subclass that keeps each unit's parent Id, and exposes them
 * only as UnidadeDeNegocioDTO lists.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Facilities.Caches
{
    public class UnidadeDeNegocioCache : CacheBase
    {
        private List<Unidade> unidades;

        public override void Carrega()
        {
            unidades = Lista<Unidade>("ContabilidadeAPI/UnidadesDeNegocio");
        }

        public List<UnidadeDeNegocioDTO> Unidades => Carregada(ref unidades).ToList<UnidadeDeNegocioDTO>();
        /// <summary>
        /// Top-level units are the ones with no parent Id, and each read builds a new list.
        /// </summary>
        public List<UnidadeDeNegocioDTO> UnidadesMaes => Carregada(ref unidades).Where(u => u.IdUnidadeMae == null).ToList<UnidadeDeNegocioDTO>();

        public UnidadeDeNegocioDTO Consulta(int? id)
        {
            // A null Id returns null before the list is read.
            return id == null ? null : Carregada(ref unidades).FirstOrDefault(u => u.Id == id);
        }

        // The record as the server sends it: the DTO plus its parent unit.
        private class Unidade : UnidadeDeNegocioDTO
        {
            public int? IdUnidadeMae { get; set; }
        }
    }
}
