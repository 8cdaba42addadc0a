/*
 * A list of selectable items that can copy itself. Copies get new item objects but still share
 * each item's Objeto reference.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.selectable
{
    public class SelectableList : List<SelectableItem>
    {
        public SelectableList Clone()
        {
            var copia = new SelectableList();
            CloneTo(copia);
            return copia;
        }

        public void CloneTo(SelectableList destino)
        {
            // The items are gathered into a new list before destino is cleared, so CloneTo(this)
            // keeps its own items instead of emptying itself.
            var itens = this.Select(i => new SelectableItem { Id = i.Id, Caption = i.Caption, Objeto = i.Objeto, IsSelected = i.IsSelected }).ToList();
            destino.Clear();
            destino.AddRange(itens);
        }
    }
}
