using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Facilities.Caches
{
    public class GrupoDeEstoqueCache : CacheBase
    {
        private List<GrupoDeEstoqueDTO> grupos;

        public override void Carrega()
        {
            grupos = Lista<GrupoDeEstoqueDTO>("EstoquesAPI/GruposDeEstoque");
        }

        // GrupoDeEstoqueDTO carries no active flag: the groups in the store are the active ones.
        public List<GrupoDeEstoqueDTO> GruposAtivos => Carregada(ref grupos).ToList();

        public GrupoDeEstoqueDTO Consulta(int? id)
        {
            return id == null ? null : Carregada(ref grupos).FirstOrDefault(g => g.Id == id);
        }
    }
}
