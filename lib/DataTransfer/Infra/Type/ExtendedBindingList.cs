using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Infra.Type
{
    public class ExtendedBindingList<T> : BindingList<T>
    {
        /// <summary>
        /// Holds every item in sorted order, including those the current search hides; the visible
        /// list is always a subset of it, in the same order.
        /// </summary>
        private readonly List<T> todos = new List<T>();
        private bool reconstruindo;
        private bool temUltimoAdicionado;
        /// <summary>
        /// Remembered item for the pinned last row, which counts only while temUltimoAdicionado is
        /// true.
        /// </summary>
        private T ultimoAdicionado;
        private string textoDeBusca;
        private bool ordenada;
        private PropertyDescriptor propriedadeDeOrdenacao;
        private ListSortDirection direcaoDeOrdenacao;

        public ExtendedBindingList()
        {
        }

        public ExtendedBindingList(IEnumerable<T> itens)
        {
            foreach (var item in itens.ToList())
                Add(item);
        }

        /// <summary>
        /// Returns -1 when the list is empty, and it counts only visible items.
        /// </summary>
        public int LastIndex => Count - 1;

        /// <summary>
        /// The only path that pins a row; Add and Insert never do.
        /// </summary>
        public void AddItem(T item)
        {
            Add(item);
            ultimoAdicionado = item;
            temUltimoAdicionado = true;
        }

        public void InsertNewItem(int indice, T item)
        {
            Insert(indice, item);
        }

        public void RemoveItem(T item)
        {
            Remove(item);
        }

        public void ClearAll()
        {
            Clear();
        }

        /// <summary>
        /// Clear resets the search, the sort flag and the pinned row, so the new items all show in
        /// their given order. Events stay off while the items are refilled, then one reset is
        /// raised.
        /// </summary>
        public void Replace(IEnumerable<T> itens)
        {
            var novos = itens.ToList();
            var notifica = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            try
            {
                Clear();
                foreach (var item in novos)
                    Add(item);
            }
            finally
            {
                RaiseListChangedEvents = notifica;
            }
            ResetBindings();
        }

        /// <summary>
        /// Calling this twice on the same property flips ascending to descending. Any other
        /// property, or a third call after descending, starts ascending again. An unknown property
        /// name throws ArgumentException.
        /// </summary>
        public void Sort(string nomeDaPropriedade)
        {
            var propriedade = TypeDescriptor.GetProperties(typeof(T)).Find(nomeDaPropriedade, false);
            if (propriedade == null) throw new ArgumentException($"Propriedade {nomeDaPropriedade} não encontrada!");
            var direcao = propriedadeDeOrdenacao != null && propriedadeDeOrdenacao.Name == propriedade.Name && direcaoDeOrdenacao == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            ApplySortCore(propriedade, direcao);
        }

        /// <summary>
        /// A null or empty text shows every item; the search stays active until Clear or ClearAll.
        /// </summary>
        public void Search(string texto)
        {
            textoDeBusca = texto;
            reconstroi();
        }

        protected override bool SupportsSortingCore => true;
        protected override bool IsSortedCore => ordenada;
        protected override PropertyDescriptor SortPropertyCore => propriedadeDeOrdenacao;
        protected override ListSortDirection SortDirectionCore => direcaoDeOrdenacao;

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            var fixo = linhaFixa();
            var corpo = fixo ? todos.Take(todos.Count - 1).ToList() : todos.ToList();
            var comparador = Comparer<object>.Create(ComparadorDeValores.Compara);
            var ordenados = direction == ListSortDirection.Ascending
                ? corpo.OrderBy(i => prop.GetValue(i), comparador).ToList()
                : corpo.OrderByDescending(i => prop.GetValue(i), comparador).ToList();
            if (fixo) ordenados.Add(todos[todos.Count - 1]);
            todos.Clear();
            todos.AddRange(ordenados);
            propriedadeDeOrdenacao = prop;
            direcaoDeOrdenacao = direction;
            ordenada = true;
            reconstroi();
        }

        protected override void RemoveSortCore()
        {
            ordenada = false;
        }

        protected override void InsertItem(int index, T item)
        {
            if (!reconstruindo)
            {
                if (index >= Count)
                    todos.Add(item);
                else
                    todos.Insert(Math.Max(0, todos.IndexOf(this[index])), item);
            }
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            if (!reconstruindo) todos.Remove(this[index]);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            if (!reconstruindo)
            {
                var posicao = todos.IndexOf(this[index]);
                if (posicao >= 0) todos[posicao] = item;
            }
            base.SetItem(index, item);
        }

        /// <summary>
        /// A user clear resets the master list, the search, the pinned row and the sort flag.
        /// During a rebuild it only empties the view.
        /// </summary>
        protected override void ClearItems()
        {
            if (!reconstruindo)
            {
                todos.Clear();
                textoDeBusca = null;
                temUltimoAdicionado = false;
                ultimoAdicionado = default(T);
                ordenada = false;
            }
            base.ClearItems();
        }

        private bool linhaFixa()
        {
            return temUltimoAdicionado && todos.Count > 0 && EqualityComparer<T>.Default.Equals(todos[todos.Count - 1], ultimoAdicionado);
        }

        /// <summary>
        /// Reads the pinned state before clearing so the last row is re-added even when it fails
        /// the search. The finally block restores the flag and event setting if Add throws.
        /// </summary>
        private void reconstroi()
        {
            var fixo = linhaFixa();
            var notifica = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            reconstruindo = true;
            try
            {
                Clear();
                for (var i = 0; i < todos.Count; i++)
                    if ((fixo && i == todos.Count - 1) || contem(todos[i], textoDeBusca))
                        Add(todos[i]);
            }
            finally
            {
                reconstruindo = false;
                RaiseListChangedEvents = notifica;
            }
            ResetBindings();
        }

        /// <summary>
        /// Matches when any public, readable, non-indexed property holding a string or value type
        /// contains the text, ignoring case in the current culture. Properties holding other
        /// reference types are never searched.
        /// </summary>
        private static bool contem(T item, string texto)
        {
            if (string.IsNullOrEmpty(texto)) return true;
            if (item == null) return false;
            foreach (var propriedade in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!propriedade.CanRead || propriedade.GetIndexParameters().Length > 0) continue;
                var valor = propriedade.GetValue(item);
                if (valor != null && (valor is string || valor.GetType().IsValueType) && valor.ToString().IndexOf(texto, StringComparison.CurrentCultureIgnoreCase) >= 0) return true;
            }
            return false;
        }
    }

    // Orders column values: nulls first, text ignoring case, same-type comparables by their own order, else by text.
    internal static class ComparadorDeValores
    {
        /// <summary>
        /// Values of the same type use their own ordering, so 10 sorts after 9 as an int. An int
        /// and a long differ in type and fall back to text, where 10 sorts before 9.
        /// </summary>
        public static int Compara(object a, object b)
        {
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            if (a is string textoA && b is string textoB) return string.Compare(textoA, textoB, StringComparison.CurrentCultureIgnoreCase);
            if (a is IComparable comparavel && a.GetType() == b.GetType()) return comparavel.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
