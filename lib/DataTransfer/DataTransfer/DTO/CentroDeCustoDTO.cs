/*
 * Cost center id and name, where IdUnidade may be null.
 */
namespace DataTransfer.DTO
{
    public class CentroDeCustoDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int? IdUnidade { get; set; }
    }
}
