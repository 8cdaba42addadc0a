using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataTransfer.DTO;
using Facilities.classes;
using WebserviceClients.Rest;
using WebserviceClients.Services;

namespace GRBase.generico.Views
{
    // The documents linked to a record (origem, idOrigem) in the shared documents store, and their opening:
    // the bytes are written to a temporary file named after the document and handed to the system's viewer.
    public static class DocumentosVinculados
    {
        public static List<Servidor.Arquivo> Lista(string origem, int idOrigem)
        {
            return RestClient.Get<Servidor.DocumentosVinculados>("AdministracaoAPI/DocumentosVinculados", origem, idOrigem)?.Itens ?? new List<Servidor.Arquivo>();
        }

        public static string Abre(int idArquivo)
        {
            var arquivo = Administracao.ConsultaArquivo(Login.SessionId, idArquivo) ?? throw new Exception("Arquivo não encontrado!");
            return Abre(arquivo);
        }

        // A document without its bytes (as listed with a record) is looked up by name among the documents of its origin.
        public static string Abre(ArquivoDTO arquivo, string origem, int idOrigem)
        {
            if (arquivo.Dados != null) return Abre(arquivo);
            var documento = Lista(origem, idOrigem).FirstOrDefault(d => d.Nome == arquivo.Nome && string.Equals(d.Extensao, arquivo.Extensao, StringComparison.OrdinalIgnoreCase))
                ?? throw new Exception("Arquivo não encontrado!");
            return Abre(documento.Id);
        }

        private static string Abre(ArquivoDTO arquivo)
        {
            var invalidos = Path.GetInvalidFileNameChars();
            var nome = new string((arquivo.Nome ?? "documento").Select(c => invalidos.Contains(c) ? '_' : c).ToArray());
            var pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            var caminho = Path.Combine(pasta, nome + (arquivo.Extensao ?? string.Empty));
            File.WriteAllBytes(caminho, arquivo.Dados ?? new byte[0]);
            PdfUtility.PdfViewer.View(caminho);
            return caminho;
        }
    }
}
