namespace Infra.AlterData
{
    public static class eu
    {
        public const string TextoBusca = "TextoBusca";
        public const string DataInicial = "DataInicial";
        public const string DataFinal = "DataFinal";
    }
}
