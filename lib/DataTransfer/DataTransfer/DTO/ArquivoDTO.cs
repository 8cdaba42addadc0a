/*
 * Stored file record: folder, user, archive time, document type, name, extension, raw bytes and
 * origin. Tamanho is set separately, so nothing here ties it to Dados.Length.
 */
using System;

namespace DataTransfer.DTO
{
    public class ArquivoDTO
    {
        public int IdPasta { get; set; }
        public int IdUsuario { get; set; }
        public string NomeUsuario { get; set; }
        public DateTime ArquivadoEm { get; set; }
        public int IdTipoDeDocumento { get; set; }
        public string Nome { get; set; }
        public string Extensao { get; set; }
        public byte[] Dados { get; set; }
        public int Tamanho { get; set; }
        public string Origem { get; set; }
        public int IdOrigem { get; set; }
    }
}
