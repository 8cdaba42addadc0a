/*
 * Defines the fixed set of ICMS tax situation codes as static instances. Each holds a two-digit
 * code and a display name made of the code, a dash and the description, such as "20 - Com redução
 * de base de cálculo". Situacoes assembles them into the list that callers show or search.
 */
using System.Collections.Generic;

namespace Constants.VO
{
    /// <summary>
    /// The constructor is private and Equals is not overridden, so the fifteen static fields are
    /// the only instances and comparisons are by reference.
    /// </summary>
    public class CstIcmsVO
    {
        public static readonly CstIcmsVO TributadaIntegralmente00 = new CstIcmsVO("00", "Tributada integralmente");
        public static readonly CstIcmsVO TributacaoMonofasica02 = new CstIcmsVO("02", "Tributação monofásica própria sobre combustíveis");
        public static readonly CstIcmsVO SubstituicaoTributaria10 = new CstIcmsVO("10", "Tributada e com cobrança do ICMS por substituição tributária");
        public static readonly CstIcmsVO TributacaoMonofasica15 = new CstIcmsVO("15", "Tributação monofásica própria e com responsabilidade pela retenção sobre combustíveis");
        public static readonly CstIcmsVO BaseReduzida20 = new CstIcmsVO("20", "Com redução de base de cálculo");
        public static readonly CstIcmsVO IsentaOuNaoTributadaST30 = new CstIcmsVO("30", "Isenta ou não tributada e com cobrança do ICMS por substituição tributária");
        public static readonly CstIcmsVO Isenta40 = new CstIcmsVO("40", "Isenta");
        public static readonly CstIcmsVO NaoTributada41 = new CstIcmsVO("41", "Não tributada");
        public static readonly CstIcmsVO Suspensao50 = new CstIcmsVO("50", "Suspensão");
        public static readonly CstIcmsVO Diferimento51 = new CstIcmsVO("51", "Diferimento");
        public static readonly CstIcmsVO TributacaoMonofasica53 = new CstIcmsVO("53", "Tributação monofásica sobre combustíveis com recolhimento diferido");
        public static readonly CstIcmsVO CobradoAnteriormenteST60 = new CstIcmsVO("60", "ICMS cobrado anteriormente por substituição tributária");
        public static readonly CstIcmsVO TributacaoMonofasica61 = new CstIcmsVO("61", "Tributação monofásica sobre combustíveis cobrada anteriormente");
        public static readonly CstIcmsVO BaseReduzidaST70 = new CstIcmsVO("70", "Com redução de base de cálculo e cobrança do ICMS por substituição tributária");
        public static readonly CstIcmsVO Outras90 = new CstIcmsVO("90", "Outras");

        /// <summary>
        /// Nome is derived once here. Codigo stays the bare code string, so "00" keeps its leading
        /// zero.
        /// </summary>
        private CstIcmsVO(string codigo, string descricao)
        {
            Codigo = codigo;
            Nome = codigo + " - " + descricao;
        }

        public string Codigo { get; }
        public string Nome { get; }

        /// <summary>
        /// Builds a new list on each call, in ascending code order. A new static field appears here
        /// only if it is also added to this initializer.
        /// </summary>
        public static List<CstIcmsVO> Situacoes() => new List<CstIcmsVO>
        {
            TributadaIntegralmente00, TributacaoMonofasica02, SubstituicaoTributaria10, TributacaoMonofasica15, BaseReduzida20, IsentaOuNaoTributadaST30, Isenta40,
            NaoTributada41, Suspensao50, Diferimento51, TributacaoMonofasica53, CobradoAnteriormenteST60, TributacaoMonofasica61, BaseReduzidaST70, Outras90
        };
    }
}
