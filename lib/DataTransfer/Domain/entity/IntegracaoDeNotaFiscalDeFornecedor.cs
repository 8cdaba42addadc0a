/*
 * Records one link from a supplier invoice to another object: date, integration type, the object's
 * id and value, and a separate Valor.
 */
using System;

namespace Domain.entity
{
    public class IntegracaoDeNotaFiscalDeFornecedor
    {
        public DateTime Data { get; set; }
        public int IdNotaFiscal { get; set; }
        public string TipoDeIntegracao { get; set; }
        public int IdObjeto { get; set; }
        public decimal ValorDoObjeto { get; set; }
        public decimal Valor { get; set; }
    }
}
