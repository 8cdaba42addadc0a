/*
 * Adds an AddItem method to SelectableList that appends one item to the end.
 */
namespace Domain.selectable
{
    public class ExtendedSelectableList : SelectableList
    {
        public void AddItem(SelectableItem item)
        {
            Add(item);
        }
    }
}
