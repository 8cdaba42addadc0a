/*
 * Defines the fourteen kinds of entry as static instances, each with an id, a name and two flags.
 * Tipos lists them, and Tipo resolves a stored id back to its instance so callers can read the
 * flags of a saved entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    public class TipoDeEntradaVO
    {
        /// <summary>
        /// The two booleans are, in order, IsDebitoAutomatico and IsCompativelComOrdemDeCompra. The
        /// first is true for ids 4, 5, 6, 7 and 9, the second for ids 1, 7, 8 and 10, and only id 7
        /// has both.
        /// </summary>
        public static readonly TipoDeEntradaVO Compra = new TipoDeEntradaVO(1, "Compra", false, true);
        public static readonly TipoDeEntradaVO OutrasEntradas = new TipoDeEntradaVO(2, "Outras entradas", false, false);
        public static readonly TipoDeEntradaVO Bonificacao = new TipoDeEntradaVO(3, "Bonificação", false, false);
        public static readonly TipoDeEntradaVO DevolucaoDeVenda = new TipoDeEntradaVO(4, "Devolução de venda", true, false);
        public static readonly TipoDeEntradaVO RemessaOuTransferencia = new TipoDeEntradaVO(5, "Remessa ou transferência", true, false);
        public static readonly TipoDeEntradaVO RemessaOuTransferenciaContabilizavel = new TipoDeEntradaVO(6, "Remessa ou transferência contabilizável", true, false);
        public static readonly TipoDeEntradaVO RecebimentoDeCompraJaFaturada = new TipoDeEntradaVO(7, "Recebimento de compra já faturada", true, true);
        public static readonly TipoDeEntradaVO CompraComCFePosteriorEmissaoDeNF = new TipoDeEntradaVO(8, "Compra com CF e posterior emissão de NF", false, true);
        public static readonly TipoDeEntradaVO AcobertamentoDeCF = new TipoDeEntradaVO(9, "Acobertamento de CF", true, false);
        public static readonly TipoDeEntradaVO ServicosRecorrentes = new TipoDeEntradaVO(10, "Serviços recorrentes", false, true);
        public static readonly TipoDeEntradaVO DespesasReembolsaveis = new TipoDeEntradaVO(11, "Despesas reembolsáveis", false, false);
        public static readonly TipoDeEntradaVO CompraGestaoDeFrotas = new TipoDeEntradaVO(12, "Compra (gestão de frotas)", false, false);
        public static readonly TipoDeEntradaVO DespesasReembolsaveisGestaoDeFrotas = new TipoDeEntradaVO(13, "Despesas reembolsáveis (gestão de frotas)", false, false);
        public static readonly TipoDeEntradaVO DespesasNaoReembolsaveisGestaoDeFrotas = new TipoDeEntradaVO(14, "Despesas não reembolsáveis (gestão de frotas)", false, false);

        /// <summary>
        /// Static initializers run in textual order, so this array must follow the fields above or
        /// it would hold nulls. Its order, which follows the ids, is the order Tipos returns.
        /// </summary>
        private static readonly TipoDeEntradaVO[] tipos =
        {
            Compra, OutrasEntradas, Bonificacao, DevolucaoDeVenda, RemessaOuTransferencia, RemessaOuTransferenciaContabilizavel, RecebimentoDeCompraJaFaturada,
            CompraComCFePosteriorEmissaoDeNF, AcobertamentoDeCF, ServicosRecorrentes, DespesasReembolsaveis, CompraGestaoDeFrotas,
            DespesasReembolsaveisGestaoDeFrotas, DespesasNaoReembolsaveisGestaoDeFrotas
        };

        private TipoDeEntradaVO(int id, string nome, bool isDebitoAutomatico, bool isCompativelComOrdemDeCompra)
        {
            Id = id;
            Nome = nome;
            IsDebitoAutomatico = isDebitoAutomatico;
            IsCompativelComOrdemDeCompra = isCompativelComOrdemDeCompra;
        }

        public int Id { get; }
        public string Nome { get; }
        public bool IsDebitoAutomatico { get; }
        public bool IsCompativelComOrdemDeCompra { get; }

        /// <summary>
        /// Although this is a property, every read builds a new list copy.
        /// </summary>
        public static IEnumerable<TipoDeEntradaVO> Tipos => tipos.ToList();

        /// <summary>
        /// Searches by id rather than indexing, so ids need not be contiguous. An unknown id such
        /// as 0 or 15 returns null.
        /// </summary>
        public static TipoDeEntradaVO Tipo(int id) => tipos.FirstOrDefault(t => t.Id == id);
    }
}
