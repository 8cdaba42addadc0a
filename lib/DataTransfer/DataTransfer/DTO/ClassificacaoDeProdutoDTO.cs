/*
 * Holds one product classification: ids and display names for a cultura, fazenda and tabela, a
 * DataEHora stamp, optional base and discount quantities, and a list of per-variable items. Clona
 * creates an empty instance and hands it to the static Copia, so cloning and copying onto an
 * existing object share one field-by-field routine.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataTransfer.DTO
{
    public class ClassificacaoDeProdutoDTO
    {
        public int Id { get; set; }
        public DateTime DataEHora { get; set; }
        public int IdCultura { get; set; }
        public int IdFazenda { get; set; }
        public int IdTabela { get; set; }
        public string NomeDaCultura { get; set; }
        public string NomeDaFazenda { get; set; }
        public string NomeDaTabela { get; set; }
        public int? QuantidadeBase { get; set; }
        public decimal? QuantidadeDesconto { get; set; }
        public List<Item> Itens { get; set; }
        /// <summary>
        /// Returns a detached copy built through Copia, so later edits to the copy's Itens list or
        /// its items never reach this instance.
        /// </summary>
        public ClassificacaoDeProdutoDTO Clona()
        {
            var copia = new ClassificacaoDeProdutoDTO();
            Copia(this, copia);
            return copia;
        }
        /// <summary>
        /// Overwrites every property of destino from origem; both must be non-null. Itens is
        /// rebuilt as a new list of new Item objects, so the two instances share no list or item; a
        /// null origem.Itens leaves destino.Itens null, not empty. A property added to this class
        /// or to Item must be added here too.
        /// </summary>
        public static void Copia(ClassificacaoDeProdutoDTO origem, ClassificacaoDeProdutoDTO destino)
        {
            destino.Id = origem.Id;
            destino.DataEHora = origem.DataEHora;
            destino.IdCultura = origem.IdCultura;
            destino.IdFazenda = origem.IdFazenda;
            destino.IdTabela = origem.IdTabela;
            destino.NomeDaCultura = origem.NomeDaCultura;
            destino.NomeDaFazenda = origem.NomeDaFazenda;
            destino.NomeDaTabela = origem.NomeDaTabela;
            destino.QuantidadeBase = origem.QuantidadeBase;
            destino.QuantidadeDesconto = origem.QuantidadeDesconto;
            destino.Itens = origem.Itens?.Select(i => new Item
            {
                IdVariavel = i.IdVariavel,
                NomeDaVariavel = i.NomeDaVariavel,
                PercentagemDesconto = i.PercentagemDesconto,
                QuantidadeBase = i.QuantidadeBase
            }).ToList();
        }
        public class Item
        {
            public int IdVariavel { get; set; }
            public string NomeDaVariavel { get; set; }
            public decimal PercentagemDesconto { get; set; }
            public int QuantidadeBase { get; set; }
        }
    }
}
