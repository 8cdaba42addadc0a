/*
 * Describes a fixed-asset item with quantity, acquisition date, company, unit, acquisition form,
 * document, fleet code, work unit, fuel flag, acquisition, current and market values, depreciation
 * frequency, ownership relation, and child components of the same type.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class ItemDeImobilizadoDTO
    {
        public int Id { get; set; }
        /// <summary>
        /// Nullable, so a top-level item leaves IdItemPrincipal null.
        /// </summary>
        public int? IdItemPrincipal { get; set; }
        public bool Ativo { get; set; }
        public decimal Quantidade { get; set; }
        public DateTime DataDeAquisicao { get; set; }
        public int IdEmpresa { get; set; }
        public string NomeDaEmpresa { get; set; }
        public int IdUnidadeDeMedida { get; set; }
        public string AbreviaturaDaUnidadeDeMedida { get; set; }
        public string Adquirido { get; set; }
        public string CpfCnpj { get; set; }
        public string Descricao { get; set; }
        public string CodigoDeFrota { get; set; }
        public string UnidadeDeTrabalho { get; set; }
        public bool ConsomeCombustivel { get; set; }
        public decimal ValorDeAquisicao { get; set; }
        public decimal ValorAtual { get; set; }
        public decimal ValorDeMercado { get; set; }
        public string FrequenciaDeDepreciacao { get; set; }
        public string RelacaoDePosse { get; set; }
        /// <summary>
        /// Holds nested ItemDeImobilizadoDTO objects, forming a tree; code walking it recursively
        /// must handle a null list and any depth.
        /// </summary>
        public List<ItemDeImobilizadoDTO> Componentes { get; set; }
    }
}
