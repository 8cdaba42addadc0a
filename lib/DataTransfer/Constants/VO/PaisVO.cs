/*
 * Country value with a single static instance, Brasil, which holds its ISO code, the CodigoRfb
 * string and its name.
 */
namespace Constants.VO
{
    public class PaisVO
    {
        public static readonly PaisVO Brasil = new PaisVO("BR", "105", "Brasil");

        private PaisVO(string codigoIso, string codigoRfb, string nome)
        {
            CodigoIso = codigoIso;
            CodigoRfb = codigoRfb;
            Nome = nome;
        }

        public string CodigoIso { get; }
        public string CodigoRfb { get; }
        public string Nome { get; }
    }
}
