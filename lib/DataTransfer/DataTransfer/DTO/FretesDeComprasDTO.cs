/*
 * Lists purchase freight rows under Itens, which stays null unless assigned. Each row joins
 * document numbers, company, storage locations, supplier, carrier, driver, vehicle plate,
 * accounting account and cost centre with weights, per-ton price, discount, totals, closing date
 * and payment authorization.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class FretesDeComprasDTO
    {
        public List<Item> Itens { get; set; }
        /// <summary>
        /// Unlike ConhecimentoDeTransporteDTO, PesoLiquido is a decimal here and
        /// NumeroDoConhecimento is a non-nullable int, so a missing number arrives as 0.
        /// </summary>
        public class Item
        {
            public int Id { get; set; }
            public DateTime DataDeEntrada { get; set; }
            public int NumeroDoConhecimento { get; set; }
            public int? NumeroNotaFiscal { get; set; }
            public string NomeDaEmpresa { get; set; }
            /// <summary>
            /// A single string, not a list, even though the name is plural.
            /// </summary>
            public string NomesDosLocaisDeArmazenagem { get; set; }
            public string NomeDoFornecedor { get; set; }
            public string NomeDaTransportadora { get; set; }
            public string CpfCnpjDaTransportadora { get; set; }
            public string NomeDoMotorista { get; set; }
            public string PlacaDoVeiculo1 { get; set; }
            public string NomeDaContaContabil { get; set; }
            public string NomeDoCentroDeCustos { get; set; }
            public decimal PesoLiquido { get; set; }
            public decimal ValorTotalBruto { get; set; }
            public decimal PesoBaseDesconto { get; set; }
            public decimal ValorDesconto { get; set; }
            public decimal ValorTotalLiquido { get; set; }
            public decimal ValorPorTonelada { get; set; }
            public decimal PrecoDesconto { get; set; }
            /// <summary>
            /// Nullable, so an open row leaves DataFechamento and IdAutorizacaoDePagamento null.
            /// </summary>
            public DateTime? DataFechamento { get; set; }
            public int? IdAutorizacaoDePagamento { get; set; }
            public int IdTransportadora { get; set; }
            public int IdEmpresa { get; set; }
        }
    }
}
