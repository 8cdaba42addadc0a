/*
 * A flat row that joins one supplier-invoice item to its invoice, company, supplier, stock item
 * and group, unit, storage place, business unit, asset item, debit account, cost center and
 * purchase order. Each link is an id with a display name where one is given, and nullable ids mark
 * the links an item may lack. Quantity, unit value, and the gross, additions-and-discounts,
 * freight-share and final net values are kept as separate decimals. Nothing here derives one from
 * the others, so whoever fills the row must keep them consistent.
 */
using System;

namespace DataTransfer.Proxy
{
    public class ItemDeNotaFiscalDeFornecedorProxy
    {
        public int IdNota { get; set; }
        public int IdItem { get; set; }
        public int IdEmpresa { get; set; }
        public string NomeDaEmpresa { get; set; }
        public int IdFornecedor { get; set; }
        public string NomeDoFornecedor { get; set; }
        public string SiglaDoEstadoDeOrigem { get; set; }
        public DateTime DataDeEmissao { get; set; }
        public DateTime DataDeEntrada { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public int? IdItemDeEstoque { get; set; }
        public string NomeDoItemDeEstoque { get; set; }
        public string NomeDoGrupoDeEstoque { get; set; }
        public int? IdUnidadeDeMedida { get; set; }
        public string AbreviaturaDaUnidadeDeMedida { get; set; }
        public int? IdLocalDeArmazenagem { get; set; }
        public string NomeDoLocalDeArmazenagem { get; set; }
        public int? IdUnidadeDeNegocio { get; set; }
        public string NomeDaUnidadeDeNegocio { get; set; }
        public int? IdItemDeImobilizado { get; set; }
        public string CodigoDeFrota { get; set; }
        public string DescricaoDoImobilizado { get; set; }
        public int? IdContaDebito { get; set; }
        public string NomeDaContaDeDebito { get; set; }
        public int? IdCentroDeCusto { get; set; }
        public string NomeDoCentroDeCusto { get; set; }
        public int? IdOrdemDeCompra { get; set; }
        public string Destino { get; set; }
        public string Especificacoes { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal ValorBruto { get; set; }
        public decimal ValorAcrescimosEDescontos { get; set; }
        public decimal ValorRateioFrete { get; set; }
        public decimal ValorFinalLiquido { get; set; }
    }
}
