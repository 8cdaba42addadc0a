/*
 * Keeps grid column preferences per form. Salva stores a list of Coluna in a locked session
 * dictionary and persists it as JSON through Login.SetPreferencia. Consulta asks
 * Login.GetPreferencia only on a form's first request and serves the dictionary afterwards.
 * AplicaPreferencias reads that list and pushes visibility, width and display order onto the
 * matching WinForms columns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Facilities.classes
{
    // Column visibility, order and width per form, kept as a user preference (JSON) and cached for the session.
    public static class PreferenciasDeColunasCache
    {
        private static readonly Dictionary<string, List<Coluna>> cache = new Dictionary<string, List<Coluna>>();

        public static void AplicaPreferencias(string nomeDoFormulario, DataGridViewColumnCollection colunas)
        {
            // Saved entries are applied in ascending Ordem, so each DisplayIndex is set after the
            // lower positions already are; saved orders 0, 1, 2 give the columns that exact
            // sequence. Entries whose Name no longer exists in the grid are skipped.
            foreach (var salva in Consulta(nomeDoFormulario).OrderBy(c => c.Ordem))
            {
                var coluna = colunas.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Name == salva.Nome);
                if (coluna == null) continue;
                coluna.Visible = salva.Visivel;
                // Only columns not sized automatically take the saved width; the double is
                // truncated, so 120.7 becomes 120.
                if (salva.Largura > 0 && coluna.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.None) coluna.Width = (int)salva.Largura;
                // A DisplayIndex outside 0 to Count-1 is not assigned, so an order saved for a
                // grid with more columns is ignored here.
                if (salva.Ordem >= 0 && salva.Ordem < colunas.Count) coluna.DisplayIndex = salva.Ordem;
            }
        }

        internal static void Salva(string nomeDoFormulario, DataGridViewColumnCollection colunas)
        {
            Salva(nomeDoFormulario, colunas.Cast<DataGridViewColumn>().Select(c => new Coluna { Nome = c.Name, Visivel = c.Visible, Ordem = c.DisplayIndex, Largura = c.Width }).ToList());
        }

        internal static void Salva(string nomeDoFormulario, List<Coluna> colunas)
        {
            lock (cache)
                cache[nomeDoFormulario] = colunas;
            Login.SetPreferencia(Chave(nomeDoFormulario), JsonConvert.SerializeObject(colunas));
        }

        private static List<Coluna> Consulta(string nomeDoFormulario)
        {
            lock (cache)
            {
                if (!cache.TryGetValue(nomeDoFormulario, out var colunas))
                {
                    var texto = Login.GetPreferencia(Chave(nomeDoFormulario));
                    // With no stored preference the list is empty; that empty list is cached too,
                    // so the store is not asked again this session.
                    colunas = texto == null ? new List<Coluna>() : JsonConvert.DeserializeObject<List<Coluna>>(texto);
                    cache[nomeDoFormulario] = colunas;
                }
                return colunas;
            }
        }

        private static string Chave(string nomeDoFormulario) => "COLUNAS_" + nomeDoFormulario;

        internal class Coluna
        {
            public string Nome { get; set; }
            public bool Visivel { get; set; }
            public int Ordem { get; set; }
            public double Largura { get; set; }
        }
    }
}
