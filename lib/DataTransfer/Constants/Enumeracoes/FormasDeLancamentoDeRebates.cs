/*
 * Two-value enum in which Desconto is the default zero value.
 */
namespace Constants.Enumeracoes
{
    public enum FormasDeLancamentoDeRebates
    {
        Desconto,
        Faturamento
    }
}
