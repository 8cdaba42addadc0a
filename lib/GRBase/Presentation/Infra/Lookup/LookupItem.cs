namespace Presentation.Infra.Lookup
{
    // An entry of a LookupTextBox's list: the id it selects and the text it shows.
    public class LookupItem
    {
        public LookupItem(int id, string descricao)
        {
            Id = id;
            Descricao = descricao;
        }

        public int Id { get; }
        public string Descricao { get; }

        public override string ToString() => Descricao;
    }
}
