/*
 * Holds a list of string values, each wrapped in its own ValorDTO object.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class TagDTO
    {
        public List<TagDTO.ValorDTO> Valores { get; set; }
        public class ValorDTO
        {
            public string Valor { get; set; }
        }
    }
}
