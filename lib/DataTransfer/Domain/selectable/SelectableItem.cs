/*
 * One option in a list: a numeric id, a caption, the object it stands for, and whether it is
 * selected.
 */
namespace Domain.selectable
{
    public class SelectableItem
    {
        public int Id { get; set; }
        public string Caption { get; set; }
        public object Objeto { get; set; }
        public bool IsSelected { get; set; }
    }
}
