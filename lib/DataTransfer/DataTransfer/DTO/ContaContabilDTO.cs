/*
 * Carries an accounting account's id, reduced code, name, classification, level and the
 * ExigeCentroDeCustos and ExigeUnidadeDeNegocios flags.
 */
namespace DataTransfer.DTO
{
    public class ContaContabilDTO
    {
        public int Id { get; set; }
        public int CodigoReduzido { get; set; }
        public string Nome { get; set; }
        public string Classificacao { get; set; }
        public int Grau { get; set; }
        public bool ExigeCentroDeCustos { get; set; }
        public bool ExigeUnidadeDeNegocios { get; set; }
    }
}
