using System;

namespace DataTransfer.DTO
{
    public class ValorDeMoedaDTO
    {
        public DateTime Data { get; set; }
    }
}
