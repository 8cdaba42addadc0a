/*
 * Note text with its creation date, the user id, and the IdVinculo and IdObjeto ids it is attached
 * to.
 */
using System;

namespace DataTransfer.DTO
{
    public class AnotacaoDTO
    {
        public DateTime DataDeCriacao { get; set; }
        public int IdVinculo { get; set; }
        public int IdObjeto { get; set; }
        public int IdUsuario { get; set; }
        public string Texto { get; set; }
    }
}
