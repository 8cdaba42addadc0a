/*
 * Groups delivery rows under one Entregas list, which stays null unless a caller assigns it.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class DetalhamentoDeEntregasDTO
    {
        public List<Entrega> Entregas { get; set; }
        /// <summary>
        /// Every field is nullable, so a row may leave any of them unset; Valor, ValorDesconto and
        /// ValorLiquido are stored independently with no derivation between them.
        /// </summary>
        public class Entrega
        {
            public int? IdLocalDeArmazenagem { get; set; }
            public DateTime? DataDaNotaFiscal { get; set; }
            public int? NumeroDaNotaFiscal { get; set; }
            public decimal? Quantidade { get; set; }
            public decimal? ValorUnitario { get; set; }
            public decimal? Valor { get; set; }
            public decimal? ValorDesconto { get; set; }
            public decimal? ValorLiquido { get; set; }
        }
    }
}
