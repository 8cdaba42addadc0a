/*
 * A cost center: id, name and an optional unit id.
 */
namespace Domain.entity
{
    public class CentroDeCusto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int? IdUnidade { get; set; }
    }
}
