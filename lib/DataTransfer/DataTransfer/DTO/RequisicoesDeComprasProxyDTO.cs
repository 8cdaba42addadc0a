/*
 * Wraps a list of lightweight requisition rows, each with id, company, date, requester and title.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class RequisicoesDeComprasProxyDTO
    {
        public List<RequisicaoDTO> Requisicoes { get; set; }
        public class RequisicaoDTO
        {
            public int Id { get; set; }
            public int IdEmpresa { get; set; }
            public string NomeDaEmpresa { get; set; }
            public DateTime Data { get; set; }
            public string NomeDoSolicitante { get; set; }
            public string Titulo { get; set; }
            /// <summary>
            /// Joins id and title, so Id 12 with Titulo "Pneus" gives "12 - Pneus", and a null
            /// title gives "12 - ".
            /// </summary>
            public string Descricao => string.Format("{0} - {1}", Id, Titulo);
        }
    }
}
