/*
 * Pairs a string Valor with the IdEquivalente it corresponds to.
 */
namespace DataTransfer.DTO
{
    public class EquivalenciaFornecedorDTO
    {
        public string Valor { get; set; }
        public int IdEquivalente { get; set; }
    }
}
