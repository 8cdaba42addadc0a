using ValnoVia.BusinessRules;
using Xunit;

namespace ValnoVia.Tests
{
    public class FreteCalculatorTests
    {
        [Theory]
        [InlineData(30000, 30100, 0.5, 0)]    // gain: nothing to discount
        [InlineData(30000, 29900, 0.5, 0)]    // loss of 100 kg within the 150 kg tolerance
        [InlineData(30000, 29800, 0.5, 50)]   // loss of 200 kg: 50 kg over the tolerance
        public void CalculaPesoBaseDesconto(int origem, int destino, double tolerancia, int esperado)
        {
            Assert.Equal(esperado, FreteCalculator.CalculaPesoBaseDesconto(origem, destino, (decimal)tolerancia));
        }
    }
}
