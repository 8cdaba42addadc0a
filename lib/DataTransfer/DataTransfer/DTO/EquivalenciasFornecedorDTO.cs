/*
 * Holds only the nested Item type, which adds IdFornecedor and Classe to the Valor and
 * IdEquivalente pair; the outer class has no list of its own.
 */
namespace DataTransfer.DTO
{
    public class EquivalenciasFornecedorDTO
    {
        public class Item
        {
            public int IdFornecedor { get; set; }
            public string Classe { get; set; }
            public string Valor { get; set; }
            public int IdEquivalente { get; set; }
        }
    }
}
