/*
 * Describes a named classification table with an active flag, an optional IdCultura and a list of
 * its variables, each only an id and a name.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class TabelaDeClassificacaoDeGraosDTO
    {
        public int Id { get; set; }
        public int? IdCultura { get; set; }
        public bool Ativa { get; set; }
        public string Nome { get; set; }
        public List<TabelaDeClassificacaoDeGraosDTO.VariavelDTO> Variaveis { get; set; }
        public class VariavelDTO
        {
            public int Id { get; set; }
            public string Nome { get; set; }
        }
    }
}
