using System.Collections.Generic;
using WebserviceClients.Rest;

namespace Facilities.Caches
{
    public abstract class CacheBase
    {
        public abstract void Carrega();

        // The list a cache keeps, loaded on its first read (Carrega fills the field passed by ref).
        protected List<T> Carregada<T>(ref List<T> lista)
        {
            if (lista == null)
                lock (this)
                    if (lista == null)
                        Carrega();
            return lista;
        }

        protected static List<T> Lista<T>(string rota, params object[] args)
        {
            return RestClient.Get<List<T>>(rota, args) ?? new List<T>();
        }
    }
}
