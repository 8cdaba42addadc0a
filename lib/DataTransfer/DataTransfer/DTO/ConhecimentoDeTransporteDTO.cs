/*
 * Carries a transport document with weights, per-ton pricing, discount and totals, optional
 * closing data, an accounting classification and a linked purchase order. ValorClassificado reads
 * the classification's total, and Clona produces a copy whose mutable parts are detached from the
 * original.
 */
using System;

namespace DataTransfer.DTO
{
    public class ConhecimentoDeTransporteDTO
    {
        public int Id { get; set; }
        public byte[] TimeStamp { get; set; }
        public int IdEmpresa { get; set; }
        public DateTime DataDeEmissao { get; set; }
        public DateTime DataDeEntrada { get; set; }
        public int IdAnoAgricola { get; set; }
        public string NomeDoAnoAgricola { get; set; }
        public int? IdTransportadora { get; set; }
        public string NomeDoMotorista { get; set; }
        public string PlacaDoVeiculo1 { get; set; }
        public string PlacaDoVeiculo2 { get; set; }
        /// <summary>
        /// PesoBruto, Tara and PesoLiquido are stored separately as whole numbers; this class never
        /// derives one from the others.
        /// </summary>
        public int PesoBruto { get; set; }
        public int Tara { get; set; }
        public int PesoLiquido { get; set; }
        public int? TipoDeSincronizacaoDePesos { get; set; }
        /// <summary>
        /// The monetary fields are plain settable values; nothing here recomputes ValorTotalBruto,
        /// ValorDesconto or ValorTotalLiquido from the weights or prices.
        /// </summary>
        public decimal ValorPorTonelada { get; set; }
        public decimal ValorTotalBruto { get; set; }
        public decimal PesoBaseDesconto { get; set; }
        public decimal PrecoDesconto { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorTotalLiquido { get; set; }
        public DateTime? DataDeFechamento { get; set; }
        public int? Numero { get; set; }
        public string Serie { get; set; }
        public string Observacoes { get; set; }
        public ClassificacaoContabilDTO ClassificacaoContabil { get; set; }
        public OrdemDeCompraDTO OrdemDeCompra { get; set; }
        public string Origem { get; set; }
        public int? IdOrigem { get; set; }
        public int? IdAutorizacaoDePagamento { get; set; }
        /// <summary>
        /// Falls back to 0 when no classification is attached, so callers always get a number.
        /// </summary>
        public decimal ValorClassificado => ClassificacaoContabil?.ValorTotal ?? 0;
        /// <summary>
        /// MemberwiseClone copies every field shallowly, which suffices for value types, nullables
        /// and strings; the three reference-typed members are then replaced so the copy shares none
        /// of them.
        /// </summary>
        public ConhecimentoDeTransporteDTO Clona()
        {
            var copia = (ConhecimentoDeTransporteDTO) MemberwiseClone();
            // Clones the array so writing to the copy's bytes can't alter this instance's
            // TimeStamp; a null TimeStamp stays null.
            copia.TimeStamp = (byte[]) TimeStamp?.Clone();
            // Delegates to ClassificacaoContabilDTO.Clona; a null classification stays null.
            copia.ClassificacaoContabil = ClassificacaoContabil?.Clona();
            // Rebuilds the order field by field, because after MemberwiseClone both instances
            // would point to the same OrdemDeCompraDTO; a field added to that class must be added
            // here too.
            if (OrdemDeCompra != null)
                copia.OrdemDeCompra = new OrdemDeCompraDTO
                {
                    IdItemDeOrdem = OrdemDeCompra.IdItemDeOrdem,
                    IdOrdem = OrdemDeCompra.IdOrdem,
                    NumeroDoPedido = OrdemDeCompra.NumeroDoPedido,
                    ValorUnitarioMedio = OrdemDeCompra.ValorUnitarioMedio,
                    VariacaoPercentualPermitida = OrdemDeCompra.VariacaoPercentualPermitida
                };
            return copia;
        }
        public class OrdemDeCompraDTO
        {
            public int IdItemDeOrdem { get; set; }
            public int IdOrdem { get; set; }
            public string NumeroDoPedido { get; set; }
            public decimal ValorUnitarioMedio { get; set; }
            public decimal VariacaoPercentualPermitida { get; set; }
        }
    }
}
