/*
 * Holds one process-wide instance of each entity cache, created when Cache is first touched, so
 * every caller shares the same loaded lists. Caches also reach one another through these
 * properties; for example, the crop-year cache reads the current year's Id from
 * ParametroDeSistemaCache. Atualiza reloads a chosen set of caches by calling Carrega on each.
 */
using System.Collections.Generic;
using System.Linq;

namespace Facilities.Caches
{
    public static class Cache
    {
        public static AnoAgricolaCache AnoAgricolaCache { get; } = new AnoAgricolaCache();
        public static ClienteFornecedorCache ClienteFornecedorCache { get; } = new ClienteFornecedorCache();
        public static ContaContabilCache ContaContabilCache { get; } = new ContaContabilCache();
        public static EmpresaCache EmpresaCache { get; } = new EmpresaCache();
        public static GrupoDeEstoqueCache GrupoDeEstoqueCache { get; } = new GrupoDeEstoqueCache();
        public static ItemDeEstoqueCache ItemDeEstoqueCache { get; } = new ItemDeEstoqueCache();
        public static ItemDeImobilizadoCache ItemDeImobilizadoCache { get; } = new ItemDeImobilizadoCache();
        public static LocalDeArmazenagemCache LocalDeArmazenagemCache { get; } = new LocalDeArmazenagemCache();
        public static MoedaCache MoedaCache { get; } = new MoedaCache();
        public static MunicipioCache MunicipioCache { get; } = new MunicipioCache();
        public static ParametroDeSistemaCache ParametroDeSistemaCache { get; } = new ParametroDeSistemaCache();
        public static RegraDeContabilizacaoDORNEVOCache RegraDeContabilizacaoDORNEVOCache { get; } = new RegraDeContabilizacaoDORNEVOCache();
        public static TagCache TagCache { get; } = new TagCache();
        public static UnidadeDeMedidaCache UnidadeDeMedidaCache { get; } = new UnidadeDeMedidaCache();
        public static UnidadeDeNegocioCache UnidadeDeNegocioCache { get; } = new UnidadeDeNegocioCache();

        public static void Atualiza(List<CacheBase> caches)
        {
            // Distinct drops repeated entries, so a cache listed twice is reloaded only once. The
            // others reload one after another, in list order, on the calling thread.
            foreach (var cache in caches.Distinct())
                cache.Carrega();
        }
    }
}
