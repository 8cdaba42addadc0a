/*
 * Describes an input-application sheet: a header with author, update and application dates, ano
 * agricola and storage location, plus a list of Aplicacao rows. Each row names a stock item with
 * its unit, cost and stock accounting accounts, company, total quantity and value.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class FichaDeAplicacaoDeInsumosDTO
    {
        public List<Aplicacao> Aplicacoes { get; set; }
        public string Autor { get; set; }
        public DateTime DataAtualizacao { get; set; }
        public DateTime DataDaAplicacao { get; set; }
        public int IdAnoAgricola { get; set; }
        public int IdLocalDeArmazenagem { get; set; }
        public string NomeDoAnoAgricola { get; set; }
        public string NomeDoLocalDeArmazenagem { get; set; }
        /// <summary>
        /// Each row carries its own IdAnoAgricola; nothing here forces it to match the header's
        /// IdAnoAgricola.
        /// </summary>
        public class Aplicacao
        {
            public string AbreviaturaDaUnidadeDeMedida { get; set; }
            public int IdAnoAgricola { get; set; }
            public int IdContaContabilCusto { get; set; }
            public int IdContaContabilEstoque { get; set; }
            public int IdEmpresa { get; set; }
            public int IdItemDeEstoque { get; set; }
            public int IdUnidadeDeMedida { get; set; }
            public string NomeDoItemDeEstoque { get; set; }
            public decimal QuantidadeTotal { get; set; }
            public decimal Valor { get; set; }
        }
    }
}
