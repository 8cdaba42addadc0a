/*
 * Retrieves NF-e documents for a list of missing NSUs of one company and sends their summaries to
 * a REST endpoint to be saved, while exposing progress state for a view to bind. Recupera first
 * checks the cached company, its head-office address and its certificate name. It then queries the
 * distribution service once per NSU through NFeConector, turns each returned document into a
 * ResumoNFeDTO according to its schema, and posts the whole batch in a single call. The counts
 * returned by the endpoint and a final message drive the visibility properties, and any exception
 * ends the run with its message shown.
 */
using Facilities.Caches;
using Infra.NFe.Conector;
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using GRBase;
using GRBase.Interfaces;
using GRBase.viewModel;
using Infra.TypeExtension;
using WebserviceClients.Rest;
using GRNFe.Conector;

namespace ValnoVia.ViewModels
{
    public class RecuperacaoDeDocumentosViewModel : VmBase
    {
        #region Classe Auxiliar

        /// <summary>
        /// nameof inside this class resolves to its own static properties, so each entry carries
        /// the text of the matching view-model property name.
        /// </summary>
        class Eventos
        {
            public static string IsBotaoRecuperarVisivel => nameof(IsBotaoRecuperarVisivel);
            public static string IsContagensVisiveis => nameof (IsContagensVisiveis);
            public static string IsMensagemVisivel => nameof (IsMensagemVisivel);
            public static string ContagemDeEventosProcessados => nameof(ContagemDeEventosProcessados);
            public static string ContagemDeEventosRecuperados => nameof(ContagemDeEventosRecuperados);
            public static string ContagemDeNFesRecuperadas => nameof(ContagemDeNFesRecuperadas);
            public static string Mensagem => nameof (Mensagem);
        }

        #endregion

        #region Atributos

        IViewServices viewServices = new ViewServices();
        private readonly EmpresaDTO empresa;
        /// <summary>
        /// NSU values to query, with one distribution request each. Its Count becomes
        /// ContagemDeEventosProcessados.
        /// </summary>
        private readonly List<string> nsusAusentes;

        /// <summary>
        /// In the initial state only the recover button is visible. Recupera hides it as its first
        /// step, whatever the outcome.
        /// </summary>
        private bool isBotaoRecuperarVisivel = true;
        private bool isContagensVisiveis = false;
        private bool isMensagemVisivel = false;

        private int contagemDeEventosProcessados = 0;
        private int contagemDeEventosRecuperados = 0;
        private int contagemDeNFesRecuperadas = 0;
        private string mensagem = null;

        #endregion

        #region Propriedades

        public bool IsContagensVisiveis
        {
            get
            {
                return isContagensVisiveis;
            }

            private set
            {
                if (isContagensVisiveis == value)
                    return;

                isContagensVisiveis = value;
                notify(Eventos.IsContagensVisiveis);
            }
        }

        public bool IsBotaoRecuperarVisivel
        {
            get
            {
                return isBotaoRecuperarVisivel;
            }

            private set
            {
                if (isBotaoRecuperarVisivel == value)
                    return;

                isBotaoRecuperarVisivel = value;
                notify(Eventos.IsBotaoRecuperarVisivel);
            }
        }

        public bool IsMensagemVisivel
        {
            get
            {
                return isMensagemVisivel;
            }

            private set
            {
                if (isMensagemVisivel == value)
                    return;

                isMensagemVisivel = value;
                notify(Eventos.IsMensagemVisivel);
            }
        }

        /// <summary>
        /// Null when the cache lookup found no company.
        /// </summary>
        public string RazaoSocialDaEmpresa => empresa?.RazaoSocial;

        public int ContagemDeEventosProcessados
        {
            get
            {
                return contagemDeEventosProcessados;
            }

            private set
            {
                if (contagemDeEventosProcessados == value)
                    return;

                contagemDeEventosProcessados = value;
                notify(Eventos.ContagemDeEventosProcessados);
            }
        }

        public int ContagemDeEventosRecuperados
        {
            get
            {
                return contagemDeEventosRecuperados;
            }

            private set
            {
                if (contagemDeEventosRecuperados == value)
                    return;

                contagemDeEventosRecuperados = value;
                notify(Eventos.ContagemDeEventosRecuperados);
            }
        }

        public int ContagemDeNFesRecuperadas
        {
            get
            {
                return contagemDeNFesRecuperadas;
            }

            private set
            {
                if (contagemDeNFesRecuperadas == value)
                    return;

                contagemDeNFesRecuperadas = value;
                notify(Eventos.ContagemDeNFesRecuperadas);
            }
        }

        public string Mensagem
        {
            get
            {
                return mensagem;
            }

            private set
            {
                // Ordinal comparison treats two nulls as equal, so setting null over null raises
                // nothing.
                if (string.Equals(mensagem, value, StringComparison.Ordinal))
                    return;

                mensagem = value;
                notify(Eventos.Mensagem);
            }
        }

        #endregion

        #region Construtores

        public RecuperacaoDeDocumentosViewModel(int idEmpresa, List<string> nsusAusentes)
        {
            this.nsusAusentes = nsusAusentes;
            // Looked up once here; Recupera reports a missing company instead of querying again.
            empresa = Cache.EmpresaCache.Consulta(idEmpresa);
        }

