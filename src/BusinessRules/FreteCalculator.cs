using System;

namespace ValnoVia.BusinessRules
{
    public class FreteCalculator
    {
        public static decimal CalculaPesoBaseDesconto(Int32 pesoOrigem, Int32 pesoDestino, decimal percentagemDeTolerancia)
        {
            return new FreteCalculator().calculaPesoBaseDesconto(pesoOrigem, pesoDestino, percentagemDeTolerancia);
        }

        private decimal calculaPesoBaseDesconto(Int32 pesoOrigem, Int32 pesoDestino, decimal percentagemDeTolerancia)
        {
            var difPesoKG = pesoOrigem - pesoDestino;
            // A destination weight above the origin weight means no loss, so the result is zero.
            if (difPesoKG < 0)
            {
                return decimal.Zero;
            }

            // Tolerance is a percentage of the origin weight, rounded to two decimals; for
            // example, 1000 kg at 0.5 gives 5.00.
            var percentBase = decimal.Round(pesoOrigem * (percentagemDeTolerancia / 100), 2);

            if (difPesoKG < percentBase)
            {
                return decimal.Zero;
            }

            // Only the loss beyond tolerance counts: 1000 and 990 give 10 - 5.00 = 5.00.
            return difPesoKG - percentBase;
        }
    }
}
