/*
 * Keeps a copy of the source rows and a bindable list showing only the rows whose values pass
 * per-column option lists. GetOptions builds, once per property name, the distinct values as text,
 * all ticked except those the user unticked before. The screen toggles those options and then
 * calls ApplyFilters. ReplaceOriginalData reloads the rows, rebuilds every known option list while
 * keeping unticked values, and reapplies the filters. Values are compared by their ToString text,
 * with null treated as an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.selectable;
using Infra.Type;

namespace Domain.service
{
    public class FilterManager<T>
    {
        private List<T> dados = new List<T>();
        private readonly Dictionary<string, SelectableList> opcoes = new Dictionary<string, SelectableList>();
        // The values the user unticked, per column: they stay unticked over reloads, even while no row holds them.
        private readonly Dictionary<string, HashSet<string>> desmarcados = new Dictionary<string, HashSet<string>>();

        public FilterManager()
        {
        }

        public FilterManager(IEnumerable<T> dados)
        {
            ReplaceOriginalData(dados);
        }

        /// <summary>
        /// The same instance for the manager's whole lifetime, so bindings to it survive reloads
        /// and only its contents change.
        /// </summary>
        public ExtendedBindingList<T> FilteredData { get; } = new ExtendedBindingList<T>();

        public SelectableList GetOptions(string nomeDaPropriedade)
        {
            // Cached per property name. An unknown name throws ArgumentException from propriedade
            // before anything is cached.
            if (!opcoes.TryGetValue(nomeDaPropriedade, out var lista))
            {
                lista = new SelectableList();
                preencheOpcoes(lista, propriedade(nomeDaPropriedade));
                opcoes[nomeDaPropriedade] = lista;
            }
            return lista;
        }

        public void ApplyFilters()
        {
            // Only properties whose options were requested take part in filtering, and a property
            // with every option unticked removes all rows.
            var filtros = opcoes.Select(o => new { Propriedade = propriedade(o.Key), Selecionados = new HashSet<string>(o.Value.Where(i => i.IsSelected).Select(i => i.Caption ?? string.Empty)) }).ToList();
            // Rows the screen added to FilteredData itself (its totals row, a record just included) are not in the
            // data: they stay, after the filtered rows and in their order, whatever the options.
            var acrescentadas = FilteredData.Where(item => !dados.Any(d => ReferenceEquals(d, item))).ToList();
            // A row passes when, for every filtered property, its value text is among the ticked
            // captions. For example, with A ticked and B unticked, a row holding A stays and a row
            // holding B goes.
            FilteredData.Replace(dados.Where(item => filtros.All(f => f.Selecionados.Contains(texto(f.Propriedade, item)))).Concat(acrescentadas).ToList());
        }

        public bool IsFiltered(string nomeDaPropriedade)
        {
            // True only once GetOptions has been called for the name and at least one of its
            // options is unticked.
            return opcoes.TryGetValue(nomeDaPropriedade, out var lista) && lista.Any(i => !i.IsSelected);
        }

        public void ReplaceOriginalData(IEnumerable<T> dados)
        {
            this.dados = dados.ToList();
            foreach (var opcao in opcoes)
                preencheOpcoes(opcao.Value, propriedade(opcao.Key));
            // Clearing first drops the rows the screen added; otherwise ApplyFilters would keep
            // them, along with old rows that are no longer in the data.
            FilteredData.Clear();
            ApplyFilters();
        }

        private void preencheOpcoes(SelectableList lista, PropertyDescriptor propriedade)
        {
            if (!desmarcados.TryGetValue(propriedade.Name, out var naoSelecionados))
                desmarcados[propriedade.Name] = naoSelecionados = new HashSet<string>();
            // Before the list is rebuilt, the current ticks are folded into desmarcados: unticked
            // captions are added and ticked ones removed.
            foreach (var item in lista)
                if (item.IsSelected) naoSelecionados.Remove(item.Caption ?? string.Empty);
                else naoSelecionados.Add(item.Caption ?? string.Empty);
            // Sorted on the raw values with ComparadorDeValores, then turned into text and
            // deduplicated, so the order follows that comparer rather than the text.
            var captions = dados.Select(item => propriedade.GetValue(item)).OrderBy(v => v, Comparer<object>.Create(ComparadorDeValores.Compara)).Select(v => v?.ToString() ?? string.Empty).Distinct().ToList();
            lista.Clear();
            // Ids are just positions in this order. A value is ticked unless its caption was
            // unticked before, so new values appear ticked.
            lista.AddRange(captions.Select((c, i) => new SelectableItem { Id = i, Caption = c, IsSelected = !naoSelecionados.Contains(c) }));
        }

        private static PropertyDescriptor propriedade(string nomeDaPropriedade)
        {
            // Looked up case-sensitively among T's property descriptors; a missing name throws
            // ArgumentException.
            return TypeDescriptor.GetProperties(typeof(T)).Find(nomeDaPropriedade, false) ?? throw new ArgumentException($"Propriedade {nomeDaPropriedade} não encontrada!");
        }

        private static string texto(PropertyDescriptor propriedade, T item)
        {
            return propriedade.GetValue(item)?.ToString() ?? string.Empty;
        }
    }
}
