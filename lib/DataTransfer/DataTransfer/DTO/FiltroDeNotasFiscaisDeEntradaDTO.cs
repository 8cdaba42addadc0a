/*
 * Filters incoming invoices by period, companies, suppliers and storage locations, with two flags
 * saying whether the company and supplier lists apply. Clona and the static Copia give a copy that
 * shares no mutable object with the source.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataTransfer.DTO
{
    public class FiltroDeNotasFiscaisDeEntradaDTO
    {
        public BasicPeriodoDTO Periodo { get; set; }
        public List<int> IdsEmpresas { get; set; }
        public List<int> IdsFornecedores { get; set; }
        public List<int> IdsLocaisDeArmazenagem { get; set; }
        public bool IsFiltrarEmpresas { get; set; }
        public bool IsFiltrarFornecedores { get; set; }
        /// <summary>
        /// Creates an empty filter and fills it through Copia, so the result can be edited without
        /// touching this one.
        /// </summary>
        public FiltroDeNotasFiscaisDeEntradaDTO Clona()
        {
            var copia = new FiltroDeNotasFiscaisDeEntradaDTO();
            Copia(this, copia);
            return copia;
        }
        /// <summary>
        /// Both arguments must be non-null. Periodo is rebuilt as a new BasicPeriodoDTO from its
        /// four fields and each id list is copied with ToList, so edits to either filter's period
        /// or lists stay local; a null period or list stays null. A property added to
        /// BasicPeriodoDTO must be added here too.
        /// </summary>
        public static void Copia(FiltroDeNotasFiscaisDeEntradaDTO origem, FiltroDeNotasFiscaisDeEntradaDTO destino)
        {
            destino.Periodo = origem.Periodo == null ? null : new BasicPeriodoDTO
            {
                DataInicial = origem.Periodo.DataInicial,
                DataFinal = origem.Periodo.DataFinal,
                ConsiderarDataInicial = origem.Periodo.ConsiderarDataInicial,
                ConsiderarDataFinal = origem.Periodo.ConsiderarDataFinal
            };
            destino.IdsEmpresas = origem.IdsEmpresas?.ToList();
            destino.IdsFornecedores = origem.IdsFornecedores?.ToList();
            destino.IdsLocaisDeArmazenagem = origem.IdsLocaisDeArmazenagem?.ToList();
            destino.IsFiltrarEmpresas = origem.IsFiltrarEmpresas;
            destino.IsFiltrarFornecedores = origem.IsFiltrarFornecedores;
        }
    }
}
