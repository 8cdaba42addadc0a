/*
 * Tag association made of a label and a required flag.
 */
namespace DataTransfer.DTO
{
    public class AssociacaoDeTagDTO
    {
        public string Rotulo { get; set; }
        public bool Obrigatorio { get; set; }
    }
}
