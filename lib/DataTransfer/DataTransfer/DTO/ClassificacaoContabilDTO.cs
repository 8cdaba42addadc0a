/*
 * Accounting split of an amount across items for one company. It provides a total, a deep copy,
 * proportional rescaling and a cent-level rounding fix.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataTransfer.DTO
{
    public class ClassificacaoContabilDTO
    {
        public int IdEmpresa { get; set; }
        public List<Item> Itens { get; set; }
        public decimal ValorTotal => Itens?.Sum(i => i.Valor) ?? 0;
        /// <summary>
        /// Copies every item into a new object, so editing the clone leaves the original's items
        /// untouched. A null Itens stays null.
        /// </summary>
        public ClassificacaoContabilDTO Clona()
        {
            return new ClassificacaoContabilDTO
            {
                IdEmpresa = IdEmpresa,
                Itens = Itens?.Select(i => new Item
                {
                    Valor = i.Valor,
                    IdContaContabil = i.IdContaContabil,
                    IdCentroDeCustos = i.IdCentroDeCustos,
                    IdUnidadeDeNegocio = i.IdUnidadeDeNegocio,
                    IdImovelRural = i.IdImovelRural,
                    IdClienteFornecedor = i.IdClienteFornecedor
                }).ToList()
            };
        }
        /// <summary>
        /// Scales each item by novoTotal divided by the current total and rounds it to cents, then
        /// moves any leftover. For example, three items of 1 rescaled to 10 become 3.33 each, which
        /// sums to 9.99, and the missing 0.01 goes to the first item, giving 3.34. A zero current
        /// total splits the new total evenly instead.
        /// </summary>
        public void RedistribuiValores(decimal novoTotal)
        {
            if (Itens == null || Itens.Count == 0) return;
            var totalAtual = ValorTotal;
            foreach (var item in Itens)
                item.Valor = totalAtual == 0 ? decimal.Round(novoTotal / Itens.Count, 2) : decimal.Round(novoTotal * item.Valor / totalAtual, 2);
            CorrigeDiferencaDeArredondamento(novoTotal);
        }
        public void SuprimeItens()
        {
            Itens?.Clear();
        }
        public void CorrigeDiferencaDeArredondamento(decimal valorTotal)
        {
            if (Itens == null || Itens.Count == 0) return;
            var diferenca = valorTotal - ValorTotal;
            if (diferenca == 0) return;
            // OrderByDescending is stable, so among equal absolute values the earliest item
            // absorbs the difference.
            Itens.OrderByDescending(i => Math.Abs(i.Valor)).First().Valor += diferenca;
        }
        public class Item
        {
            public decimal Valor { get; set; }
            public int? IdContaContabil { get; set; }
            public int? IdCentroDeCustos { get; set; }
            public int? IdUnidadeDeNegocio { get; set; }
            public int? IdImovelRural { get; set; }
            public int? IdClienteFornecedor { get; set; }
        }
    }
}
