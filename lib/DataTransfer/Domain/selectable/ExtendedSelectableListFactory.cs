/*
 * Turns any sequence into a selectable list. Reflection reads an Id property and takes as caption
 * the first of Nome, Descricao or Abreviatura whose value is not null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.selectable
{
    public class ExtendedSelectableListFactory
    {
        public ExtendedSelectableList Create<T>(IEnumerable<T> itens, List<int> idsSelecionados = null)
        {
            var lista = new ExtendedSelectableList();
            foreach (var item in itens)
            {
                // A missing or null Id becomes 0, and Convert.ToInt32 throws on values it cannot
                // convert, such as non-numeric text.
                var id = System.Convert.ToInt32(valor(item, "Id") ?? 0);
                var caption = (valor(item, "Nome") ?? valor(item, "Descricao") ?? valor(item, "Abreviatura"))?.ToString();
                // An item is selected only when its id appears in idsSelecionados, so a null list
                // selects nothing.
                lista.AddItem(new SelectableItem { Id = id, Caption = caption, Objeto = item, IsSelected = idsSelecionados != null && idsSelecionados.Contains(id) });
            }
            return lista;
        }

        private static object valor(object item, string nomeDaPropriedade)
        {
            // Matches property names case-sensitively and skips indexers; a null item, or an item
            // without the property, gives null.
            return item?.GetType().GetProperties().FirstOrDefault(p => p.Name == nomeDaPropriedade && p.GetIndexParameters().Length == 0)?.GetValue(item);
        }
    }
}
