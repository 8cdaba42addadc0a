/*
 * Describes a purchase requisition: version, company, date, requester, title, status, reviewer
 * comments, approval data, cost center, asset text and the requested items. Two computed flags
 * report whether any item carries a reference or an alternative reference, which lets a report
 * decide whether to show those columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataTransfer.DTO
{
    public class RequisicaoDeCompraDTO
    {
        public int Id { get; set; }
        public int NumeroDaVersao { get; set; }
        public int IdEmpresa { get; set; }
        public string NomeDaEmpresa { get; set; }
        public DateTime Data { get; set; }
        public string NomeDoSolicitante { get; set; }
        public string Titulo { get; set; }
        public string SituacaoDaRequisicao { get; set; }
        public string ComentariosDoAvaliador { get; set; }
        public string NomeDoUsuarioAprovador { get; set; }
        public DateTime? DataAprovacao { get; set; }
        public CentroDeCustoDTO CentroDeCusto { get; set; }
        public string DescricaoDosItensDoImobilizado { get; set; }
        /// <summary>
        /// A null Itens or an empty list gives false, and an item whose Referencia is null, empty
        /// or whitespace does not count. The flag below follows the same rule.
        /// </summary>
        public bool IsContemReferencias => Itens?.Any(i => !string.IsNullOrWhiteSpace(i.Referencia)) ?? false;
        public bool IsContemReferenciasAlternativas => Itens?.Any(i => !string.IsNullOrWhiteSpace(i.ReferenciaAlternativa)) ?? false;
        public List<RequisicaoDeCompraDTO.Item> Itens { get; set; }
        public class Item
        {
            public int? IdItemDeEstoque { get; set; }
            public string NomeDoItem { get; set; }
            public string AbreviaturaDaUnidade { get; set; }
            public decimal Quantidade { get; set; }
            public string Prioridade { get; set; }
            public string Referencia { get; set; }
            public string ReferenciaAlternativa { get; set; }
        }
    }
}
