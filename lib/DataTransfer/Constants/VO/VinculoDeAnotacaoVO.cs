/*
 * Annotation link kinds. Only NotaFiscalDeFornecedor exists, with Id 1, and the private
 * constructor allows no others.
 */
namespace Constants.VO
{
    public class VinculoDeAnotacaoVO
    {
        public static readonly VinculoDeAnotacaoVO NotaFiscalDeFornecedor = new VinculoDeAnotacaoVO(1);

        private VinculoDeAnotacaoVO(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }
}
