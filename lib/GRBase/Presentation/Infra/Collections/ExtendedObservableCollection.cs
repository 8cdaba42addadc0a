/*
 * Extends ObservableCollection with an insert that clamps its index and an in-place sort by a
 * property named at run time. Sort first computes the target order in a separate list. It then
 * moves each item into its slot with Move, so bound views see move notifications rather than a
 * rebuilt list. compara decides how two property values order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Presentation.Infra.Collections
{
    public class ExtendedObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Is -1 when the collection is empty.
        /// </summary>
        public int LastIndex => Count - 1;

        public void AddItem(T item)
        {
            Add(item);
        }

        public void InsertNewItem(int indice, T item)
        {
            // The index is clamped to 0..Count. For example, with Count 3, indice 7 inserts at 3
            // (an append) and indice -2 inserts at 0.
            Insert(Math.Max(0, Math.Min(indice, Count)), item);
        }

        public void Sort(string nomeDaPropriedade, ListSortDirection direcao)
        {
            // Find is called with ignoreCase false, so the name must match the property's case
            // exactly. An unknown name throws before any item moves.
            var propriedade = TypeDescriptor.GetProperties(typeof(T)).Find(nomeDaPropriedade, false)
                ?? throw new ArgumentException($"Propriedade {nomeDaPropriedade} não encontrada!");
            // The comparer is applied to the property values read through the descriptor, not to
            // the items themselves.
            var comparador = Comparer<object>.Create(compara);
            // OrderBy and OrderByDescending are stable, so items with equal keys keep their
            // current relative order.
            var ordenados = direcao == ListSortDirection.Ascending
                ? this.OrderBy(i => propriedade.GetValue(i), comparador).ToList()
                : this.OrderByDescending(i => propriedade.GetValue(i), comparador).ToList();
            // Each pass puts ordenados[i] at position i. Positions before i already hold their
            // final items, so Move only takes an item from i or later.
            for (var i = 0; i < ordenados.Count; i++)
            {
                var atual = IndexOf(ordenados[i]);
                if (atual != i) Move(atual, i);
            }
        }

        // Nulls first, text ignoring case, comparable values of one type by their own order.
        private static int compara(object a, object b)
        {
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            if (a is string sa && b is string sb) return string.Compare(sa, sb, StringComparison.CurrentCultureIgnoreCase);
            // Only values of exactly the same type use CompareTo. Mixed types, such as an int 5
            // and a long 3, fall through to text comparison of "5" and "3".
            if (a.GetType() == b.GetType() && a is IComparable ca) return ca.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
