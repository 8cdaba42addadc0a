/*
 * Runs a repeating background job that, when the REST API authorizes it, downloads new DFe
 * distribution summaries for the companies returned by the company cache and then sends a Ciência
 * manifestation for recent summaries that have none. A single static Timer calls execute, which
 * uses an interlocked flag so ticks never overlap. It runs obtemDfes for every company first, then
 * manifestaCienciaDaOperacao for every company, and each of the two phases has its own permission
 * check. Each company call catches its own exceptions, so one failing company does not stop the
 * rest. Inicializa starts the cycle, and any later calls are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DataTransfer.DTO;
using Facilities.Caches;
using Facilities.classes;
using GRNFe.Conector;
using Constants.VO;
using WebserviceClients.Rest;
using Infra.TypeExtension;

namespace ValnoVia.Scheduled
{
    public class DownloadDfesScheduledService
    {
        /// <summary>
        /// Stays null until Inicializa runs; that null is what lets Inicializa tell whether the
        /// timer was already started.
        /// </summary>
        public static Timer Timer { get; private set; }

        /// <summary>
        /// Holds 1 while a tick is running and 0 otherwise; it is only touched through Interlocked
        /// so that concurrent timer callbacks agree on its value.
        /// </summary>
        private static int emExecucao;

        /// <summary>
        /// Evaluated again on every tick, so a permission change takes effect on the next run.
        /// </summary>
        public static bool IsDownloadDeDistribuicoesHabilitado => Login.PodeAcessar(1000);

        public static bool IsManifestarCienciaHabilitado => Login.PodeAcessar(1002);

        /// <summary>
        /// dueTime is the delay before the first tick and period is the interval between ticks; a
        /// second call keeps the existing timer and its schedule.
        /// </summary>
        public static void Inicializa(TimeSpan dueTime, TimeSpan period)
        {
            if (Timer != null)
            {
                return;
            }

            Timer = new Timer(execute, null, dueTime, period);
        }

        private static void execute(object stateInfo)
        {
            // A tick that comes while the previous one is still running is skipped.
            if (Interlocked.Exchange(ref emExecucao, 1) == 1)
            {
                return;
            }

            try
            {
                // Checked on every tick, so the server can pause the whole job without stopping
                // the timer; false ends the tick before any company is touched.
                var autorizaDownload = RestClient.Get<bool>("ComprasAPI/DFes/AutorizaDownload");

                if (!autorizaDownload)
                {
                    return;
                }

                // Fetched once and shared by both loops, so both phases work on the same company
                // list.
                var empresas = Cache.EmpresaCache.ListaEmpresasDistintasAtivas();
                
                if (IsDownloadDeDistribuicoesHabilitado)
                {
                    foreach (var empresa in empresas)
                    {
                        obtemDfes(empresa);
                    }
                }

                // Runs only after every download has been posted, so summaries saved earlier in
                // this tick were sent before the listing is requested.
                if (IsManifestarCienciaHabilitado)
                {
                    foreach (var empresa in empresas)
                    {
                        manifestaCienciaDaOperacao(empresa);
                    }
                }
            }
            catch (Exception)
            {
                // Nothing to do
            }
            finally
            {
                // Reset in finally so that an early return or an exception still lets the next
                // tick run.
                Interlocked.Exchange(ref emExecucao, 0);
            }
        }

        private static void obtemDfes(EmpresaDTO empresa)
        {
            try
            {
                // A company without a certificate name or headquarters address is skipped; the
                // address is needed below to get the state code.
                if (empresa.NomeCertificadoNFe == null)
                {
                    return;
                }

                if (empresa.EnderecoDaSede == null)
                {
                    return;
                }

                var nfeConector = new NFeConector();
                nfeConector.InicializaComponente(empresa);
                
                // The query resumes from the last NSU the server has stored for this unformatted
                // CNPJ/CPF.
                var ultimoNsu = RestClient.Get<string>("ComprasAPI/DFes/ConsultaUltimoNsu", empresa.CnpjCpf.DesformataCnpjCpf());
                // The first two digits of an IBGE municipality code are the state code; for
                // example, 3550308 gives "35" and then 35.
                var ufAutor = empresa.EnderecoDaSede.CodigoIbgeDoMunicipio.Left(2).ToInt();
                var resumos = nfeConector.ConsultaDistribuicaoDFes(empresa.CnpjCpf.DesformataCnpjCpf(), ufAutor, ultimoNsu.ToLong());

                // An empty batch is not posted, so nothing is saved when there are no new
                // documents.
                if (!resumos.Resumos.Any())
                {
                    return;
                }

                RestClient.Post("ComprasAPI/DFes/SalvaResumos", resumos);
            }
            catch
            {
                // Nothing to do
            }
        }

        private static void manifestaCienciaDaOperacao(EmpresaDTO empresa)
        {
            try
            {
                if (empresa.NomeCertificadoNFe == null)
                {
                    return;
                }

                if (empresa.EnderecoDaSede == null)
                {
                    return;
                }

                // Only summaries received in the last ten days are listed, both ends included,
                // covering today minus 10 days through today.
                var filtro = new FiltroResumosNFesDTO
                             {
                                 IdEmpresa = empresa.Id,
                                 PeriodoDeRecebimento = new BasicPeriodoDTO
                                                 {
                                                     ConsiderarDataFinal = true,
                                                     ConsiderarDataInicial = true,
                                                     DataFinal = DateTime.Today,
                                                     DataInicial = DateTime.Today.AddDays(-10)
                                                 }
                             };

                var resumos = RestClient.Post<List<ResumoNFeDTO>>("ComprasAPI/DFes/ListaResumos", filtro);

                if (!resumos.Any())
                {
                    return;
                }

                // The connector is initialized only when there is at least one summary to process.
                var nfeConector = new NFeConector();
                nfeConector.InicializaComponente(empresa);

                foreach (var resumo in resumos)
                {
                    // Cancelled notes, notes already entered, and notes that already have any
                    // manifestation all get no Ciência.
                    if (resumo.SituacaoNFe == SituacaoNFeVO.Cancelada.Codigo)
                    {
                        continue;
                    }

                    if (resumo.DataDeEntrada != null)
                    {
                        continue;
                    }

                    if (resumo.CodigoManifestacao != TipoDeManifestacaoDoDestinatarioVO.SemManifestacao.Codigo)
                    {
                        continue;
                    }

                    // Each summary has its own try, so one failed transmission or registration
                    // does not stop the rest of the list.
                    try
                    {
                        resumo.CodigoManifestacao = TipoDeManifestacaoDoDestinatarioVO.Ciencia.Codigo;

                        var resposta =
                            nfeConector.TransmiteManifestacaoDoDestinatario(
                                TipoDeManifestacaoDoDestinatarioVO.Ciencia.Codigo, empresa.CnpjCpf.DesformataCnpjCpf(), null,
                                resumo.ChaveDeAcesso);

                        // A duplicate rejection means the event already exists, so it is still
                        // registered; any other rejection leaves the summary unregistered, so a
                        // later tick may pick it up again while it is inside the ten-day window.
                        if (resposta.Evento.InfEvento.IsRejeicao &&
                            !resposta.Evento.InfEvento.IsRejeicaoPorDuplicidade)
                        {
                            continue;
                        }

                        var registro = new RegistroDeManifestacaoDoDestinatarioDTO
                                       {
                                           CodigoManifestacao = TipoDeManifestacaoDoDestinatarioVO.Ciencia.Codigo,
                                           IdResumo = resumo.Id
                                       };

                        RestClient.Post("ComprasAPI/DFes/RegistraManifestacaoDoDestinatario", registro);
                    }
                    catch (Exception)
                    {
                        // Nothing to do.
                    }
                }
            }
            catch (Exception)
            {
                // Nothing to do
            }
        }
    }
}
