/*
 * Holds all storage locations plus the Ids that the signed-in user may use, and filters the first
 * list by the second.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Facilities.classes;

namespace Facilities.Caches
{
    public class LocalDeArmazenagemCache : CacheBase
    {
        private List<LocalDeArmazenagemDTO> locais;
        private List<int> idsPermitidos;

        public override void Carrega()
        {
            // Login.IdUsuario reads Login.Usuario, so Login.Entra must have run before this load.
            idsPermitidos = Lista<int>("EstoquesAPI/LocaisDeArmazenagem/IdsPermitidos", Login.IdUsuario);
            locais = Lista<LocalDeArmazenagemDTO>("EstoquesAPI/LocaisDeArmazenagem");
        }

        // The locations the signed-in user may use.
        public List<LocalDeArmazenagemDTO> LocaisPermitidos
        {
            get
            {
                var todos = Carregada(ref locais);
                // A location whose Id is not in idsPermitidos is left out here, although Consulta
                // still finds it by Id.
                return todos.Where(l => idsPermitidos.Contains(l.Id)).ToList();
            }
        }

        public LocalDeArmazenagemDTO Consulta(int? id)
        {
            return id == null ? null : Carregada(ref locais).FirstOrDefault(l => l.Id == id);
        }
    }
}
