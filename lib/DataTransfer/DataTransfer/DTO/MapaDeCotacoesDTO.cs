/*
 * Carries a quotation map: a grid whose columns are the suppliers in Fornecedores and whose rows
 * are the products in Cotacoes. Each row holds a list of PrecoDTO cells, and each cell finds its
 * column by IdFornecedor rather than by its position in the list. Attached documents travel
 * alongside the grid in DocumentosAnexados.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class MapaDeCotacoesDTO
    {
        public int Id { get; set; }
        public DateTime DataDeCriacao { get; set; }
        public string Titulo { get; set; }
        public int? IdRequisicao { get; set; }
        public string DescricaoDaRequisicao { get; set; }
        public List<FornecedorDTO> Fornecedores { get; set; }
        public List<CotacaoDTO> Cotacoes { get; set; }
        public List<ArquivoDTO> DocumentosAnexados { get; set; }
        public class FornecedorDTO
        {
            public int IdFornecedor { get; set; }
            public string NomeFantasia { get; set; }
            public string NomeDoContato { get; set; }
            /// <summary>
            /// Nullable, so a supplier in the map can have no purchase order linked.
            /// </summary>
            public int? IdOrdemDeCompra { get; set; }
        }
        // One product of the map, with the price of each supplier that quoted it.
        public class CotacaoDTO
        {
            public int IdItemDeEstoque { get; set; }
            public string NomeDoProduto { get; set; }
            public string AbreviaturaDaUnidadeDeMedida { get; set; }
            public decimal Quantidade { get; set; }
            public List<PrecoDTO> Precos { get; set; }
        }
        /// <summary>
        /// One cell of the grid, matched to a supplier column by IdFornecedor.
        /// </summary>
        public class PrecoDTO
        {
            public int IdFornecedor { get; set; }
            /// <summary>
            /// Nullable, so a supplier can appear in Precos without a price.
            /// </summary>
            public decimal? Preco { get; set; }
            public bool IsSelecionado { get; set; }
            public DetalhamentoDeCotacaoDTO Detalhamento { get; set; }
        }
    }
}
