/*
 * Describes one supplier invoice with its issue date, id, number, supplier name, net total and
 * justification, plus its items. Each item gives a destination, a description, a unit, a quantity
 * and a total value.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class ProtocoloDeCompraSemOrdemDTO
    {
        public DateTime DataDeEmissao { get; set; }
        public int IdNota { get; set; }
        public string NomeDoFornecedor { get; set; }
        public int NumeroDaNota { get; set; }
        public decimal ValorTotalLiquido { get; set; }
        public string Justificativa { get; set; }
        /// <summary>
        /// May be null, because nothing here initializes the list.
        /// </summary>
        public List<ProtocoloDeCompraSemOrdemDTO.ItemDeNotaDTO> Itens { get; set; }
        public class ItemDeNotaDTO
        {
            public string Destino { get; set; }
            public string Discriminacao { get; set; }
            public string UnidadeDeMedida { get; set; }
            public decimal Quantidade { get; set; }
            public decimal ValorTotal { get; set; }
        }
    }
}
