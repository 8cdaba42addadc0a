// Stand-in for the ERP server's REST client: every route is answered in process by the handlers of
// namespace Servidor (methods marked [Rota]) over the in-memory store Servidor.Banco.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Servidor;

namespace WebserviceClients.Rest
{
    public static class RestClient
    {
        private static readonly Dictionary<string, MethodInfo> rotas = tipos()
            .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            .Where(m => m.GetCustomAttribute<RotaAttribute>() != null)
            .ToDictionary(m => m.GetCustomAttribute<RotaAttribute>().Nome, StringComparer.OrdinalIgnoreCase);

        // Under Mono the WPF stand-ins of this assembly can't be loaded: the routes are read from the other types.
        private static IEnumerable<Type> tipos()
        {
            try { return typeof(Banco).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        public static T Get<T>(string rota, params object[] args)
        {
            return Banco.Chama<T>(() => Executa(rota, args ?? new object[] { null }));
        }

        public static T Post<T>(string rota, object corpo)
        {
            return Banco.Chama<T>(() => Executa(rota, new[] { corpo }));
        }

        public static void Post(string rota, object corpo)
        {
            Post<object>(rota, corpo);
        }

        private static object Executa(string rota, object[] args)
        {
            if (!rotas.TryGetValue(rota.TrimEnd('/'), out var metodo))
                throw new Exception("Rota não encontrada: " + rota);
            var parametros = metodo.GetParameters();
            var valores = parametros.Select((p, i) => i < args.Length && args[i] != null
                ? JToken.FromObject(args[i], Banco.Serializador).ToObject(p.ParameterType, Banco.Serializador)
                : (p.HasDefaultValue ? p.DefaultValue : null)).ToArray();
            try
            {
                return metodo.Invoke(null, valores);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
