/*
 * Creates a new file DTO for a folder and document type. The uploading user is recorded, and the
 * archive time is taken from the local clock at the moment of the call.
 */
using System;
using DataTransfer.DTO;

namespace Presentation.Infra.Factory
{
    public class ArquivoFactory
    {
        public ArquivoDTO Cria(int idPasta, int idUsuario, string nomeDoUsuario, int idTipoDeDocumento)
        {
            return new ArquivoDTO
            {
                IdPasta = idPasta,
                IdUsuario = idUsuario,
                NomeUsuario = nomeDoUsuario,
                ArquivadoEm = DateTime.Now,
                IdTipoDeDocumento = idTipoDeDocumento
            };
        }
    }
}