        #endregion

        public void Recupera()
        {
            try
            {
                // Hidden before the checks, so the button is gone even when a check below ends the
                // run early.
                IsBotaoRecuperarVisivel = false;
                // Each guard ends the run with a message before the wait cursor is shown or any
                // service is called.
                if (empresa == null)
                {
                    Mensagem = "Empresa não encontrada!";
                    IsMensagemVisivel = true;
                    return;
                }
                if (empresa.EnderecoDaSede == null)
                {
                    Mensagem = "Endereço sede da empresa não definido!";
                    IsMensagemVisivel = true;
                    return;
                }
                if (empresa.NomeCertificadoNFe == null)
                {
                    Mensagem = "Empresa não possui um certificado digital vinculado!";
                    IsMensagemVisivel = true;
                    return;
                }
                
                
                viewServices.ShowWaitCursor();
                NFeConector nFeConector = new NFeConector();
                // The connector is set up with the company before any query.
                nFeConector.InicializaComponente(empresa);
                ResumosNFeDTO resumosParaSalvar = new ResumosNFeDTO
                {
                    Resumos = new List<ResumoNFeDTO>()
                };
                ResumoNFeBuilder resumoNFeBuilder = new ResumoNFeBuilder();

                // IBGE municipality codes begin with the two-digit state code, so this prefix is
                // sent as the UF of every query.
                string codigoIbgeUf = empresa.EnderecoDaSede.CodigoIbgeDoMunicipio.Left(2);
                // An empty list skips the loop and ends in the no-documents message below.
                foreach (var nsu in nsusAusentes)
                {

                    RetDistDFeInt retDistDFeInt = nFeConector.ConsultaDistribuicaoNFePeloNsu(
                        codigoIbgeUf, empresa.CnpjCpf.DesformataCnpjCpf(), nsu);
                    // A rejection aborts the whole run. The exception reaches the catch below, so
                    // summaries already gathered for earlier NSUs are not posted.
                    if (retDistDFeInt.IsRejeicao)
                        throw new Exception($"{retDistDFeInt.CStat} - {retDistDFeInt.XMotivo}");

                    foreach (var docZip in retDistDFeInt.Lote.DocsZip)
                    {
                        ResumoNFeDTO resumo;
                        // Schemas are matched by substring in this order, and the first match
                        // wins. A document whose schema fits none of the four is skipped. Only the
                        // resEvento branch drops a null summary; the others add whatever the
                        // builder returns.
                        if (docZip.Schema.Contains("resNFe"))
                        {
                            resumo = resumoNFeBuilder.CriaResumoUsandoSchemaResNFe(docZip.Documento,
                                empresa.CnpjCpf.DesformataCnpjCpf(), docZip.Nsu);
                        }
                        else if (docZip.Schema.Contains("procNFe"))
                        {
                            resumo = resumoNFeBuilder.CriaResumoUsandoSchemaProcNFe(docZip.Documento,
                                empresa.CnpjCpf.DesformataCnpjCpf(), docZip.Nsu);
                        }
                        else if (docZip.Schema.Contains("procEventoNFe"))
                        {
                            resumo = resumoNFeBuilder.CriaResumoUsandoSchemaProcEventoNFe(docZip.Documento,
                                empresa.CnpjCpf.DesformataCnpjCpf(), docZip.Nsu);
                        }
                        else if (docZip.Schema.Contains("resEvento"))
                        {
                            resumo = resumoNFeBuilder.CriaResumoUsandoSchemaResEvento(docZip.Documento,
                                empresa.CnpjCpf.DesformataCnpjCpf(), docZip.Nsu);
                            if (resumo == null)
                                continue;
                        }
                        else
                        {
                            continue;
                        }
                        resumosParaSalvar.Resumos.Add(resumo);

                    }
                }

                // Nothing is posted when no document produced a summary.
                if (!resumosParaSalvar.Resumos.Any())
                {
                    Mensagem = "Nenhum documento foi recuperado!";
                    IsMensagemVisivel = true;
                    return;
                }

                // The response is read by position: index 0 as recovered events and index 1 as
                // recovered NF-es.
                List<int> contagensDasRecuperacoes = RestClient.Post<List<int>>("ComprasAPI/DFes/SalvaResumos",
                    resumosParaSalvar);
                // Counts the NSUs queried, not the documents returned, so it can differ from the
                // two counts below.
                ContagemDeEventosProcessados = nsusAusentes.Count;
                ContagemDeEventosRecuperados = contagensDasRecuperacoes[0];
                ContagemDeNFesRecuperadas = contagensDasRecuperacoes[1];
                IsContagensVisiveis = true;
                Mensagem = "Concluído";
                IsMensagemVisivel = true;
            }
            catch (Exception erro)
            {

                // Covers rejections and connector or REST failures alike. Only the message is
                // shown, and counts not yet assigned keep their previous values.
                Mensagem = erro.Message;
                IsMensagemVisivel = true;
            }
            finally
            {
                // Runs for the early returns too, even though the wait cursor is only shown after
                // the guards.
                viewServices.ShowDefaultCursor();
            }
            
        }

    }
}
