using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Facilities.Caches
{
    // The accounting rules of the DORNEVO fleet customization, kept as the server sends them.
    public class RegraDeContabilizacaoDORNEVOCache : CacheBase
    {
        private List<JObject> regras;

        public override void Carrega()
        {
            regras = Lista<JObject>("ContabilidadeAPI/RegrasDeContabilizacaoDORNEVO");
        }
    }
}
