/*
 * Holds the system parameters as name and value records and reads one by exact name, either as raw
 * text or converted to bool, int, decimal or a list of ints. A missing parameter gives null as
 * text, false as bool and 0 as a number, so callers cannot tell an absent parameter from one set
 * to false or zero. The vertical and payable properties are named wrappers over these readers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataTransfer.DTO;

namespace Facilities.Caches
{
    public class ParametroDeSistemaCache : CacheBase
    {
        private List<Parametro> parametros;

        public override void Carrega()
        {
            parametros = Lista<Parametro>("AdministracaoAPI/ParametrosDeSistema");
        }

        /// <summary>
        /// The comparison is exact, with case and accents. Any other text, or no parameter at all,
        /// makes both vertical flags false.
        /// </summary>
        public bool IsVerticalAgricola => ValorDeParametro("VERTICAL") == "Agrícola";
        public bool IsVerticalServicos => ValorDeParametro("VERTICAL") == "Serviços";
        public string PadraoParaDataDeEntrada => ValorDeParametro("PADRAO_PARA_DATA_DE_ENTRADA");
        public bool IsAvisarSobreVencimentoDeContasAPagarEmFinalDeSemana => ValorDeParametroAsBool("AVISAR_VENCIMENTO_CONTAS_A_PAGAR_FINAL_DE_SEMANA");
        public bool IsAceitarVencimentosDeContasAPagarEmFinalDeSemana => ValorDeParametroAsBool("ACEITAR_VENCIMENTO_CONTAS_A_PAGAR_FINAL_DE_SEMANA");

        // The cached instance itself: callers write Valor and TimeStamp into it.
        public ParametroDeSistemaDTO Consulta(string nome)
        {
            return Carregada(ref parametros).FirstOrDefault(p => p.Nome == nome);
        }

        public string ValorDeParametro(string nome)
        {
            return Consulta(nome)?.Valor;
        }

        public bool ValorDeParametroAsBool(string nome)
        {
            return Consulta(nome)?.ValorAsBool ?? false;
        }

        public int ValorDeParametroAsInt(string nome)
        {
            // Parses with the invariant culture and integer style: "12" gives 12, while "12.0",
            // "abc" or a missing parameter give 0.
            return int.TryParse(ValorDeParametro(nome), NumberStyles.Integer, CultureInfo.InvariantCulture, out var valor) ? valor : 0;
        }

        public decimal ValorDeParametroAsDecimal(string nome)
        {
            // Commas become dots before invariant parsing, so "1,5" and "1.5" both give 1.5.
            // Anything unparsable gives 0.
            return decimal.TryParse(ValorDeParametro(nome)?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var valor) ? valor : 0m;
        }

        // A list written as "1,2,5" (commas, semicolons or spaces).
        public List<int> ValorDeParametroAsIntList(string nome)
        {
            // Empty pieces are dropped, so "1, 2;;5" gives 1, 2 and 5, and a missing parameter
            // gives an empty list. A piece that is not an integer makes int.Parse throw.
            return (ValorDeParametro(nome) ?? string.Empty).Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(v => int.Parse(v, CultureInfo.InvariantCulture)).ToList();
        }

        // The record as the server sends it: the DTO plus the parameter's name.
        private class Parametro : ParametroDeSistemaDTO
        {
            public string Nome { get; set; }
        }
    }
}
