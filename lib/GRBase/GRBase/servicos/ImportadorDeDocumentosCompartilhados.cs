/*
 * Asks the user for files and a document type and stops quietly if either is cancelled. It then
 * reads each file and posts it to AdministracaoAPI/SalvaArquivo as a separate request; the IView
 * provides the prompts, cursor and messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Domain.selectable;
using Facilities.Caches;
using Facilities.classes;
using GRBase.generico;
using Presentation.Infra.Factory;
using WebserviceClients.Rest;

namespace GRBase.servicos
{
    // Attaches documents to a record: the user picks the files and their document type; each file is
    // stored in the attachments folder (parameter ID_PASTA_ANEXOS) linked to origem + idOrigem,
    // named after the record.
    public class ImportadorDeDocumentosCompartilhados
    {
        private readonly IView view;

        public ImportadorDeDocumentosCompartilhados(IView view)
        {
            this.view = view;
        }

        public void Importa(string nomeDoArquivo, string origem, int idOrigem)
        {
            string[] caminhos;
            using (var dialogo = new OpenFileDialog { Title = "Selecione os documentos", Multiselect = true, Filter = "Todos os arquivos (*.*)|*.*" })
            {
                if (dialogo.ShowDialog() != DialogResult.OK) return;
                caminhos = dialogo.FileNames;
            }
            if (caminhos.Length == 0) return;
            // The document types come from the local cache; a null choice ends the import.
            var tipos = new ExtendedSelectableListFactory().Create(CacheLocal.TiposDeDocumentos, null);
            var tipo = view.SelecionaItem("Selecione o tipo de documento", tipos);
            if (tipo == null) return;
            Importa(caminhos, tipo.Id, nomeDoArquivo, origem, idOrigem);
        }

        private void Importa(string[] caminhos, int idTipoDeDocumento, string nomeDoArquivo, string origem, int idOrigem)
        {
            try
            {
                view.showWaitCursor();
                // The target folder id is read once for the whole batch.
                var idPasta = Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("ID_PASTA_ANEXOS");
                for (var i = 0; i < caminhos.Length; i++)
                {
                    // Each file is read whole into memory before it is uploaded.
                    var dados = File.ReadAllBytes(caminhos[i]);
                    var arquivo = new ArquivoFactory().Cria(idPasta, Login.Usuario.Id, Login.Usuario.Nome, idTipoDeDocumento);
                    // A single file keeps nomeDoArquivo as is; three files become "X (1)", "X (2)"
                    // and "X (3)".
                    arquivo.Nome = caminhos.Length == 1 ? nomeDoArquivo : $"{nomeDoArquivo} ({i + 1})";
                    // Path.GetExtension keeps the dot, e.g. ".pdf".
                    arquivo.Extensao = Path.GetExtension(caminhos[i]);
                    arquivo.Dados = dados;
                    // Integer division gives whole kilobytes: 1500 bytes give 1, and any file
                    // under 1024 bytes gives 0.
                    arquivo.Tamanho = dados.Length / 1024;
                    arquivo.Origem = origem;
                    arquivo.IdOrigem = idOrigem;
                    // A failed post throws to the catch and ends the loop; files posted before it
                    // are not undone here.
                    RestClient.Post<IdentificadorDTO>("AdministracaoAPI/SalvaArquivo", arquivo);
                }
                view.showDefaultCursor();
                view.showInfo(caminhos.Length == 1 ? "Documento anexado!" : $"{caminhos.Length} documentos anexados!");
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
            finally
            {
                // This runs on every path, so the cursor is restored after an error as well.
                view.showDefaultCursor();
            }
        }
    }
}
