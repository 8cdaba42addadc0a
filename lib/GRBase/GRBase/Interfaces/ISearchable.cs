/*
 * Lets a search box read and write a view model's search text.
 */
namespace GRBase.Interfaces
{
    public interface ISearchable
    {
        string TextToSearch { get; set; }
    }
}
