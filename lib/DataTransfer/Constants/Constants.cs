/*
 * Groups fixed option lists and small lookups used across the program: search fields for supplier
 * invoices, purchase destinations, billing forms, priority levels, withheld tax names, entry-date
 * defaults, and a code that compares two state abbreviations. Every list property builds a new
 * list on each read, so callers may sort or trim their copy without affecting anyone else. The
 * search-field entries inside those lists are shared static instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Constants.VO;

namespace Constants
{
    public static class Constants
    {
        public static class CamposDeBuscaDeNotasFiscaisDeFornecedores
        {
            private static readonly CampoDeBuscaVO NumeroDaNota = new CampoDeBuscaVO("Número da nota");
            private static readonly CampoDeBuscaVO NomeDoFornecedor = new CampoDeBuscaVO("Nome do fornecedor");
            private static readonly CampoDeBuscaVO CnpjCpfDoFornecedor = new CampoDeBuscaVO("CNPJ/CPF do fornecedor");
            private static readonly CampoDeBuscaVO ChaveDeAcesso = new CampoDeBuscaVO("Chave de acesso");
            private static readonly CampoDeBuscaVO NumeroDaOrdemDeCompra = new CampoDeBuscaVO("Número da ordem de compra");
            private static readonly CampoDeBuscaVO NumeroDaOrdemDeServico = new CampoDeBuscaVO("Número da OS");

            /// <summary>
            /// Campos holds only the first four fields. The two order-number fields appear only in
            /// CamposDORNEVO.
            /// </summary>
            public static List<CampoDeBuscaVO> Campos => new List<CampoDeBuscaVO> { NumeroDaNota, NomeDoFornecedor, CnpjCpfDoFornecedor, ChaveDeAcesso };

            public static List<CampoDeBuscaVO> CamposDORNEVO => new List<CampoDeBuscaVO> { NumeroDaNota, NomeDoFornecedor, CnpjCpfDoFornecedor, ChaveDeAcesso, NumeroDaOrdemDeCompra, NumeroDaOrdemDeServico };

            /// <summary>
            /// Lookup runs over the full six-field list and compares Nome with ordinal,
            /// case-sensitive equality, so it also resolves deserialized copies. A null or unknown
            /// name returns null. The result is the shared static instance, and Nome has a public
            /// setter, so changing it alters every later lookup.
            /// </summary>
            public static CampoDeBuscaVO Campo(string nome) => nome == null ? null : CamposDORNEVO.FirstOrDefault(c => c.Nome == nome);
        }

        public static class DestinosDeCompras
        {
            public static List<string> Destinos => new List<string> { "Estoque", "Consumo", "Imobilizado", "Manutenção preventiva de ativo fixo", "Manutenção corretiva de ativo fixo" };
        }

        public static class FormasDeCobranca
        {
            public static List<string> Opcoes => new List<string> { "Não especificado", "Boleto", "Boleto instr. cart.", "Depósito em conta", "PIX", "Cheque", "Dinheiro", "Débito automático" };
        }

        public static class NivelDePrioridade
        {
            public static List<string> Niveis => new List<string> { "Baixa", "Normal", "Alta", "Urgente" };
        }

        public static class NomeDeImposto
        {
            public static List<string> NomesDeImpostosComRetencao => new List<string> { "IRPJ", "PIS", "COFINS", "CSLL", "INSS" };
        }

        public static class PadroesParaDataDeEntrada
        {
            public static List<string> Valores => new List<string> { "Data corrente", "Data de emissão" };
        }

        public static class Procedencias
        {
            /// <summary>
            /// Both abbreviations are trimmed and compared ignoring case. For example, ("sp ",
            /// "SP") gives 1, ("SP", "RJ") gives 2, and an origin of "EX" gives 3 whatever the
            /// destination. Two nulls compare equal and give 1, while a null origin with a non-null
            /// destination gives 2.
            /// </summary>
            public static int Procedencia(string siglaUfOrigem, string siglaUfDestino)
            {
                if (string.Equals(siglaUfOrigem?.Trim(), "EX", StringComparison.OrdinalIgnoreCase)) return 3;
                return string.Equals(siglaUfOrigem?.Trim(), siglaUfDestino?.Trim(), StringComparison.OrdinalIgnoreCase) ? 1 : 2;
            }
        }

        public class Variavel
        {
            public string Nome { get; set; }
            public string Descricao { get; set; }
        }
    }
}
