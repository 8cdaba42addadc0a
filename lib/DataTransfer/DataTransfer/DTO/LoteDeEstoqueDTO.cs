/*
 * Carries one stock lot: item id and name, lot number, an optional expiry date and a TimeStamp
 * byte array.
 */
using System;

namespace DataTransfer.DTO
{
    public class LoteDeEstoqueDTO
    {
        public int Id { get; set; }
        public int IdItemDeEstoque { get; set; }
        public string NomeDoItemDeEstoque { get; set; }
        public string Numero { get; set; }
        public DateTime? DataDeValidade { get; set; }
        public byte[] TimeStamp { get; set; }
    }
}
