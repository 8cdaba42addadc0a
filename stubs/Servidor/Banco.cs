// Part of the stand-in for the ERP server: the in-memory store, seeded at first use from dados/*.json
// (one file per data set). Every call runs under one lock and its reply makes a JSON round-trip,
// so no caller holds an instance of the store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Servidor
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RotaAttribute : Attribute
    {
        public string Nome { get; }
        public RotaAttribute(string nome) { Nome = nome; }
    }

    public static class Banco
    {
        private static readonly object trava = new object();
        private static readonly Dictionary<string, IList> conjuntos = new Dictionary<string, IList>();
        public static readonly JsonSerializer Serializador = JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });

        public static string PastaDeDados { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dados");

        public static T Chama<T>(Func<object> chamada)
        {
            lock (trava)
                return Copia<T>(chamada());
        }

        public static T Copia<T>(object valor)
        {
            if (valor == null) return default(T);
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(valor));
        }

        public static List<T> Conjunto<T>(string nome)
        {
            lock (trava)
            {
                if (!conjuntos.TryGetValue(nome, out var lista))
                {
                    var arquivo = Path.Combine(PastaDeDados, nome + ".json");
                    lista = File.Exists(arquivo) ? JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(arquivo)) : new List<T>();
                    conjuntos[nome] = lista;
                }
                return (List<T>)lista;
            }
        }

        public static int NovoId<T>(List<T> lista, Func<T, int> id)
        {
            return lista.Count == 0 ? 1 : lista.Max(id) + 1;
        }

        public static byte[] NovoTimeStamp()
        {
            return BitConverter.GetBytes(DateTime.Now.Ticks);
        }

        public static void Reinicia()
        {
            lock (trava)
                conjuntos.Clear();
        }
    }
}
