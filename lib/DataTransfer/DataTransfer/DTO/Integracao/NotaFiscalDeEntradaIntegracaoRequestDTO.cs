/*
 * Request payload for integrating an incoming invoice: header ids, numbers, access key, texts,
 * dates and totals, plus lists of items, withholdings and covered fiscal-coupon ids. Each ItemDTO
 * nests a ProdutoDTO, an optional OrdemDeCompraDTO, seven TributoDTO blocks, an optional
 * asset-maintenance block and a list of PartidaContabilDTO debits. All nested types are declared
 * inside this class and referenced by qualified name, so they don't collide with same-named types
 * elsewhere in DataTransfer.DTO.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO.Integracao
{
    public class NotaFiscalDeEntradaIntegracaoRequestDTO
    {
        public int IdNota { get; set; }
        public int IdEmpresa { get; set; }
        public int IdFornecedor { get; set; }
        public int IdTipoDeEntrada { get; set; }
        public int IdAnoAgricola { get; set; }
        /// <summary>
        /// The nullable ids and ModalidadeFrete may be left null; the non-nullable ones default to
        /// 0 when unset.
        /// </summary>
        public int? IdInscricaoEstadual { get; set; }
        public int? IdPesagem { get; set; }
        public int? IdUnidadeDeNegocio { get; set; }
        public int? ModalidadeFrete { get; set; }
        /// <summary>
        /// NumeroNotaFiscal is an int while SerieNotaFiscal and ChaveDeAcesso are strings, so the
        /// series and key keep any leading zeros.
        /// </summary>
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string ChaveDeAcesso { get; set; }
        public string CodigoDocumentoFiscalIcms { get; set; }
        public string NaturezaDaOperacao { get; set; }
        public string Observacao { get; set; }
        public string InformacoesComplementares { get; set; }
        public string InformacoesAdicionaisFisco { get; set; }
        public DateTime DataDeEmissao { get; set; }
        public DateTime DataDeEntrada { get; set; }
        /// <summary>
        /// Only the due date is optional; DataDeEmissao and DataDeEntrada default to
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime? DataDeVencimento { get; set; }
        /// <summary>
        /// Header totals are stored as sent; nothing here checks them against the item values or
        /// computes ValorLiquido from the product total and discount.
        /// </summary>
        public decimal ValorTotalDosProdutos { get; set; }
        public decimal ValorDoDesconto { get; set; }
        public decimal ValorLiquido { get; set; }
        /// <summary>
        /// Itens, Retencoes and IdsCuponsFiscaisAcobertados stay null unless a caller assigns them.
        /// </summary>
        public List<NotaFiscalDeEntradaIntegracaoRequestDTO.ItemDTO> Itens { get; set; }
        public List<NotaFiscalDeEntradaIntegracaoRequestDTO.RetencaoDTO> Retencoes { get; set; }
        public List<int> IdsCuponsFiscaisAcobertados { get; set; }
        /// <summary>
        /// One invoice line: destination, optional storage location, the product or service block,
        /// an optional purchase-order link, tax blocks, optional asset maintenance and a list of
        /// debit entries.
        /// </summary>
        public class ItemDTO
        {
            public int IdItem { get; set; }
            public string Destino { get; set; }
            public int? IdLocalDeArmazenagem { get; set; }
            public NotaFiscalDeEntradaIntegracaoRequestDTO.ProdutoDTO ProdutoOuServico { get; set; }
            public NotaFiscalDeEntradaIntegracaoRequestDTO.OrdemDeCompraDTO OrdemDeCompra { get; set; }
            /// <summary>
            /// Each tax shares the TributoDTO shape, so Icms and IcmsSt, Pis and PisSt, Cofins and
            /// CofinsSt differ only by the property that holds them.
            /// </summary>
            public NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO Icms { get; set; }
            public NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO IcmsSt { get; set; }
            public NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO Ipi { get; set; }
            public NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO Pis { get; set; }
            public NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO PisSt { get; set; }
            public NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO Cofins { get; set; }
            public NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO CofinsSt { get; set; }
            public NotaFiscalDeEntradaIntegracaoRequestDTO.ManutencaoDeImobilizadoDTO ManutencaoDeImobilizado { get; set; }
            /// <summary>
            /// A line may split its debit over several entries; nothing here requires their Valor
            /// amounts to add up to the line's value.
            /// </summary>
            public List<NotaFiscalDeEntradaIntegracaoRequestDTO.PartidaContabilDTO> Debitos { get; set; }
        }
        /// <summary>
        /// Links the line to an asset item with Especialidade and a LeituraHorimetro decimal
        /// reading.
        /// </summary>
        public class ManutencaoDeImobilizadoDTO
        {
            public int IdItemDeImobilizado { get; set; }
            public string Especialidade { get; set; }
            public decimal LeituraHorimetro { get; set; }
        }
        /// <summary>
        /// Ano and Mes are plain ints; no range is enforced, so Mes could hold 0 or 13.
        /// </summary>
        public class MesDeReferenciaDTO
        {
            public int Ano { get; set; }
            public int Mes { get; set; }
        }
        /// <summary>
        /// Differs from ConhecimentoDeTransporteDTO.OrdemDeCompraDTO: it adds unit and currency
        /// ids, makes the item id nullable and drops the order id and permitted variation.
        /// </summary>
        public class OrdemDeCompraDTO
        {
            public string NumeroDoPedido { get; set; }
            public int? IdUnidadeDeMedida { get; set; }
            public int? IdMoeda { get; set; }
            public int? IdItemDaOrdem { get; set; }
            public decimal ValorUnitarioMedio { get; set; }
        }
        /// <summary>
        /// Every id is nullable, so an entry sets only the dimensions that apply to it; only Valor
        /// is required.
        /// </summary>
        public class PartidaContabilDTO
        {
            public decimal Valor { get; set; }
            public int? IdContaContabil { get; set; }
            public int? IdCentroDeCustos { get; set; }
            public int? IdUnidadeDeNegocio { get; set; }
            public int? IdImovelRural { get; set; }
            public int? IdClienteFornecedor { get; set; }
        }
        /// <summary>
        /// Identifies the product through optional stock item, unit, lot and quality report ids,
        /// plus supplier code, NCM, CEST, GTIN, IPI exception code, origin and an optional
        /// reference month, followed by quantities and values.
        /// </summary>
        public class ProdutoDTO
        {
            public int? IdItemDeEstoque { get; set; }
            public int? IdUnidade { get; set; }
            public int? IdLote { get; set; }
            public int? IdLaudoDeQualidade { get; set; }
            public string Discriminacao { get; set; }
            public string CodigoDoProdutoDoFornecedor { get; set; }
            public string CodigoNcmDoProduto { get; set; }
            public string Cest { get; set; }
            public string GTINDoProduto { get; set; }
            public string CodigoExcecaoIpiDoProduto { get; set; }
            public string OrigemMercadoria { get; set; }
            public NotaFiscalDeEntradaIntegracaoRequestDTO.MesDeReferenciaDTO MesDeReferencia { get; set; }
            /// <summary>
            /// Quantidade, QuantidadeDescontos and QuantidadeLiquida are stored separately; nothing
            /// here derives the net from the other two.
            /// </summary>
            public decimal Quantidade { get; set; }
            public decimal QuantidadeDescontos { get; set; }
            public decimal QuantidadeLiquida { get; set; }
            /// <summary>
            /// The value chain from ValorUnitario to ValorFinalLiquido is carried as sent, with no
            /// computation between the steps.
            /// </summary>
            public decimal ValorUnitario { get; set; }
            public decimal Valor { get; set; }
            public decimal ValorFrete { get; set; }
            public decimal ValorSeguro { get; set; }
            public decimal ValorOutrasDespesas { get; set; }
            public decimal ValorDesconto { get; set; }
            public decimal ValorAcrescimosEDescontos { get; set; }
            public decimal ValorLiquido { get; set; }
            public decimal ValorRateioFrete { get; set; }
            public decimal ValorFinalLiquido { get; set; }
        }
        /// <summary>
        /// One withholding line with tax name, percentage, calculation base and withheld amount,
        /// all stored as given.
        /// </summary>
        public class RetencaoDTO
        {
            public string NomeDoImposto { get; set; }
            public decimal Percentagem { get; set; }
            public decimal ValorDaBaseDeCalculo { get; set; }
            public decimal ValorDaRetencao { get; set; }
        }
        /// <summary>
        /// One tax block: Cst code string, rate, calculation base and tax amount, each stored as
        /// given.
        /// </summary>
        public class TributoDTO
        {
            public string Cst { get; set; }
            public decimal Aliquota { get; set; }
            public decimal ValorBaseDeCalculo { get; set; }
            public decimal ValorDoTributo { get; set; }
        }
    }
}
