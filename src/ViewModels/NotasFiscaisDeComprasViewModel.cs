/*
 * Lists supplier purchase invoices and drives every action a user can take on them, from a window
 * reached through INotasFiscaisDeComprasView. recuperaNotas fetches invoices from the REST API
 * using the date and situation filter, and carregaNotas wraps each one in a NotaVM row. It passes
 * the rows through the column autofilter, appends one SumarioVM totals row that must stay last,
 * and reapplies the text search. Include, edit, import, posting to payables and the other actions
 * load full DTOs through service calls and open view dialogs. Afterwards they copy the result back
 * into the affected rows with adapta and call NotifyAll on the totals row so its sums are read
 * again. Shared state is the Notas list, filterManager, the last fetched DTO in notas, the
 * editable filter with its applied snapshot, and the current search text. Any new rows must be
 * inserted before the summary row.
 */
using DataTransfer.DTO;
using DataTransfer.Requests;
using Domain.Compras;
using Domain.selectable;
using Domain.service;
using Facilities.Caches;
using Facilities.classes;
using GRBase.servicos;
using GRBase.viewModel;
using ValnoVia.Factory;
using ValnoVia.Interfaces;
using GRNFe.Conector;
using Infra;
using Infra.NFe;
using Infra.Type;
using Infra.TypeExtension;
using Presentation.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Constants.VO;
using WebserviceClients.Rest;
using WebserviceClients.Services;
using static Constants.Constants;

namespace ValnoVia.ViewModels
{
    /// <summary>
    /// Public members are called by the view. Almost every action wraps its work in
    /// try/catch/finally: errors go to view.showMessage and the cursor is reset in finally. An
    /// ArgumentOutOfRangeException from a bad selection is swallowed, so the action simply does
    /// nothing.
    /// </summary>
    public class NotasFiscaisDeComprasViewModel : VmBase
    {
        /// <summary>
        /// atribuiUnidadesDeMedida compares the choice returned by
        /// ApresentaMensagemDeUnidadeDeMedidaNaoCadastrada against these three strings by value, so
        /// any change to their text must match what that call returns.
        /// </summary>
        public string Cancelar = "Cancelar";
        public string IncluirNoCadastro = "Incluir no cadastro...";
        public string UtilizarOutraJaCadastrada = "Utilizar outra já cadastrada...";
        private readonly INotasFiscaisDeComprasView view;
        /// <summary>
        /// Keeps the full row set given by carregaNotas and exposes the autofiltered subset as
        /// FilteredData. Rows added by IncluiNota or importaNota are appended to FilteredData
        /// directly so that they stay visible when filters are applied again.
        /// </summary>
        private readonly FilterManager<NotaVM> filterManager = new FilterManager<NotaVM>();
        /// <summary>
        /// The filter being edited. It is created lazily by Filtro. validaFiltro reads this field
        /// directly, so Filtro must have been read at least once before AplicaFiltro runs.
        /// </summary>
        private FiltroDeNotasFiscaisDeFornecedoresDTO filtro;
        /// <summary>
        /// Snapshot of the filter as last applied, or as first created. CancelaFiltro copies it
        /// back over the edited filter to undo changes that were not applied.
        /// </summary>
        private FiltroDeNotasFiscaisDeFornecedoresDTO cloneDoFiltro;
        /// <summary>
        /// Last result from the server. recuperaNotas fills it with the filtered list and
        /// ProcuraNaBase fills it with a search result, and carregaNotas rebuilds the rows from it.
        /// </summary>
        private NotasFiscaisDeEntradaDTO notas;
        /// <summary>
        /// Authors for the insumo-application form. The list is loaded on first use in
        /// GeraFichaDeAplicacaoDeInsumos and then reused for the life of this instance.
        /// </summary>
        private List<string> autores;
        private string textoParaBusca;
        /// <summary>
        /// Stays null until either archiving-id getter fetches it. The getters expect the folder
        /// parameter at index 0 and the document-type parameter at index 1.
        /// </summary>
        private List<ParametroDeSistemaDTO> parametrosParaArquivamento;
        private bool isBotoesDoFiltroVisiveis;

        /// <summary>
        /// Lazy creation: the first read builds a filter that shows only invoices not yet posted to
        /// payables, with the entry dates taken from the user's saved preferences. It also
        /// snapshots that state at once, so a cancel before any apply restores these defaults.
        /// </summary>
        private FiltroDeNotasFiscaisDeFornecedoresDTO Filtro
        {
            get
            {
                if (filtro != null)
                    return filtro;

                filtro = new FiltroDeNotasFiscaisDeFornecedoresDTO
                {
                    NaoLancadasEmContasAPagar = true,
                    DataDeEntradaInicial = Login.GetPreferenciaAsNullableDateTime("NotasFiscaisDeFornecedoresDataDeEntradaInicial"),
                    DataDeEntradaFinal = Login.GetPreferenciaAsNullableDateTime("NotasFiscaisDeFornecedoresDataDeEntradaFinal")
                };

                cloneDoFiltro = filtro.Clona();

                return filtro;
            }
        }

        /// <summary>
        /// Which set of search fields is offered depends on whether the fleet customization
        /// parameter is on.
        /// </summary>
        private List<CampoDeBuscaVO> CamposDeBusca
        {
            get
            {
                if (!IsCustomizacaoFrotas)
                    return Constants.Constants.CamposDeBuscaDeNotasFiscaisDeFornecedores.Campos;

                return Constants.Constants.CamposDeBuscaDeNotasFiscaisDeFornecedores.CamposDORNEVO;
            }
        }

        /// <summary>
        /// The getter resolves the field saved in the user's preference by name and falls back to
        /// the first available field when nothing matches. The setter saves only non-null values
        /// but raises the change notification in both cases.
        /// </summary>
        private CampoDeBuscaVO CampoDeBuscaVo
        {
            get => Constants.Constants.CamposDeBuscaDeNotasFiscaisDeFornecedores.Campo
                   (Login.GetPreferencia("NotasFiscaisDeFornecedoresCampoDeBusca")) ?? CamposDeBusca.First();
            set
            {
                if (CampoDeBuscaVo == value) return;
                if (value != null)
                    Login.SetPreferencia("NotasFiscaisDeFornecedoresCampoDeBusca", value.Nome);
                notify(nameof(CampoDeBuscaVo));
            }
        }

        /// <summary>
        /// Every distinct change runs pesquisaNotas right away, so the list is searched again on
        /// each edit of the text. The ordinal comparison means a change of letter case alone still
        /// counts as a change.
        /// </summary>
        public string TextoParaBusca
        {
            get => textoParaBusca;
            set
            {
                if (string.Equals(textoParaBusca, value, StringComparison.Ordinal)) return;
                textoParaBusca = value;
                notify(nameof(TextoParaBusca));
                pesquisaNotas();
            }
        }

        /// <summary>
        /// The situation and date setters change only the in-memory filter and reveal the
        /// apply/cancel buttons. Nothing is reloaded until AplicaFiltro runs.
        /// </summary>
        public bool LancadasEmContasAPagar
        {
            get => Filtro.LancadasEmContasAPagar;
            set
            {
                if (LancadasEmContasAPagar == value) return;
                Filtro.LancadasEmContasAPagar = value;
                IsBotoesDoFiltroVisiveis = true;
                notify(nameof(LancadasEmContasAPagar));
            }
        }

        public bool NaoLancadasEmContasAPagar
        {
            get => Filtro.NaoLancadasEmContasAPagar;
            set
            {
                if (NaoLancadasEmContasAPagar == value) return;
                Filtro.NaoLancadasEmContasAPagar = value;
                IsBotoesDoFiltroVisiveis = true;
                notify(nameof(NaoLancadasEmContasAPagar));
            }
        }

        /// <summary>
        /// Shown as dd/MM/yyyy, or as an empty string when there is no date. The setter compares
        /// the incoming text with that formatted form and then parses it with MyDate.ParseNull, so
        /// text in a different layout that parses to the same date is still stored and still
        /// reveals the filter buttons.
        /// </summary>
        public string DataDeEntradaInicial
        {
            get
            {
                if (Filtro.DataDeEntradaInicial.HasValue)
                    return Filtro.DataDeEntradaInicial.Value.ToString("dd/MM/yyyy");

                return string.Empty;
            }
            set
            {
                if (string.Equals(DataDeEntradaInicial, value, StringComparison.Ordinal)) return;
                Filtro.DataDeEntradaInicial = MyDate.ParseNull(value);
                IsBotoesDoFiltroVisiveis = true;
                notify(nameof(DataDeEntradaInicial));
            }
        }

        /// <summary>
        /// Same string-to-date handling as the initial date, applied to the upper bound of the
        /// entry-date range.
        /// </summary>
        public string DataDeEntradaFinal
        {
            get
            {
                if (Filtro.DataDeEntradaFinal.HasValue)
                    return Filtro.DataDeEntradaFinal.Value.ToString("dd/MM/yyyy");

                return string.Empty;
            }
            set
            {
                if (string.Equals(DataDeEntradaFinal, value, StringComparison.Ordinal)) return;
                Filtro.DataDeEntradaFinal = MyDate.ParseNull(value);
                IsBotoesDoFiltroVisiveis = true;
                notify(nameof(DataDeEntradaFinal));
            }
        }

        public bool IsVerticalAgricola =>
            Cache.ParametroDeSistemaCache.IsVerticalAgricola;

        public bool IsCustomizacaoFrotas =>
            Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS");

        /// <summary>
        /// Attachment features are controlled by numeric access codes checked through
        /// Login.PodeAcessar. The code that matches each feature is set by the login service.
        /// </summary>
        public bool IsAnexacaoDeDocumentosHabilitada =>
            Login.PodeAcessar(682);

        public bool IsConsultaDeAnexosHabilitada =>
            Login.PodeAcessar(683);

        /// <summary>
        /// The tag column is visible only when a tag association with this exact label exists.
        /// RotuloDaTag1 reads the same association to get the column caption.
        /// </summary>
        public bool IsTag1Visivel =>
            Cache.TagCache.ConsultaAssociacao("Notas fiscais de fornecedores - Tag 1") != null;

        /// <summary>
        /// Only the filter edit setters make this true, and only AplicaFiltro and CancelaFiltro
        /// make it false. The setter is private for that reason.
        /// </summary>
        public bool IsBotoesDoFiltroVisiveis
        {
            get => isBotoesDoFiltroVisiveis;
            private set
            {
                if (isBotoesDoFiltroVisiveis == value) return;
                isBotoesDoFiltroVisiveis = value;
                notify(nameof(IsBotoesDoFiltroVisiveis));
            }
        }

        public bool IsEdicaoDeMovimentoDeRebanhoVisivel =>
            Login.PodeAcessar(719);

        public bool IsAlteracaoDeFornecedorHabilitada =>
            Login.PodeAcessar(410);

        /// <summary>
        /// Falls back to the literal caption "Tag1" when no association is configured.
        /// </summary>
        public string RotuloDaTag1
        {
            get
            {
                var associacao = Cache.TagCache.ConsultaAssociacao("Notas fiscais de fornecedores - Tag 1");
                if (associacao != null)
                    return associacao.Rotulo;

                return "Tag1";
            }
        }

        /// <summary>
        /// Under the fleet customization the order column is shown as "OS" instead of "Pedido".
        /// </summary>
        public string RotuloDoPedido
        {
            get
            {
                if (!IsCustomizacaoFrotas)
                    return "Pedido";

                return "OS";
            }
        }

        /// <summary>
        /// The user's preference overrides the system-wide default. IncluiNota recognizes "Data
        /// corrente" and "Data de emissão"; any other value gives an entry date of
        /// DateTime.MinValue.
        /// </summary>
        public string PadraoDoUsuarioParaDataDeEntrada
        {
            get => Login.GetPreferencia("NotasFiscaisDeFornecedoresPadraoParaDataDeEntrada", Cache.ParametroDeSistemaCache.PadraoParaDataDeEntrada);
            set
            {
                if (string.Equals(PadraoDoUsuarioParaDataDeEntrada, value, StringComparison.Ordinal)) return;
                Login.SetPreferencia("NotasFiscaisDeFornecedoresPadraoParaDataDeEntrada", value);
                notify(nameof(PadraoDoUsuarioParaDataDeEntrada));
            }
        }

        /// <summary>
        /// The first read of this getter or of IdTipoDeDocumentoNotaXML fetches both archiving
        /// parameters in one call and overwrites their cached values and timestamps, so the other
        /// getter then skips the fetch. If the GET throws, the field stays null and the next read
        /// tries again. In every case the value returned comes from the parameter cache.
        /// </summary>
        public int IdPastaDeDestinoNotaXML
        {
            get
            {
                if (parametrosParaArquivamento == null)
                    try
                    {
                        view.showWaitCursor();
                        parametrosParaArquivamento = WebserviceClients.Rest.RestClient.Get<List<ParametroDeSistemaDTO>>("ComprasAPI/NotasFiscaisDeEntrada/ParametrosParaArquivamento");
                        var idPasta = Cache.ParametroDeSistemaCache.Consulta("ID_PASTA_ANEXOS");
                        // Index 0 is taken as the attachment folder and index 1 as the document
                        // type. A reply with fewer than two entries throws here; the error is
                        // shown and the older cached values are returned.
                        idPasta.Valor = parametrosParaArquivamento[0].Valor;
                        idPasta.TimeStamp = parametrosParaArquivamento[0].TimeStamp;
                        var idTipo = Cache.ParametroDeSistemaCache.Consulta("ID_TIPO_DE_DOCUMENTO_NOTA_XML");
                        idTipo.Valor = parametrosParaArquivamento[1].Valor;
                        idTipo.TimeStamp = parametrosParaArquivamento[1].TimeStamp;
                    }
                    catch (Exception e)
                    {
                        view.showMessage(e);
                    }
                    finally
                    {
                        view.showDefaultCursor();
                    }
                return Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("ID_PASTA_ANEXOS");
            }
            // Saves the new folder id as a system parameter and copies the returned timestamp onto
            // the cached entry, so the next save uses the stored version. If the parameter is
            // missing from the cache, nothing is saved. The change notification is raised even
            // when the save fails.
            set
            {
                // This reads the getter, so the first write can also trigger the lazy fetch of the
                // archiving parameters before the comparison is made.
                if (IdPastaDeDestinoNotaXML == value) return;
                try
                {
                    var id = Cache.ParametroDeSistemaCache.Consulta("ID_PASTA_ANEXOS");
                    if (id != null)
                    {
                        id.Valor = value.ToString();
                        view.showWaitCursor();
                        var gravado = Administracao.SalvaParametroDeSistema(Login.SessionId, id);
                        id.TimeStamp = gravado.TimeStamp;
                    }
                }
                catch (Exception e)
                {
                    view.showMessage(e);
                }
                finally
                {
                    view.showDefaultCursor();
                }
                notify(nameof(IdPastaDeDestinoNotaXML));
            }
        }

        /// <summary>
        /// Same lazy fetch and save flow as IdPastaDeDestinoNotaXML, for the document type given to
        /// archived invoice XML files.
        /// </summary>
        public int IdTipoDeDocumentoNotaXML
        {
            get
            {
                if (parametrosParaArquivamento == null)
                    try
                    {
                        view.showWaitCursor();
                        parametrosParaArquivamento = WebserviceClients.Rest.RestClient.Get<List<ParametroDeSistemaDTO>>("ComprasAPI/NotasFiscaisDeEntrada/ParametrosParaArquivamento");
                        var idPasta = Cache.ParametroDeSistemaCache.Consulta("ID_PASTA_ANEXOS");
                        idPasta.Valor = parametrosParaArquivamento[0].Valor;
                        idPasta.TimeStamp = parametrosParaArquivamento[0].TimeStamp;
                        var idTipo = Cache.ParametroDeSistemaCache.Consulta("ID_TIPO_DE_DOCUMENTO_NOTA_XML");
                        idTipo.Valor = parametrosParaArquivamento[1].Valor;
                        idTipo.TimeStamp = parametrosParaArquivamento[1].TimeStamp;
                    }
                    catch (Exception e)
                    {
                        view.showMessage(e);
                    }
                    finally
                    {
                        view.showDefaultCursor();
                    }
                return Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("ID_TIPO_DE_DOCUMENTO_NOTA_XML");
            }
            set
            {
                if (IdTipoDeDocumentoNotaXML == value) return;
                try
                {
                    var tipo = Cache.ParametroDeSistemaCache.Consulta("ID_TIPO_DE_DOCUMENTO_NOTA_XML");
                    if (tipo != null)
                    {
                        tipo.Valor = value.ToString();
                        view.showWaitCursor();
                        var gravado = Administracao.SalvaParametroDeSistema(Login.SessionId, tipo);
                        tipo.TimeStamp = gravado.TimeStamp;
                    }
                }
                catch (Exception e)
                {
                    view.showMessage(e);
                }
                finally
                {
                    view.showDefaultCursor();
                }
                notify(nameof(IdTipoDeDocumentoNotaXML));
            }
        }

        /// <summary>
        /// importaNota reads this level when the recipient's state registration is unknown or
        /// belongs to another company. 1 asks the user to confirm, 2 rejects the invoice, and any
        /// other value continues without asking.
        /// </summary>
        public int NivelDeValidacaoInscricaoEstadual =>
            Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("NIVEL_VALIDACAO_INSCRICAO_ESTADUAL_COMPRAS");

        public bool IsDocumentosFiscaisIcmsVisiveis =>
            Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("SPED_FISCAL_ICMS_IPI_ATIVADO");

        /// <summary>
        /// Both this flag and IsDocumentosFiscaisIcmsVisiveis depend on the same SPED parameter, so
        /// they always have the same value.
        /// </summary>
        public bool IsModalidadeFreteVisivel =>
            Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("SPED_FISCAL_ICMS_IPI_ATIVADO");

        public bool IsIrpfAtivado =>
            Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("IRPF_ATIVADO");

        public bool IsCriacaoDeFichaDeAplicacaoDeInsumosVisivel
            => Login.PodeAcessar(246);

        public ContaContabilDTO ContaContabilDeFornecedores
            => Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_FORNECEDORES");


        /// <summary>
        /// Bound to the grid. After carregaNotas the last element is always a SumarioVM whose Nota
        /// is null. Index checks such as Count - 1, Count - 2 and LastIndex - 1 exist to keep that
        /// row out of any action that reads Nota.
        /// </summary>
        public ExtendedBindingList<NotaVM> Notas { get; } = new ExtendedBindingList<NotaVM>();

        /// <summary>
        /// The rows are loaded before the caches are refreshed. The listed caches serve later
        /// dialogs and imports, and the fleet accounting rules are loaded only when that
        /// customization is on.
        /// </summary>
        public NotasFiscaisDeComprasViewModel(INotasFiscaisDeComprasView view)
        {
            this.view = view;
            CarregaNotas();
            Cache.Atualiza(new List<CacheBase>
                {
                    Cache.EmpresaCache,
                    Cache.UnidadeDeMedidaCache,
                    Cache.GrupoDeEstoqueCache,
                    Cache.ItemDeEstoqueCache,
                    Cache.AnoAgricolaCache,
                    Cache.UnidadeDeNegocioCache,
                    Cache.MoedaCache,
                    Cache.LocalDeArmazenagemCache,
                    Cache.ClienteFornecedorCache
                }
            );

            if (IsCustomizacaoFrotas)
                Cache.RegraDeContabilizacaoDORNEVOCache.Carrega();
        }

        /// <summary>
        /// The order matters: recuperaNotas fetches into the notas field, then carregaNotas
        /// rebuilds the rows from it. If the fetch fails, the rows are rebuilt from whatever notas
        /// held before.
        /// </summary>
        public void CarregaNotas()
        {
            recuperaNotas();
            carregaNotas();
        }

        /// <summary>
        /// Sorting is done by the binding list itself, using the property name of the clicked
        /// column.
        /// </summary>
        public void OrdenaNotas(string nomeDaPropriedade)
        {
            try
            {
                view.showWaitCursor();
                Notas.Sort(nomeDaPropriedade);
            }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// The user edits a copy of the column's filter options, so cancelling the dialog leaves
        /// the active filter unchanged. Confirmed choices are copied back into the original options
        /// object that filterManager holds.
        /// </summary>
        public void FiltraNotas(string nomeDaPropriedade)
        {
            try
            {
                var originalOptions = filterManager.GetOptions(nomeDaPropriedade);
                var options = CloneObject<SelectableList>.Clone(originalOptions);
                if (!view.SelecionaOpcoesDeAutoFiltro(options)) return;
                CloneObject<SelectableList>.Clone(options, ref originalOptions);
                view.showWaitCursor();
                // The summary row is set aside before the rows are replaced and added back
                // afterwards. Replace installs only filtered data rows, and NotifyAll makes the
                // totals recompute over the rows now visible.
                var sumario = Notas.Last();
                filterManager.ApplyFilters();
                Notas.Replace(filterManager.FilteredData.ToList());
                Notas.AddItem(sumario);
                sumario.NotifyAll();
                // The text search runs only when some text has been set. A null search text means
                // no search has ever been entered.
                if (textoParaBusca != null)
                    pesquisaNotas();
            }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Used by the view to mark columns that currently have an autofilter.
        /// </summary>
        public bool FiltroAtivado(string nomeDaPropriedade)
            => filterManager != null && filterManager.IsFiltered(nomeDaPropriedade);

        /// <summary>
        /// Builds a new invoice filled from user preferences and cached defaults, opens the edit
        /// dialog, and adds a row only when the dialog confirms.
        /// </summary>
        public void IncluiNota()
        {
            try
            {
                // The emission date comes from the last value saved in preferences, or today. The
                // entry date then follows the user's default setting, as the switch below shows.
                var dataDeEmissao = Login.GetPreferenciaAsDateTime("NotasFiscaisDeFornecedoresDataDeEmissao", DateTime.Today).Date;

                var dataDeEntrada = PadraoDoUsuarioParaDataDeEntrada switch
                {
                    "Data corrente" => DateTime.Today,
                    "Data de emissão" => dataDeEmissao,
                    _ => DateTime.MinValue
                };

                var anoAgricola = Cache.AnoAgricolaCache.Consulta(dataDeEntrada);
                // When there is no saved supplier preference, the first active supplier is used as
                // the default.
                var idFornecedor = Login.GetPreferenciaAsInt("ID_FORNECEDOR", Cache.ClienteFornecedorCache.FornecedoresAtivos.FirstOrDefault().Id);
                var fornecedor = Cache.ClienteFornecedorCache.Consulta(idFornecedor);
                var idEmpresa = Login.GetPreferenciaAsInt("ID_EMPRESA");
                // A saved company preference wins; otherwise the first active company is used.
                var empresa = idEmpresa != null ? Cache.EmpresaCache.Consulta(idEmpresa.Value): Cache.EmpresaCache.EmpresasAtivas.FirstOrDefault();
                
                // The state registration is pre-filled only when exactly one candidate remains:
                // active, owned by the chosen company, and, when IRPF is on, linked to a main
                // property. For example, two matches or none leave it null for the user to choose.
                var ies = CacheLocal.InscricoesEstaduais.Where(i => i.Ativa
                                                             && i.IdEmpresa == empresa.Id
                                                             && (!IsIrpfAtivado || i.IdImovelPrincipal != null))
                                                        .OrderBy(i => i.Numero).ToList();
                var inscricaoEstadual = ies.Count == 1 ? ies.First() : null;
                var nota = new NotaFiscalDeCompraDTO
                {
                    CnpjCpfDoFornecedor = fornecedor?.CpfCnpj,
                    DataDeEmissao = dataDeEmissao,
                    DataDeEntrada = dataDeEntrada,
                    Empresa = new NotaFiscalDeCompraDTO.EmpresaDTO
                    {
                        CnpjCpf = empresa.CnpjCpf,
                        Id = empresa.Id,
                        NomeFantasia = empresa.Nome,
                        RazaoSocial = empresa.RazaoSocial
                    },
                    IdAnoAgricola = anoAgricola?.Id ?? 0,
                    IdFornecedor = idFornecedor,
                    IdInscricaoEstadual = inscricaoEstadual?.Id,
                    InscricaoEstadualDoFornecedor = fornecedor?.InscricaoEstadual,
                    IdTipoDeEntrada = Login.GetPreferenciaAsInt("NotasFiscaisDeFornecedoresIdTipoDeEntrada",
                                                              TipoDeEntradaVO.Compra.Id),
                    Itens = new ExtendedBindingList<NotaFiscalDeCompraDTO.ItemDTO>(),
                    LancamentoContabil = new LancamentoContabilDTO(),
                    NomeDoAnoAgricola = anoAgricola?.AnoFormatado,
                    NomeDoFornecedor = fornecedor?.Nome,
                    NomeFantasiaDoFornecedor = fornecedor?.NomeFantasia,
                    NotasReferenciadas = new List<NotaFiscalDeCompraDTO.NotaReferenciadaDTO>(),
                    NumeroDaInscricaoEstadual = inscricaoEstadual?.Numero,
                    Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO
                    {
                        Itens = new List<NotaFiscalDeCompraDTO.RetencaoDTO>()
                    },
                    SiglaDoEstadoDeOrigem = fornecedor?.Municipio?.SiglaDoEstado
                };
                // Seeds the withholding list with every tax name that allows withholding before
                // the dialog opens.
                nota.MergeRetencoes(NomeDeImposto.NomesDeImpostosComRetencao);
                if (!view.EditaNota(nota)) return;
                var notaVM = new NotaVM(new NotasFiscaisDeEntradaDTO.Nota());
                adapta(nota, notaVM);
                // Inserting at Count - 1 places the new row just before the summary. Adding it to
                // FilteredData keeps it shown by later autofilter passes, and NotifyAll on the
                // last row refreshes the totals.
                Notas.InsertNewItem(Notas.Count - 1, notaVM);
                filterManager.FilteredData.Add(notaVM);
                Notas.Last().NotifyAll();
            }
            catch (Exception e)
            {
                view.showMessage(e);
            }
        }

        /// <summary>
        /// The summary row is ignored. The full invoice is loaded from the server because the rows
        /// hold only list fields.
        /// </summary>
        public void AlteraNota(int indice)
        {
            try
            {
                if (indice == Notas.Count - 1) return;
                var notaVM = Notas[indice];
                var nota = carregaNota(notaVM.Id.Value);
                // An invoice that already has an amount posted to payables is opened read-only
                // unless the user holds access code 229.
                if (nota.ValorIntegrado > 0 && !Login.PodeAcessar(229))
                {
                    ConsultaNota(indice);
                    return;
                }
                // The dialog is read-only when any storage location used by the items is outside
                // the user's permitted locations.
                var isSomenteLeitura = !acessoPermitidoAosLocaisDeArmazenagem(nota);
                if (!view.EditaNota(nota, isSomenteLeitura)) return;
                // adapta copies the saved DTO back into the existing row in place, so the row
                // keeps its position and its filter membership.
                adapta(nota, notaVM);
                notaVM.NotifyAll();
                Notas.Last().NotifyAll();
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Deletion is refused, in this order, for restricted storage locations, for invoices
        /// already posted to payables, and for invoices whose freight document already has an
        /// authorized payment. Only after these checks is the user asked to confirm.
        /// </summary>
        public void ExcluiNota(int indice)
        {
            try
            {
                if (indice == Notas.Count - 1) return;
                var notaVM = Notas[indice];
                var nota = carregaNota(notaVM.Id.Value);
                if (!acessoPermitidoAosLocaisDeArmazenagem(nota))
                    throw new Exception("Acesso não permitido ao local de armazenagem!");
                if (nota.IsPossuiIntegracoesComContasAPagar)
                    throw new Exception("Nota já lançada em contas a pagar!");
                if (nota.ConhecimentoDeTransporte?.IdAutorizacaoDePagamento != null)
                    throw new Exception("Operação não permitida para nota contendo frete com pagamento já autorizado!");
                if (!view.Confirma("Confirma exclusão?")) return;
                // Only the fleet customization asks whether the supplier cancelled the invoice.
                // That answer is passed on to the delete service call.
                var isCancelada = IsCustomizacaoFrotas && view.Confirma("A nota foi cancelada pelo fornecedor?");
                view.showWaitCursor();
                Compras.ExcluiNotaFiscalDeCompra(Login.SessionId, nota, isCancelada);
                Notas.Remove(notaVM);
                Notas.Last().NotifyAll();
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                // The message is upper-cased before the check, so a deadlock error reported in any
                // letter case is replaced by a retry hint about stock cost recalculation.
                if (e.Message.ToUpper().Contains("DEADLOCK"))
                    view.showMessage("Não foi possível completar a transação porque o sistema está recalculando os custos médios do estoque. Aguarde alguns segundos e tente novamente!");
                else
                    view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Opens the invoice read-only. The dialog's result is ignored because nothing can change.
        /// </summary>
        public void ConsultaNota(int indice)
        {
            try
            {
                if (indice == Notas.Count - 1) return;
                var notaVM = Notas[indice];
                var nota = carregaNota(notaVM.Id.Value);
                view.EditaNota(nota, true);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        public void ConsultaLancamentoContabilDaNota(IEnumerable<int> indices)
        {
            try
            {
                // The upper bound LastIndex - 1 is the last real invoice row, so the summary row
                // is out of range. Only the first selected index is used.
                indices.Valida(Notas.LastIndex - 1, true);
                var notaVM = Notas[indices.First()];
                view.showWaitCursor();
                var lancamento = ContabilidadeGerencial.ConsultaLancamentoContabilPorOrigem(
                    Login.SessionId, "NotaFiscalDeFornecedor", notaVM.Id.Value);
                view.showDefaultCursor();
                if (lancamento == null)
                    throw new Exception("Lançamento não encontrado!");
                view.ApresentaLancamentoContabil(lancamento);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// The freight document id is looked up by origin only once and then stored on the row's
        /// Nota, so later calls go straight to the accounting entry query.
        /// </summary>
        public void ConsultaLancamentoContabilDoFrete(IEnumerable<int> indices)
        {
            try
            {
                indices.Valida(Notas.LastIndex - 1, true);
                var notaVM = Notas[indices.First()];
                // A row whose freight total is zero has no linked freight document, so the query
                // stops with a message.
                if (notaVM.ValorTotalLiquidoFrete == 0)
                    throw new Exception("A nota não possui conhecimento de transporte vinculado!");
                if (!notaVM.Nota.IdConhecimentoDeTransporte.HasValue)
                {
                    view.showWaitCursor();
                    var conhecimento = Compras.ConsultaConhecimentoDeTransporteDaOrigem(Login.SessionId, "Nota Fiscal de Fornecedor", notaVM.Nota.Id);
                    if (conhecimento == null)
                        throw new Exception("Conhecimento de transporte não encontrado!");
                    notaVM.Nota.IdConhecimentoDeTransporte = conhecimento.Id;
                    view.showDefaultCursor();
                }
                view.showWaitCursor();
                var lancamento = ContabilidadeGerencial.ConsultaLancamentoContabilPorOrigem(
                    Login.SessionId, "FreteDeCompra", notaVM.Nota.IdConhecimentoDeTransporte.Value);
                view.showDefaultCursor();
                if (lancamento == null)
                    throw new Exception("Lançamento não encontrado!");
                view.ApresentaLancamentoContabil(lancamento);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Same flow as the invoice entry query, but for the origin used by stock returns from
        /// sales.
        /// </summary>
        public void ConsultaLancamentoContabilDaDevolucaoParaEstoque(IEnumerable<int> indices)
        {
            try
            {
                indices.Valida(Notas.LastIndex - 1, true);
                var notaVM = Notas[indices.First()];
                view.showWaitCursor();
                var lancamento = ContabilidadeGerencial.ConsultaLancamentoContabilPorOrigem(
                    Login.SessionId, "NotaFiscalDeFornecedorDevolucaoDeVenda", notaVM.Nota.Id);
                view.showDefaultCursor();
                if (lancamento == null)
                    throw new Exception("Lançamento não encontrado!");
                view.ApresentaLancamentoContabil(lancamento);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Posts one or more invoices to accounts payable together. The invoices are reloaded from
        /// the server, must all pass the checks below, and a payable entry built by
        /// LancamentoDeContasAPagarFactory is then edited in a dialog.
        /// </summary>
        public void LancaNotasEmContasAPagar(int[] indices)
        {
            try
            {
                indices.Valida(Notas.LastIndex - 1);
                var notasVM = indices.Select(i => Notas[i]).ToList();
                view.showWaitCursor();
                var notasDTO = Compras.ListaNotasFiscaisDeCompraIdentificadas(Login.SessionId,
                                                     notasVM.Select(n => n.Id.Value).ToArray()).ToList();
                view.showDefaultCursor();
                // Any invoice whose integrated amount already reaches its net value blocks the
                // whole batch. For example, 1000 integrated of 1000 net is rejected.
                if (notasDTO.Where(n => n.ValorIntegrado >= n.ValorLiquido).Any())
                    throw new Exception("Nota(s) já lançada(s) em contas a pagar!");
                foreach (var nota in notasDTO)
                {
                    // Bonus, transfer and already-invoiced receipt entry types cannot be posted.
                    // The first such invoice found aborts the batch with that type's name.
                    if (nota.IdTipoDeEntrada == TipoDeEntradaVO.Bonificacao.Id
                        || nota.IdTipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferencia.Id
                        || nota.IdTipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferenciaContabilizavel.Id
                        || nota.IdTipoDeEntrada == TipoDeEntradaVO.RecebimentoDeCompraJaFaturada.Id)
                    {
                        var tipoDeEntrada = TipoDeEntradaVO.Tipo(nota.IdTipoDeEntrada);
                        throw new Exception($"Operação não permitida para o tipo de entrada '{tipoDeEntrada?.Nome}'!");
                    }
                }
                if (notasDTO.Where(nota => nota.Contabilizada == "Não").Any())
                    throw new Exception("Para esta operação selecione apenas notas já contabilizadas!");
                // All selected invoices must share one recipient company and one issuing supplier,
                // and purchases made without an order must be approved.
                if (notasDTO.Select(nota => nota.Empresa?.Id).Distinct().Count() > 1)
                    throw new Exception($"Para esta operação selecione apenas notas do mesmo destinatário!");
                if (notasDTO.Select(n => n.IdFornecedor).Distinct().Count() > 1)
                    throw new Exception($"Para esta operação selecione apenas notas do mesmo emitente!");
                if (notasDTO.Where(n => n.SituacaoDeCompraSemOrdem != null
                                      && n.SituacaoDeCompraSemOrdem != SituacaoDeAprovacaoVO.Aprovada.Codigo).Any())
                    throw new Exception("Para esta operação selecione apenas compras autorizadas!");
                var itens = new List<NotaFiscalDeCompraDTO.ItemDTO>();
                // In the fleet customization all items are gathered first, because the batch may
                // not mix service orders of different clients.
                if (IsCustomizacaoFrotas)
                {
                    foreach (var nota in notasDTO)
                        itens.AddRange(nota.Itens);
                    if (itens.Select(i => i.IdCliente).Distinct().Count() > 1)
                        throw new Exception($"Notas associadas a ordens de serviços de clientes diferentes!");
                }
                // The currency is taken from the first item of the first invoice. No quote is
                // looked up for a missing id or for id 1; any other id gets today's rate.
                var idMoeda = notasDTO.First().Itens.First().IdMoedaDaOrdemDeCompra;
                var valorDeMoeda = idMoeda == null || idMoeda == 1
                    ? null : recuperaValorDeMoeda(idMoeda.Value, DateTime.Today);
                var fornecedor = Cache.ClienteFornecedorCache.Consulta(notasDTO.First().IdFornecedor);
                if (fornecedor == null)
                    throw new Exception("Fornecedor não cadastrado!");

                LancamentoDeContasAPagarDTO lancamento;
                // The fleet path sums the remaining balances, asks the finance service for payment
                // terms over those invoices, and passes the first client's trade name to the
                // factory. The other path builds the entry from the supplier's collection method
                // only.
                if (IsCustomizacaoFrotas)
                {
                    var idCliente = itens.Where(item => item.IdCliente != null).Select(item => item.IdCliente).FirstOrDefault();
                    var cliente = Cache.ClienteFornecedorCache.Consulta(idCliente);
                    var nomeDoCliente = cliente == null ? string.Empty : cliente.NomeFantasia;
                    var valorTotal = notasDTO.Sum(n => n.SaldoAIntegrarComFinanceiro);
                    var idsDasNotas = notasDTO.Select(n => n.Id).ToArray();
                    view.showWaitCursor();
                    var prazosDePagamento = Financeiro.CalculaPrazoDePagamento(Login.SessionId, valorTotal, idsDasNotas);
                    view.showDefaultCursor();
                    lancamento = new LancamentoDeContasAPagarFactory().Cria(notasDTO, valorDeMoeda, prazosDePagamento, fornecedor.FormaDeCobranca, nomeDoCliente);
                }
                else
                    lancamento = new LancamentoDeContasAPagarFactory().Cria(notasDTO, valorDeMoeda, fornecedor.FormaDeCobranca);
                if (!view.EditaLancamentoEmContaAPagar(notasDTO, lancamento)) return;
                // The DTOs were loaded before the posting, so adapta brings back the old
                // integrated amount. ValorContasAPagar is then set to the net value so that each
                // row shows a balance of zero.
                foreach (var nota in notasDTO)
                {
                    var notaVM = Notas.FirstOrDefault(p => p.Id == nota.Id);
                    adapta(nota, notaVM);
                    notaVM.Nota.ValorContasAPagar = notaVM.Nota.ValorLiquido;
                    notaVM.NotifyAll();
                }
                Notas.Last().NotifyAll();
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Links invoices to existing payables instead of creating a new one. The selection is
        /// checked by hand: empty, or including the summary row, is rejected.
        /// </summary>
        public void VinculaNotasAContaAPagar(int[] indices)
        {
            try
            {
                if (indices.Any() == false)
                    throw new Exception("Selecione uma ou mais notas!");
                var ultimaLinha = Notas.Count - 1;
                if (indices.Contains(ultimaLinha))
                    throw new Exception("Seleção incorreta!");
                var idsDasNotas = indices.Select(indice => Notas[indice]).Select(p => p.Id.Value).ToArray();
                var notasDTO = Compras.ListaNotasFiscaisDeCompraIdentificadas(Login.SessionId, idsDasNotas).ToList();
                // Any invoice with no remaining balance blocks the link. Unlike posting, the entry
                // type is not checked here.
                if (notasDTO.Any(n => n.SaldoAIntegrarComFinanceiro <= 0))
                    throw new Exception("Nota(s) já lançada(s) em contas a pagar!");
                if (notasDTO.Any(nota => nota.Contabilizada == "Não"))
                    throw new Exception("Para esta operação selecione apenas notas já contabilizadas!");
                if (notasDTO.Select(nota => nota.Empresa?.Id).Distinct().Count() > 1)
                    throw new Exception("Para esta operação selecione apenas notas do mesmo destinatário!");
                if (notasDTO.Select(n => n.IdFornecedor).Distinct().Count() > 1)
                    throw new Exception("Para esta operação selecione apenas notas do mesmo emitente!");
                if (notasDTO.Where(n => n.SituacaoDeCompraSemOrdem != null
                                        && n.SituacaoDeCompraSemOrdem != SituacaoDeAprovacaoVO.Aprovada.Codigo).Any())
                    throw new Exception("Para esta operação selecione apenas compras autorizadas!");
                if (!view.ApresentaContasAPagarParaVinculacao(notasDTO)) return;
                // Each selected row is refreshed from the DTOs loaded before the dialog, and then
                // the totals are refreshed.
                foreach (var nota in notasDTO)
                {
                    var notaVM = Notas.FirstOrDefault(p => p.Id == nota.Id);
                    adapta(nota, notaVM);
                }
                Notas.Last().NotifyAll();
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// After the dialog confirms, the invoice is loaded again because the links may have
        /// changed, and the row is refreshed from that fresh copy.
        /// </summary>
        public void ConsultaContasAPagarVinculadas(int indice)
        {
            try
            {
                if (indice == Notas.Count - 1) return;
                var notaVM = Notas[indice];
                var nota = carregaNota(notaVM.Id.Value);
                if (!view.ApresentaContasAPagarVinculadas(nota)) return;
                nota = carregaNota(notaVM.Nota.Id);
                adapta(nota, notaVM);
                Notas.Last().NotifyAll();
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Marks the selected invoices as not needing a payable. After the service call each row is
        /// set as fully integrated, so its balance shows zero without a reload.
        /// </summary>
        public void DispensaLancamentoEmContaAPagar(int[] indices)
        {
            try
            {
                indices.Valida(Notas.LastIndex - 1);
                var notasVM = indices.Select(i => Notas[i]).ToList();
                var idsDasNotas = notasVM.Select(n => n.Id.Value).ToArray();
                if (!view.Confirma("Confirma a dispensa?")) return;
                view.showWaitCursor();
                Compras.DispensaLancamentoDeNotasFiscaisDeCompraEmContasAPagar(Login.SessionId, idsDasNotas);
                foreach (var notaVM in notasVM)
                {
                    notaVM.Nota.ValorContasAPagar = notaVM.Nota.ValorLiquido;
                    notaVM.NotifyAll();
                }
                Notas.Last().NotifyAll();
                view.showInfo("Concluído!");
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Deserializes the NF-e file and runs the interactive import. Only when the invoice was
        /// saved is the same file reopened and archived as an XML attachment.
        /// </summary>
        public void ImportaNota(string path)
        {
            try
            {
                view.showWaitCursor();
                var nfe = new NFeDeserializer().Deserialize(path);
                var importada = importaNota(nfe);
                if (importada == null) return;
                using (var stream = File.OpenRead(path))
                    arquivaDocumentoXml(importada, stream);
            }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// The deserializer has already read the stream, so Position is reset to 0 before the same
        /// bytes are archived.
        /// </summary>
        public void ImportaNota(MemoryStream stream)
        {
            try
            {
                view.showWaitCursor();
                var nfe = new NFeDeserializer().Deserialize(stream);
                var importada = importaNota(nfe);
                if (importada == null) return;
                stream.Position = 0;
                arquivaDocumentoXml(importada, stream);
            }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Opens the transaction history for this invoice under the fixed table label, with a title
        /// built from its number.
        /// </summary>
        public void ConsultaLogDaNota(int indice)
        {
            try
            {
                if (indice == Notas.Count - 1) return;
                var notaVM = Notas[indice];
                var titulo = $"Nota Fiscal {notaVM.Nota.NumeroNotaFiscal}";
                view.ApresentaHistoricoDeTransacoes("NOTAS FISCAIS DE FORNECEDORES", notaVM.Nota.Id, titulo);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Prepares an insumo-application form for the stock items of one invoice. If the items use
        /// several storage locations, the user picks one from the permitted locations among them.
        /// </summary>
        public void GeraFichaDeAplicacaoDeInsumos(int indice)
        {
            try
            {
                if (indice == Notas.Count - 1) return;
                var notaVM = Notas[indice];
                var nota = carregaNota(notaVM.Nota.Id);
                // Only items with a storage location count. An invoice with none is not a stock
                // entry and is refused.
                var idsLocaisDeArmazenagem = nota.Itens.Where(i => i.IdLocalDeArmazenagem != null).Select(i => i.IdLocalDeArmazenagem.Value).Distinct().ToList();
                if (!idsLocaisDeArmazenagem.Any())
                    throw new Exception("Operação possível apenas com notas fiscais de entrada em estoque!");
                LocalDeArmazenagemDTO localDeArmazenagem;
                if (idsLocaisDeArmazenagem.Count == 1)
                    localDeArmazenagem = Cache.LocalDeArmazenagemCache.Consulta(idsLocaisDeArmazenagem.First());
                else
                {
                    var locais = Cache.LocalDeArmazenagemCache.LocaisPermitidos.Where(l => idsLocaisDeArmazenagem.Contains(l.Id)).ToList();
                    var extended = new ExtendedSelectableListFactory().Create(locais);
                    var item = view.SelecionaItem("Local de armazenagem", extended);
                    if (item == null) return;
                    localDeArmazenagem = Cache.LocalDeArmazenagemCache.Consulta(item.Id);
                }
                // The application date is the invoice entry date, and the agricultural year comes
                // from the invoice's accounting entry.
                var dto = new FichaDeAplicacaoDeInsumosDTO
                {
                    Aplicacoes = new List<FichaDeAplicacaoDeInsumosDTO.Aplicacao>(),
                    DataAtualizacao = DateTime.Today.Date,
                    DataDaAplicacao = nota.DataDeEntrada.Date,
                    IdAnoAgricola = nota.LancamentoContabil.IdAnoAgricola,
                    IdLocalDeArmazenagem = localDeArmazenagem.Id,
                    NomeDoAnoAgricola = nota.LancamentoContabil.NomeDoAnoAgricola,
                    NomeDoLocalDeArmazenagem = localDeArmazenagem.Nome
                };
                // Only the items stored in the chosen location become applications.
                var itens = nota.Itens.Where(i => i.IdLocalDeArmazenagem == localDeArmazenagem.Id && i.IdLocalDeArmazenagem != null);
                if (!itens.Any())
                    throw new Exception("Operação possível apenas com notas fiscais de entrada em estoque!");
                var unidades = Cache.UnidadeDeMedidaCache.UnidadesAtivas.ToDictionary(u => u.Id);
                foreach (var item in itens)
                {
                    // Each item needs a cost account and a unit that exists in the active unit
                    // cache, and that unit's basic unit (itself when none is set) must also be
                    // active.
                    if (item.IdContaCustoDespesa == null)
                        throw new Exception($"Grupo de estoque {item.NomeDoItemDeEstoque} sem conta de custo definida!");
                    if (item.IdUnidade == null)
                        throw new Exception($"Unidade de medida do produto {item.NomeDoItemDeEstoque} não informada!");
                    if (!unidades.ContainsKey(item.IdUnidade.Value))
                        throw new Exception($"Unidade de medida do produto {item.NomeDoItemDeEstoque} não cadastrada!");
                    var unidade = unidades[item.IdUnidade.Value];
                    // The quantity is converted into the basic unit. For example, 10 units whose
                    // multiple is 50 give a QuantidadeTotal of 500, shown with the basic unit's
                    // abbreviation.
                    var idUnidadeBasica = unidade.IdUnidadeBasica ?? unidade.Id;
                    if (!unidades.ContainsKey(idUnidadeBasica))
                        throw new Exception($"Unidade de medida do produto {item.NomeDoItemDeEstoque} não cadastrada!");
                    var unidadeBasica = unidades[idUnidadeBasica];
                    var aplicacao = new FichaDeAplicacaoDeInsumosDTO.Aplicacao
                    {
                        AbreviaturaDaUnidadeDeMedida = unidadeBasica.Abreviatura,
                        IdAnoAgricola = nota.LancamentoContabil.IdAnoAgricola,
                        IdContaContabilCusto = item.IdContaCustoDespesa.Value,
                        IdContaContabilEstoque = item.IdContaEstoque.Value,
                        IdEmpresa = nota.Empresa.Id,
                        IdItemDeEstoque = item.IdItem.Value,
                        IdUnidadeDeMedida = unidade.Id,
                        NomeDoItemDeEstoque = item.NomeDoItemDeEstoque,
                        QuantidadeTotal = item.Quantidade * unidade.Multiplo,
                        Valor = item.Valor
                    };
                    dto.Aplicacoes.Add(aplicacao);
                }
                autores ??= ControleAgricola.ListaAutoresDeFichasDeAplicacaoDeInsumos(Login.SessionId).ToList();
                view.EditaFichaDeAplicacaoDeInsumos(dto, autores);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Refreshes the shared caches, discards several local lookup lists, reloads the fleet
        /// rules when enabled, and then reloads the invoices with the current filter.
        /// </summary>
        public void AtualizaView()
        {
            Cache.Atualiza(new List<CacheBase>
                {
                    Cache.EmpresaCache,
                    Cache.UnidadeDeMedidaCache,
                    Cache.UnidadeDeMedidaCache,
                    Cache.GrupoDeEstoqueCache,
                    Cache.ItemDeEstoqueCache,
                    Cache.AnoAgricolaCache,
                    Cache.UnidadeDeNegocioCache,
                    Cache.MoedaCache,
                    Cache.LocalDeArmazenagemCache,
                    Cache.ClienteFornecedorCache
                }
            );
            CacheLocal.TiposDeDocumentos = null;
            CacheLocal.Balancas = null;
            CacheLocal.CentrosDeCustosAtivos = null;
            CacheLocal.Especialidades = null;
            CacheLocal.Motoristas = null;
            if (IsCustomizacaoFrotas)
                Cache.RegraDeContabilizacaoDORNEVOCache.Carrega();
            CarregaNotas();
        }

        /// <summary>
        /// Only a single non-summary row is accepted. Under the fleet customization, when the row
        /// has order numbers, the attachment name is "{supplier} - OS {orders} - NF {number}";
        /// otherwise it is "{supplier} - NF {number}".
        /// </summary>
        public void AnexaDocumentos(int[] indices)
        {
            try
            {
                if (!indices.Any()) return;
                if (indices.Length > 1)
                {
                    view.showInfo("Para essa operação, selecione apenas uma nota!");
                    return;
                }
                if (indices.First() == Notas.Count - 1) return;
                var notaVM = Notas[indices.First()];
                var nomeDoArquivo = IsCustomizacaoFrotas && !string.IsNullOrEmpty(notaVM.NumerosDosPedidos)
                    ? $"{notaVM.NomeDoFornecedor} - OS {notaVM.NumerosDosPedidos} - NF {notaVM.NumeroNotaFiscal}"
                    : $"{notaVM.NomeDoFornecedor} - NF {notaVM.NumeroNotaFiscal}";

                new ImportadorDeDocumentosCompartilhados(view).Importa(nomeDoArquivo, "Nota Fiscal de Fornecedor", notaVM.Nota.Id);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Same single-row rule as AnexaDocumentos. Here the name passed is "NF {number} -
        /// {supplier}".
        /// </summary>
        public void ConsultaAnexos(int[] indices)
        {
            try
            {
                if (!indices.Any()) return;
                if (indices.Length > 1)
                {
                    view.showInfo("Para essa operação, selecione apenas uma nota!");
                    return;
                }
                if (indices.First() == Notas.Count - 1) return;
                var notaVM = Notas[indices.First()];
                var nomeDoArquivo = $"NF {notaVM.NumeroNotaFiscal} - {notaVM.NomeDoFornecedor}";
                view.ConsultaDocumentosVinculados(nomeDoArquivo, "Nota Fiscal de Fornecedor", notaVM.Nota.Id);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Count - 2 is the index of the last invoice row, which leaves the summary row out. The
        /// annotation is linked to the first selected invoice.
        /// </summary>
        public void IncluiAnotacao(IEnumerable<int> indices)
        {
            try
            {
                indices.Valida(Notas.Count - 2, true);
                var notaVM = Notas[indices.First()];
                var anotacao = new AnotacaoDTO
                {
                    DataDeCriacao = DateTime.Now,
                    IdVinculo = VinculoDeAnotacaoVO.NotaFiscalDeFornecedor.Id,
                    IdObjeto = notaVM.Nota.Id,
                    IdUsuario = Login.IdUsuario
                };
                view.IncluiAnotacao(anotacao);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// When the invoice has no annotations, the user gets an info message instead of an empty
        /// dialog.
        /// </summary>
        public void ConsultaAnotacoes(IEnumerable<int> indices)
        {
            try
            {
                indices.Valida(Notas.Count - 2, true);
                var notaVM = Notas[indices.First()];
                var anotacoes = Ferramentas.ListaAnotacoesVinculadas(
                    Login.SessionId, VinculoDeAnotacaoVO.NotaFiscalDeFornecedor.Id, notaVM.Nota.Id).ToList();
                if (!anotacoes.Any())
                {
                    view.showInfo("Não há anotações relacionadas a este documento!");
                    return;
                }
                view.ConsultaAnotacoes(anotacoes);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Searches on the server by the chosen field and text. The result replaces notas
        /// regardless of the date filter. The chosen field is saved as a preference, and
        /// carregaNotas then also applies the text locally.
        /// </summary>
        public void ProcuraNaBase()
        {
            try
            {
                var argumentosParaBusca = new ArgumentosParaBuscaDTO(CampoDeBuscaVo, TextoParaBusca);
                if (!view.EditaArgumentosParaBusca(CamposDeBusca, argumentosParaBusca)) return;
                CampoDeBuscaVo = argumentosParaBusca.Campo;
                view.showWaitCursor();
                notas = WebserviceClients.Rest.RestClient.Post<NotasFiscaisDeEntradaDTO>(
                   "ComprasAPI/ListaNotasFiscaisDeEntradaContendo", argumentosParaBusca);
                notas.Denormaliza();
                carregaNotas();
            }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// The filter is validated first. On failure nothing is saved, the buttons stay visible,
        /// and the rows are not reloaded. On success the snapshot is refreshed, the dates are saved
        /// as preferences, and the invoices are fetched again.
        /// </summary>
        public void AplicaFiltro()
        {
            try
            {
                validaFiltro();
                IsBotoesDoFiltroVisiveis = false;
                cloneDoFiltro = Filtro.Clona();
                Login.SetPreferencia("NotasFiscaisDeFornecedoresDataDeEntradaInicial", Filtro.DataDeEntradaInicial);
                Login.SetPreferencia("NotasFiscaisDeFornecedoresDataDeEntradaFinal", Filtro.DataDeEntradaFinal);
                CarregaNotas();
            }
            catch (Exception e)
            {
                view.showMessage(e);
            }
        }

        /// <summary>
        /// Restores the snapshot into the edited filter and notifies all four bound filter
        /// properties, so the controls show the restored values.
        /// </summary>
        public void CancelaFiltro()
        {
            IsBotoesDoFiltroVisiveis = false;
            FiltroDeNotasFiscaisDeFornecedoresDTO.Copia(cloneDoFiltro, Filtro);
            notify(nameof(LancadasEmContasAPagar));
            notify(nameof(NaoLancadasEmContasAPagar));
            notify(nameof(DataDeEntradaInicial));
            notify(nameof(DataDeEntradaFinal));
        }

        /// <summary>
        /// Requires a real invoice row to be selected, but the new herd movement starts empty and
        /// is not linked to that invoice here.
        /// </summary>
        public void IncluiMovimentoDeRebanho(int[] indices)
        {
            try
            {
                if (!IsEdicaoDeMovimentoDeRebanhoVisivel) return;
                indices.Valida(Notas.Count - 2, true);
                var movimento = new MovimentoDeRebanhoDTO
                {
                    UnidadeDoPreco = "Kg",
                    Itens = new List<MovimentoDeRebanhoDTO.Item>()
                };
                view.EditaMovimentoDeRebanho(movimento);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// With exactly one linked movement it is opened directly; with several the user picks one.
        /// The full movement is then loaded by id from the livestock API.
        /// </summary>
        public void AlteraMovimentoDeRebanho(int[] indices)
        {
            try
            {
                if (!IsEdicaoDeMovimentoDeRebanhoVisivel) return;
                indices.Valida(Notas.Count - 2, true);
                var notaVM = Notas[indices.First()];
                view.showWaitCursor();
                var movimentos = PecuariaService.ListaMovimentosDeRebanhoVinculadosANotaDeFornecedor(Login.SessionId, notaVM.Nota.Id);
                if (!movimentos.Any())
                {
                    view.showInfo("Não há movimentos vinculados a essa nota!");
                    return;
                }
                var movimentoSelecionado = movimentos.Count == 1 ? movimentos.First() : view.SelecionaMovimentoDeRebanho(movimentos.ToList());
                if (movimentoSelecionado == null) return;
                var dto = RestClient.Get<MovimentoDeRebanhoDTO>("PecuariaAPI/MovimentosDeRebanho/Movimento", movimentoSelecionado.IdMovimento);
                view.EditaMovimentoDeRebanho(dto);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Offers incoming herd movements dated within 720 days before or after the invoice entry
        /// date, and links the one the user picks.
        /// </summary>
        public void VinculaMovimentoDeRebanho(int[] indices)
        {
            try
            {
                if (!IsEdicaoDeMovimentoDeRebanhoVisivel) return;
                indices.Valida(Notas.Count - 2, true);
                var notaVM = Notas[indices.First()];
                view.showWaitCursor();
                var movimentos = PecuariaService.ListaMovimentosDeRebanhoPorNaturezaEPeriodo(
                    Login.SessionId, "Entrada", notaVM.Nota.DataDeEntrada.AddDays(-720), notaVM.Nota.DataDeEntrada.AddDays(720));
                if (!movimentos.Any())
                {
                    view.showInfo("Não há movimentos de entrada sem vínculo!");
                    return;
                }
                var movimentoSelecionado = view.SelecionaMovimentoDeRebanho(movimentos.ToList());
                if (movimentoSelecionado == null) return;
                PecuariaService.VinculaMovimentoDeRebanhoANotaDeFornecedor(
                    Login.SessionId, movimentoSelecionado.IdMovimento, notaVM.Nota.Id);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Always asks the user to pick, even when only one movement is linked.
        /// </summary>
        public void DesvinculaMovimentoDeRebanho(int[] indices)
        {
            try
            {
                if (!IsEdicaoDeMovimentoDeRebanhoVisivel) return;
                indices.Valida(Notas.Count - 2, true);
                var notaVM = Notas[indices.First()];
                view.showWaitCursor();
                var movimentos = PecuariaService.ListaMovimentosDeRebanhoVinculadosANotaDeFornecedor(Login.SessionId, notaVM.Nota.Id);
                if (!movimentos.Any())
                {
                    view.showInfo("Não há movimentos vinculados a essa nota!");
                    return;
                }
                var movimentoSelecionado = view.SelecionaMovimentoDeRebanho(movimentos.ToList());
                if (movimentoSelecionado == null) return;
                PecuariaService.DesvinculaMovimentoDeRebanhoDeNotaDeFornecedor(
                    Login.SessionId, movimentoSelecionado.IdMovimento);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// The company of the first selected invoice sets up the NF-e component for the whole
        /// batch. Each invoice must have an .xml attachment, whose XML is extracted from the stored
        /// bytes.
        /// </summary>
        public void VisualizaDanfe(int[] indices)
        {
            try
            {
                indices.Valida(Notas.LastIndex - 1);
                var notasVM = indices.Distinct().Select(i => Notas[i]).ToList();
                if (!notasVM.Any()) throw new Exception("Nenhuma nota selecionada!");
                view.showWaitCursor();
                var notaVM = notasVM.First();
                var empresa = Cache.EmpresaCache.Consulta(notaVM.Nota.Empresa.Id);
                if (empresa == null)
                    throw new Exception("Empresa não encontrada!");
                var component = new NFeConector();
                component.InicializaComponente(empresa);
                var xmls = new List<string>();
                foreach (var nota in notasVM)
                {
                    var documento = WebserviceClients.Rest.RestClient.Get<DocumentosVinculadosDTO>("AdministracaoAPI/DocumentosVinculados",
                                                                      "Nota Fiscal de Fornecedor", nota.Id.Value)
                                                     .Itens.FirstOrDefault(d => d.Extensao.ToLower() == ".xml");
                    if (documento == null)
                        throw new Exception("Arquivo xml não encontrado!");
                    var arquivo = Administracao.ConsultaArquivo(Login.SessionId, documento.Id);
                    if (arquivo == null)
                        throw new Exception("Arquivo xml não encontrado!");
                    xmls.Add(XmlExtractor.ExtrairXml(arquivo.Dados));
                }
                // A single XML goes through the single-document DANFE call; several go through the
                // batch call, which produces one PDF path in both cases.
                var caminhoDoPdf = xmls.Count == 1
                    ? component.GeraDanfeEmPdf(xmls.First())
                    : component.GeraDanfeEmPdfEmLote(xmls);
                view.showDefaultCursor();
                view.ApresentaDocumentoPdf(caminhoDoPdf);
            }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Fetches the stored XML files of the selected invoices and writes each one into a folder
        /// the user picks, which defaults to the user's Downloads folder.
        /// </summary>
        public void ExportaXmls(int[] indices)
        {
            try
            {
                indices.Valida(Notas.LastIndex - 1);
                var idsDasNotas = indices.Distinct().Select(i => Notas[i].Id.Value).ToList();
                if (!idsDasNotas.Any()) throw new Exception("Nenhuma nota selecionada!");
                view.showWaitCursor();
                var xmls = RestClient.Post<List<ArquivoDTO>>("AdministracaoAPI/Arquivos/ListaXmlsDeNotasFiscaisDeEntrada",
                                                             idsDasNotas);
                var download = $"{Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)}\\Downloads";
                var pasta = view.SelecionaPasta(download);
                if (pasta == null) return;
                view.showWaitCursor();
                // The pattern keeps ASCII letters, digits, whitespace, semicolons, hyphens and the
                // listed accented letters. Every other character is removed from the file name
                // before writing.
                var regex = new Regex("[^a-z;A-Z;0-9;\\s;áéíóúàèìòùâêîôûãõçÁÉÍÓÚÀÈÌÒÙÂÊÎÔÛÃÕÇ-]");
                foreach (var xml in xmls)
                {
                    xml.Nome = regex.Replace(xml.Nome, string.Empty);
                    var stream = File.OpenWrite(pasta + "\\\\" + xml.Nome + xml.Extensao);
                    stream.Write(xml.Dados, 0, xml.Dados.Length);
                    stream.Close();
                    stream.Dispose();
                }
                view.showDefaultCursor();
                view.showInfo("Concluído!");
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Fetches invoices by the entry-date range and the two situation flags. It sorts them by
        /// entry date with Id as tie-breaker, then calls Denormaliza on the result.
        /// </summary>
        private void recuperaNotas()
        {
            try
            {
                view.showWaitCursor();
                notas = RestClient.Get<NotasFiscaisDeEntradaDTO>("ComprasAPI/NotasFiscaisDeEntrada",
                                                                 Filtro.DataDeEntradaInicial, Filtro.DataDeEntradaFinal,
                                                                 LancadasEmContasAPagar, NaoLancadasEmContasAPagar);
                notas.Notas = notas.Notas.OrderBy(n => n.DataDeEntrada).ThenBy(n => n.Id).ToList();
                notas.Denormaliza();
            }
            catch(Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// List change events are switched off during the rebuild and turned back on with a single
        /// ResetBindings, so the grid redraws once. The rows pass through filterManager first, and
        /// the summary row is appended last over the filtered rows.
        /// </summary>
        private void carregaNotas()
        {
            try
            {
                view.showWaitCursor();
                Notas.RaiseListChangedEvents = false;
                Notas.ClearAll();
                foreach (var nota in notas.Notas)
                    Notas.AddItem(new NotaVM(nota));
                filterManager.ReplaceOriginalData(Notas);
                Notas.Replace(filterManager.FilteredData.ToList());
                Notas.AddItem(new SumarioVM(Notas));
                Notas.RaiseListChangedEvents = true;
                Notas.ResetBindings();
                if (textoParaBusca != null)
                    pesquisaNotas();
            }
            catch(Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Interactive import of a deserialized NF-e. It resolves the recipient company and the
        /// supplier, rejects duplicates, maps units and stock items, derives entry CFOPs and opens
        /// the edit dialog. It returns the saved DTO, or null whenever the user cancels at any
        /// step.
        /// </summary>
        private NotaFiscalDeCompraDTO importaNota(object nfe)
        {
            var destinatario = new DestinatarioDeNotaFiscalFactory().CriaDestinatario(nfe);
            var empresa = recuperaEmpresa(destinatario);
            if (empresa == null) return null;
            // The registration is matched by comparing the stored number, reduced to digits, with
            // the recipient registration from the NF-e.
            var inscricaoEstadual = CacheLocal.InscricoesEstaduais.FirstOrDefault(i => i.Ativa && i.Numero.RemoveNonNumericChars() == destinatario.InscricaoEstadual);
            if (inscricaoEstadual == null)
                switch (NivelDeValidacaoInscricaoEstadual)
                {
                    case 1:
                        if (!view.Confirma($"Inscrição estadual {destinatario.InscricaoEstadual} não cadastrada. Continuar assim mesmo?")) return null;
                        break;
                    case 2:
                        throw new Exception($"Inscrição estadual {destinatario.InscricaoEstadual} não cadastrada!");
                }
            else if (inscricaoEstadual.IdEmpresa != empresa.Id && inscricaoEstadual.IdEmpresa != empresa.IdEmpresaPrincipal)
                switch (NivelDeValidacaoInscricaoEstadual)
                {
                    case 1:
                        if (!view.Confirma($"A inscrição estadual {destinatario.InscricaoEstadual} não pertecente a {empresa.Nome}. Continuar assim mesmo?")) return null;
                        break;
                    case 2:
                        throw new Exception($"A inscrição estadual {destinatario.InscricaoEstadual} não pertence {empresa.Nome}!");
                }
            var emitente = new EmitenteDeNotaFiscalFactory().CriaEmitente(nfe);
            var fornecedor = recuperaFornecedor(emitente);
            if (fornecedor == null) return null;
            var notaImportada = new NotaFiscalDeCompraFactory().Cria(nfe, empresa, fornecedor, Cache.AnoAgricolaCache.AnosAgricolas, inscricaoEstadual);
            // When IRPF is on, each item's first accounting classification gets the registration's
            // main rural property.
            if (IsIrpfAtivado && inscricaoEstadual != null)
                foreach (var item in notaImportada.Itens)
                    item.ClassificacaoContabil.Itens.First().IdImovelRural = inscricaoEstadual.IdImovelPrincipal;
            // Duplicates are searched by access key or by supplier, number and series. The message
            // tells which of the two matched, and the user may open the existing invoice
            // read-only, but the import stops either way.
            var encontrada = Compras.ConsultaNotaFiscalDeCompraPelaChaveOuNumero(Login.SessionId, notaImportada.ChaveDeAcesso, notaImportada.IdFornecedor, notaImportada.NumeroNotaFiscal, notaImportada.SerieNotaFiscal);
            if (encontrada != null)
            {
                var mensagem = encontrada.ChaveDeAcesso == notaImportada.ChaveDeAcesso ? "Chave de acesso já consta no sistema!" : "Número e série de nota deste fornecedor já consta no sistema!";
                if (!view.Confirma(mensagem + "\nDeseja visualizar?")) return null;
                view.EditaNota(encontrada, true);
                return null;
            }
            // Units must all resolve or the import stops. Stock item mapping never stops it.
            if (!atribuiUnidadesDeMedida(notaImportada)) return null;
            atribuiItensDeEstoque(notaImportada);
            var icmsAReceber = Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");
            var ipiAReceber = Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_IPI_A_RECUPERAR");
            // Only invoices marked as outgoing by the issuer have their output CFOPs converted.
            // Each one becomes the matching entry CFOP for the company's main activity and the
            // origin/destination procedence, together with its ICMS, ICMS-ST and IPI credit flags.
            if (notaImportada.TipoDeOperacao == "SAÍDA")
            {
                // The conversion is skipped when neither the ICMS nor the IPI recoverable account
                // is configured.
                if (icmsAReceber != null || ipiAReceber != null)
                {
                    var cfopsSaidas = notaImportada.Itens.Where(i => i.CfopSaida != null)
                                                         .Select(i => i.CfopSaida.Value)
                                                         .Distinct().ToArray();
                    var cfops = ContabilidadeGerencial2.ListaCfopsPorId(Login.SessionId, cfopsSaidas);
                    foreach (var item in notaImportada.Itens)
                    {
                        var cfopSaida = cfops.Where(c => c.Id == item.CfopSaida).FirstOrDefault();
                        if (cfopSaida == null) continue;
                        var procedencia = Constants.Constants.Procedencias.Procedencia(notaImportada.SiglaDoEstadoDeOrigem, notaImportada.SiglaDoEstadoDeDestino);
                        var cfopEntrada = cfopSaida.CorrespondenteCfop(empresa.AtividadePrincipal, procedencia);
                        if (cfopEntrada == null) continue;
                        item.CfopEntrada = cfopEntrada.Id;
                        item.GeraCreditoIcms = cfopEntrada.GeraCreditoIcms;
                        item.GeraCreditoIcmsSt = cfopEntrada.GeraCreditoIcmsSt;
                        item.GeraCreditoIpi = cfopEntrada.GeraCreditoIpi;
                    }
                }
            }
            // A blank accounting entry is attached before the edit dialog. After saving, the row
            // is inserted before the summary and appended to FilteredData, the same way IncluiNota
            // does.
            notaImportada.LancamentoContabil = new LancamentoContabilDTO();
            if (!view.EditaNota(notaImportada, false)) return null;
            var notaVM = new NotaVM(new NotasFiscaisDeEntradaDTO.Nota());
            adapta(notaImportada, notaVM);
            Notas.InsertNewItem(Notas.Count - 1, notaVM);
            filterManager.FilteredData.Add(notaVM);
            Notas.Last().NotifyAll();
            return notaImportada;
        }

        /// <summary>
        /// Stores the raw XML bytes as an attachment of the saved invoice, in the configured folder
        /// and under the configured document type. The two id getters may fetch those parameters on
        /// first use.
        /// </summary>
        private void arquivaDocumentoXml(NotaFiscalDeCompraDTO nota, Stream stream)
        {
            try
            {
                var nomearXmlComChaveDeAcesso = false;
                // In the fleet customization, when an item has a client and that client's
                // integration origin asks for it, the file is named by access key. Otherwise it is
                // named "{supplier} - NF {number}".
                if (IsCustomizacaoFrotas)
                {
                    var idCliente = nota.Itens.FirstOrDefault(i => i.IdCliente != null)?.IdCliente;
                    if (idCliente != null)
                        nomearXmlComChaveDeAcesso = CacheLocal.OrigensDeIntegracao.FirstOrDefault(o => o.IdCliente == idCliente).IsNomearXmlComChaveDeAcesso;
                }
                var arquivo = new ArquivoDTO
                {
                    IdPasta = IdPastaDeDestinoNotaXML,
                    IdUsuario = Login.Usuario.Id,
                    NomeUsuario = Login.Usuario.Nome,
                    ArquivadoEm = DateTime.Now,
                    IdTipoDeDocumento = IdTipoDeDocumentoNotaXML,
                    Nome = nomearXmlComChaveDeAcesso
                    ? nota.ChaveDeAcesso
                    : $"{nota.NomeDoFornecedor} - NF {nota.NumeroNotaFiscal}",
                    Extensao = ".xml",
                    Dados = new byte[stream.Length],
                    Tamanho = (int)(stream.Length / 1024),
                    Origem = "Nota Fiscal de Fornecedor",
                    IdOrigem = nota.Id
                };
                // The whole stream is read into the buffer in one call and the stream is then
                // closed here.
                stream.Read(arquivo.Dados, 0, Convert.ToInt32(stream.Length));
                stream.Close();
                stream.Dispose();
                view.showWaitCursor();
                RestClient.Post<IdentificadorDTO>("AdministracaoAPI/SalvaArquivo", arquivo);
            }
            catch (Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Runs the binding list's text search with events suspended. The finally block always
        /// restores events and resets the bindings, so the grid is redrawn even when the search
        /// fails.
        /// </summary>
        private void pesquisaNotas()
        {
            try
            {
                view.showWaitCursor();
                Notas.RaiseListChangedEvents = false;
                Notas.Search(TextoParaBusca);
            }
            catch(Exception e)
            {
                view.showMessage(e);
            }
            finally
            {
                Notas.RaiseListChangedEvents = true;
                Notas.ResetBindings();
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Returns true when no item has a storage location. Otherwise each distinct location must
        /// be in the permitted list. For example, locations {3, 5} with only 3 permitted give 1
        /// found against 2 needed, so the result is false.
        /// </summary>
        private bool acessoPermitidoAosLocaisDeArmazenagem(NotaFiscalDeCompraDTO nota)
        {
            var idsLocaisDaNota = nota.Itens
                                      .Where(item => item.IdLocalDeArmazenagem != null)
                                      .Select(item => item.IdLocalDeArmazenagem)
                                      .Distinct();
            if (!idsLocaisDaNota.Any()) return true;
            var encontrados = Cache.LocalDeArmazenagemCache.LocaisPermitidos.Where(local => idsLocaisDaNota.Contains(local.Id)).Count();
            return encontrados == idsLocaisDaNota.Count();
        }

        /// <summary>
        /// Never returns null. A missing quote or a failed call gives a DTO that carries only the
        /// date, and data must have a value.
        /// </summary>
        private ValorDeMoedaDTO recuperaValorDeMoeda(int idMoeda, DateTime? data)
        {
            try
            {
                view.showWaitCursor();
                var valor = Financeiro3.ConsultaValorDeMoeda(Login.SessionId, idMoeda, data.Value);
                if (valor == null)
                    valor = new ValorDeMoedaDTO { Data = data.Value };
                return valor;
            }
            catch
            {
                return new ValorDeMoedaDTO { Data = data.Value };
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// If the call throws, the cursor is not reset here. Every caller resets it in its own
        /// finally block.
        /// </summary>
        private NotaFiscalDeCompraDTO carregaNota(int idNota)
        {
            view.showWaitCursor();
            var nota = Compras.ConsultaNotaFiscalDeCompra(Login.SessionId, idNota);
            view.showDefaultCursor();
            return nota;
        }

        /// <summary>
        /// Copies the list fields from a full invoice DTO into a row's summary DTO in place. Every
        /// collection and nested object is rebuilt, so earlier values never remain.
        /// </summary>
        private void adapta(NotaFiscalDeCompraDTO nota, NotaVM notaVM)
        {
            notaVM.Nota.ChaveDeAcesso = nota.ChaveDeAcesso;
            notaVM.Nota.CodigoDocumentoFiscalIcms = nota.CodigoDocumentoFiscalIcms;
            notaVM.Nota.DataDeEmissao = nota.DataDeEmissao;
            notaVM.Nota.DataDeEntrada = nota.DataDeEntrada;
            notaVM.Nota.DataDeVencimento = nota.DataDeVencimento;
            notaVM.Nota.Id = nota.Id;
            notaVM.Nota.ModalidadeFrete = nota.ModalidadeFrete;
            notaVM.Nota.NumeroNotaFiscal = nota.NumeroNotaFiscal;
            notaVM.Nota.SerieNotaFiscal = nota.SerieNotaFiscal;
            notaVM.Nota.ValorBruto = nota.ValorTotalDosProdutos;
            notaVM.Nota.ValorContasAPagar = nota.ValorIntegrado;
            notaVM.Nota.ValorLiquido = nota.ValorLiquido;
            notaVM.Nota.ValorTotalLiquidoFrete = nota.ValorTotalFrete == 0 ? (decimal?)null : nota.ValorTotalFrete;
            notaVM.Nota.Tag1 = nota.Tag1;
            notaVM.Nota.IdTipoDeEntrada = nota.IdTipoDeEntrada;
            notaVM.Nota.Empresa = new NotasFiscaisDeEntradaDTO.Empresa
            {
                Id = nota.Empresa.Id,
                Nome = nota.Empresa.NomeFantasia
            };
            // The supplier document goes to Cnpj when it has 14 characters and to Cpf when it has
            // 11. Any other length leaves both null.
            notaVM.Nota.Fornecedor = new NotasFiscaisDeEntradaDTO.Fornecedor
            {
                Cnpj = nota.CnpjCpfDoFornecedor.Length == 14 ? nota.CnpjCpfDoFornecedor : null,
                Cpf = nota.CnpjCpfDoFornecedor.Length == 11 ? nota.CnpjCpfDoFornecedor : null,
                Id = nota.IdFornecedor,
                Nome = nota.NomeDoFornecedor,
                NomeFantasia = nota.NomeFantasiaDoFornecedor,
                NumeraDaInscricaoEstadual = nota.InscricaoEstadualDoFornecedor
            };
            notaVM.Nota.InscricaoEstadual = nota.IdInscricaoEstadual == null ? null : new NotasFiscaisDeEntradaDTO.InscricaoEstadual
            {
                Id = nota.IdInscricaoEstadual.Value,
                Numero = nota.NumeroDaInscricaoEstadual
            };
            // Storage locations are added without duplicates, keyed by id, in the order the items
            // list them.
            notaVM.Nota.LocaisDeArmazenagem = new List<NotasFiscaisDeEntradaDTO.LocalDeArmazenagem>();
            foreach (var item in nota.Itens)
                if (item.IdLocalDeArmazenagem != null && !notaVM.Nota.LocaisDeArmazenagem.Any(l => l.Id == item.IdLocalDeArmazenagem.Value))
                {
                    var local = new NotasFiscaisDeEntradaDTO.LocalDeArmazenagem
                    {
                        Id = item.IdLocalDeArmazenagem.Value,
                        Nome = item.NomeDoLocalDeArmazenagem
                    };
                    notaVM.Nota.LocaisDeArmazenagem.Add(local);
                }
            notaVM.Nota.NumerosDasOrdensDeCompra = new List<int>();
            notaVM.Nota.NumerosDosPedidos = new List<string>();
            notaVM.Nota.UnidadeDeNegocio = nota.IdUnidadeDeNegocio == null ? null : new NotasFiscaisDeEntradaDTO.UnidadeDeNegocio
            {
                Id = nota.IdUnidadeDeNegocio.Value,
                Nome = nota.NomeDaUnidadeDeNegocio
            };
            notaVM.Nota.SituacaoDeCompraSemOrdem = nota.SituacaoDeCompraSemOrdem;
            // Order numbers are kept without duplicates. A pedido number is added only together
            // with a newly seen order id and only when it is not blank.
            foreach (var item in nota.Itens)
                if (item.IdOrdemDeCompra != null && !notaVM.Nota.NumerosDasOrdensDeCompra.Any(n => n == item.IdOrdemDeCompra.Value))
                {
                    notaVM.Nota.NumerosDasOrdensDeCompra.Add(item.IdOrdemDeCompra.Value);
                    if (!string.IsNullOrWhiteSpace(item.NumeroDoPedido))
                        notaVM.Nota.NumerosDosPedidos.Add(item.NumeroDoPedido);
                }
            notaVM.NotifyAll();
        }

        /// <summary>
        /// Returns the single active company matching the recipient CNPJ/CPF. With no match the
        /// user chooses among all active companies; with several the user chooses among the
        /// matches. A null choice cancels the import.
        /// </summary>
        private EmpresaDTO recuperaEmpresa(DestinatarioDeNotaFiscalDTO destinatario)
        {
            var empresas = Cache.EmpresaCache.ListaEmpresasAtivasPeloCnpjCpf(destinatario.CnpjCpf);
            if (!empresas.Any())
                return view.SelecionaDestinatario(Cache.EmpresaCache.EmpresasAtivas, destinatario);
            if (empresas.Count == 1)
                return empresas.First();
            return view.SelecionaDestinatario(empresas, destinatario);
        }

        /// <summary>
        /// Resolves the issuer as a supplier. The issuer's municipality must exist by its IBGE
        /// code. An unknown CNPJ/CPF offers a pre-filled new supplier for editing, and an existing
        /// one may need reactivation, the supplier role added, and a data correction.
        /// </summary>
        private ClienteFornecedorDTO recuperaFornecedor(EmitenteDeNotaFiscalDTO emitente)
        {
            var municipio = Cache.MunicipioCache.ConsultaPeloCodigoDoIBGE(emitente.CodigoDoMunicipio);
            if (municipio == null)
                throw new Exception($"Município {emitente.NomeDoMunicipio} não cadastrado!");
            var fornecedor = Cache.ClienteFornecedorCache.ConsultaPeloCnpjCpf(emitente.CnpjCpf);
            if (fornecedor == null)
            {
                if (!view.Confirma($"Fornecedor {emitente.Nome} não cadastrado! Cadastrar?")) return null;
                // A 14-character document is taken as a legal entity (CNPJ); anything else is
                // stored as a CPF.
                var juridica = emitente.CnpjCpf.Length == 14;
                fornecedor = new ClienteFornecedorDTO
                {
                    IsCliente = false,
                    IsFornecedor = true,
                    Juridica = juridica,
                    Cnpj = juridica ? emitente.CnpjCpf : null,
                    Cpf = juridica ? null : emitente.CnpjCpf,
                    Nome = emitente.Nome,
                    NomeFantasia = emitente.NomeFantasia,
                    Logradouro = emitente.Logradouro,
                    Numero = emitente.Numero,
                    Complemento = emitente.Complemento,
                    Bairro = emitente.Bairro,
                    Cep = emitente.Cep,
                    Telefone = emitente.Telefone,
                    Ativo = true,
                    InscricaoEstadual = emitente.InscricaoEstadual,
                    InscricaoMunicipal = emitente.InscricaoMunicipal,
                    Municipio = municipio,
                    IdMunicipio = municipio.Id,
                    FormaDeCobranca = "Não especificado",
                    ContaContabilFornecedor = ContaContabilDeFornecedores,
                    IdContaFornecedor = ContaContabilDeFornecedores.Id,
                    Pais = new ClienteFornecedorDTO.PaisDTO
                    {
                        CodigoIso = PaisVO.Brasil.CodigoIso,
                        CodigoRfb = PaisVO.Brasil.CodigoRfb,
                        Nome = PaisVO.Brasil.Nome
                    },
                    IdsCategorias = new List<int>(),
                    ContasCorrentes = new List<ClienteFornecedorDTO.ContaCorrenteDTO>(),
                    DadosPix = new ClienteFornecedorDTO.DadosPixDTO()
                };
                if (!view.EditaFornecedor(fornecedor)) return null;
                return fornecedor;
            }
            // Reactivating or adding the supplier role needs access code 410. Declining either
            // prompt throws "Importação cancelada!", which ends the import with that message.
            if (!fornecedor.Ativo)
            {
                if (!IsAlteracaoDeFornecedorHabilitada)
                    throw new Exception($"Fornecedor {emitente.Nome} inativo!");
                if (!view.Confirma($"Fornecedor {emitente.Nome} inativo. Reativar?"))
                    throw new Exception("Importação cancelada!");
                fornecedor.Ativo = true;
                view.showWaitCursor();
                var gravado = RestClient.Post<IdentificadorDTO>("FinanceiroAPI/ClientesFornecedores/SalvaClienteFornecedor", fornecedor);
                fornecedor.TimeStamp = gravado.TimeStamp;
                view.showDefaultCursor();
            }
            if (!fornecedor.IsFornecedor)
            {
                if (!IsAlteracaoDeFornecedorHabilitada)
                    throw new Exception($"Emitente {emitente.Nome} cadastrado apenas como cliente!");
                if (!view.Confirma($"Emitente {emitente.Nome} cadastrado como cliente. Incluir também na categoria de fornecedores?"))
                    throw new Exception("Importação cancelada!");
                fornecedor.IsFornecedor = true;
                fornecedor.IdContaFornecedor = ContaContabilDeFornecedores.Id;
                view.showWaitCursor();
                var gravado = RestClient.Post<IdentificadorDTO>("FinanceiroAPI/ClientesFornecedores/SalvaClienteFornecedor", fornecedor);
                fornecedor.TimeStamp = gravado.TimeStamp;
                view.showDefaultCursor();
            }
            // Collects every field that differs between the registered supplier and the NF-e
            // issuer. Names and address parts are compared upper-cased; CEP and the registrations
            // are compared as digits only. A blank name on the invoice is not counted as a
            // difference.
            var diverge = new StringBuilder();
            var razaoSocial = fornecedor.Nome == null ? string.Empty : fornecedor.Nome.ToUpper();
            if (!string.IsNullOrWhiteSpace(emitente.Nome) && razaoSocial != emitente.Nome)
            {
                diverge.AppendLine();
                diverge.AppendLine($"Razão social no cadastro: {razaoSocial} na nota: {emitente.Nome}");
            }
            var nomeFantasia = fornecedor.NomeFantasia == null ? string.Empty : fornecedor.NomeFantasia.ToUpper();
            if (!string.IsNullOrWhiteSpace(emitente.NomeFantasia) && nomeFantasia != emitente.NomeFantasia)
            {
                diverge.AppendLine();
                diverge.AppendLine($"Nome fantasia no cadastro: {nomeFantasia} na nota: {emitente.NomeFantasia}");
            }
            var logradouro = fornecedor.Logradouro == null ? string.Empty : fornecedor.Logradouro.ToUpper();
            var logradouroNota = emitente.Logradouro == null ? string.Empty : emitente.Logradouro.ToUpper();
            if (logradouro != logradouroNota)
            {
                diverge.AppendLine();
                diverge.AppendLine($"Logradouro no cadastro: {logradouro} na nota: {logradouroNota}");
            }
            var numero = fornecedor.Numero == null ? string.Empty : fornecedor.Numero.ToUpper();
            var numeroNota = emitente.Numero == null ? string.Empty : emitente.Numero.ToUpper();
            if (numero != numeroNota)
            {
                diverge.AppendLine();
                diverge.AppendLine($"Número no cadastro: {numero} na nota: {numeroNota}");
            }
            var complemento = fornecedor.Complemento == null ? string.Empty : fornecedor.Complemento.ToUpper();
            var complementoNota = emitente.Complemento == null ? string.Empty : emitente.Complemento.ToUpper();
            if (complemento != complementoNota)
            {
                diverge.AppendLine();
                diverge.AppendLine($"Complemento no cadastro: {complemento} na nota: {complementoNota}");
            }
            var bairro = fornecedor.Bairro == null ? string.Empty : fornecedor.Bairro.ToUpper();
            var bairroNota = emitente.Bairro == null ? string.Empty : emitente.Bairro.ToUpper();
            if (bairro != bairroNota)
            {
                diverge.AppendLine();
                diverge.AppendLine($"Bairro no cadastro: {bairro} na nota: {bairroNota}");
            }
            var cep = fornecedor.Cep == null ? string.Empty : fornecedor.Cep.RemoveNonNumericChars();
            var cepNota = emitente.Cep == null ? string.Empty : emitente.Cep.RemoveNonNumericChars();
            if (cep != cepNota)
            {
                diverge.AppendLine();
                diverge.AppendLine($"Cep no cadastro: {cep.Format("#####-###")} na nota: {cepNota.Format("#####-###")}");
            }
            var ie = fornecedor.InscricaoEstadual == null ? string.Empty : fornecedor.InscricaoEstadual.RemoveNonNumericChars();
            var ieNota = emitente.InscricaoEstadual == null ? string.Empty : emitente.InscricaoEstadual.RemoveNonNumericChars();
            if (ie != ieNota)
            {
                diverge.AppendLine();
                diverge.AppendLine($"Inscrição estadual no cadastro: {ie} na nota: {ieNota}");
            }
            var im = fornecedor.InscricaoMunicipal == null ? string.Empty : fornecedor.InscricaoMunicipal.RemoveNonNumericChars();
            var imNota = emitente.InscricaoMunicipal == null ? string.Empty : emitente.InscricaoMunicipal.RemoveNonNumericChars();
            if (im != imNota)
            {
                diverge.AppendLine();
                diverge.AppendLine($"Inscrição municipal no cadastro: {im} na nota: {imNota}");
            }
            var nomeDoMunicipio = fornecedor.Municipio == null ? string.Empty : fornecedor.Municipio.Nome.ToUpper();
            var nomeDoMunicipioNota = municipio == null ? string.Empty : municipio.Nome.ToUpper();
            if (nomeDoMunicipio != nomeDoMunicipioNota)
            {
                diverge.AppendLine();
                diverge.AppendLine($"Município no cadastro: {nomeDoMunicipio} na nota: {nomeDoMunicipioNota}");
            }
            // When the user accepts, the invoice values overwrite the registered data, empty
            // values included, except for blank names. The supplier is then saved and its
            // timestamp refreshed.
            if (diverge.Length > 0)
            {
                var pergunta = $"As informações abaixo estão diferentes no cadastro em relação à nota. Corrigir?\n{diverge}";
                if (view.Confirma(pergunta))
                {
                    fornecedor.Nome = string.IsNullOrWhiteSpace(emitente.Nome) ? fornecedor.Nome : emitente.Nome;
                    fornecedor.NomeFantasia = string.IsNullOrWhiteSpace(emitente.NomeFantasia) ? fornecedor.NomeFantasia : emitente.NomeFantasia;
                    fornecedor.Logradouro = logradouroNota;
                    fornecedor.Numero = numeroNota;
                    fornecedor.Complemento = complementoNota;
                    fornecedor.Bairro = bairroNota;
                    fornecedor.Cep = cepNota;
                    fornecedor.InscricaoEstadual = ieNota;
                    fornecedor.InscricaoMunicipal = imNota;
                    fornecedor.Municipio = municipio;
                    fornecedor.IdMunicipio = municipio.Id;
                    view.showWaitCursor();
                    var gravado = RestClient.Post<IdentificadorDTO>("FinanceiroAPI/ClientesFornecedores/SalvaClienteFornecedor", fornecedor);
                    fornecedor.TimeStamp = gravado.TimeStamp;
                    view.showDefaultCursor();
                }
            }
            return fornecedor;
        }

        /// <summary>
        /// Maps each distinct unit abbreviation on the invoice to a registered unit. It tries the
        /// supplier's saved equivalence first, then a direct match by abbreviation, then asks the
        /// user. It returns false when the user cancels.
        /// </summary>
        private bool atribuiUnidadesDeMedida(NotaFiscalDeCompraDTO nota)
        {
            var unidades = nota.Itens
                               .GroupBy(i => i.AbreviaturaDaUnidade)
                               .Select(grupo => new Unidade
                               {
                                   Abreviatura = grupo.Key,
                                   Itens = grupo.ToList()
                               }).ToList();
            // Each choice made through the dialog saves a supplier equivalence, so the same
            // abbreviation resolves on its own next time. RemoveFornecedor drops that supplier's
            // cached equivalences so they are read again.
            foreach (var unidade in unidades)
            {
                var equivalencia = EquivalenciaDeFornecedorCache.Consulta(nota.IdFornecedor, "UnidadeDeMedida", unidade.Abreviatura);
                var unidadeEquivalente = equivalencia == null ? null : Cache.UnidadeDeMedidaCache.Consulta(equivalencia.IdEquivalente);
                if (unidadeEquivalente != null)
                {
                    unidade.IdUnidade = unidadeEquivalente.Id;
                    unidade.Abreviatura = unidadeEquivalente.Abreviatura;
                    unidade.FatorDeConversaoParaKg = unidadeEquivalente.FatorDeConversaoParaKg;
                    continue;
                }
                var unidadeEncontrada = Cache.UnidadeDeMedidaCache.Consulta(unidade.Abreviatura);
                if (unidadeEncontrada != null)
                {
                    unidade.IdUnidade = unidadeEncontrada.Id;
                    unidade.Abreviatura = unidadeEncontrada.Abreviatura;
                    unidade.FatorDeConversaoParaKg = unidadeEncontrada.FatorDeConversaoParaKg;
                    continue;
                }
                var novaMensagem = new StringBuilder();
                novaMensagem.AppendLine($"A unidade de medida '{unidade.Abreviatura}' não está cadastrada!");
                novaMensagem.AppendLine();
                novaMensagem.AppendLine("Produtos da nota que utilizam esta unidade:");
                novaMensagem.AppendLine(unidade.Itens.Select(i => i.Especificacoes).ToList().FromList(Environment.NewLine));
                var escolha = view.ApresentaMensagemDeUnidadeDeMedidaNaoCadastrada(novaMensagem.ToString());
                if (escolha == Cancelar)
                    return false;
                if (escolha == IncluirNoCadastro)
                {
                    var nova = new UnidadeDeMedidaDTO { Abreviatura = unidade.Abreviatura };
                    if (!view.EditaUnidadeDeMedida(nova)) return false;
                    Cache.UnidadeDeMedidaCache.Adiciona(nova);
                    unidade.IdUnidade = nova.Id;
                    unidade.Abreviatura = nova.Abreviatura;
                    unidade.FatorDeConversaoParaKg = nova.FatorDeConversaoParaKg;
                    equivalencia = new EquivalenciasFornecedorDTO.Item
                    {
                        IdFornecedor = nota.IdFornecedor,
                        Classe = "UnidadeDeMedida",
                        Valor = unidade.Abreviatura,
                        IdEquivalente = nova.Id
                    };
                    RestClient.Post("EstoquesAPI/EquivalenciasFornecedores/Salva", equivalencia);
                    EquivalenciaDeFornecedorCache.RemoveFornecedor(nota.IdFornecedor);
                    continue;
                }
                if (escolha == UtilizarOutraJaCadastrada)
                {
                    var selectable = new ExtendedSelectableListFactory().Create(Cache.UnidadeDeMedidaCache.UnidadesAtivas, new List<int>());
                    var unidadeSelecionada = view.SelecionaItem("Selecione a unidade de medida", selectable);
                    if (unidadeSelecionada == null) return false;
                    var unidadeDeMedida = Cache.UnidadeDeMedidaCache.Unidades.FirstOrDefault(u => u.Id == unidadeSelecionada.Id);
                    if (unidadeDeMedida == null) return false;
                    equivalencia = new EquivalenciasFornecedorDTO.Item
                    {
                        IdFornecedor = nota.IdFornecedor,
                        Classe = "UnidadeDeMedida",
                        Valor = unidade.Abreviatura,
                        IdEquivalente = unidadeDeMedida.Id
                    };
                    RestClient.Post("EstoquesAPI/EquivalenciasFornecedores/Salva", equivalencia);
                    EquivalenciaDeFornecedorCache.RemoveFornecedor(nota.IdFornecedor);
                    unidade.IdUnidade = unidadeDeMedida.Id;
                    unidade.Abreviatura = unidadeDeMedida.Abreviatura;
                    unidade.FatorDeConversaoParaKg = unidadeDeMedida.FatorDeConversaoParaKg;
                }
            }

            // Items are changed only after every group has resolved, so a cancel midway leaves all
            // items untouched.
            foreach (var unidade in unidades)
                foreach (var item in unidade.Itens)
                {
                    item.IdUnidade = unidade.IdUnidade;
                    item.AbreviaturaDaUnidade = unidade.Abreviatura;
                    item.FatorDeConversaoParaKg = unidade.FatorDeConversaoParaKg;
                }
            return true;
        }

        /// <summary>
        /// Sends one request with the distinct product codes of the supplier's items and gets back
        /// the saved stock item equivalences. Items with no equivalence, or whose equivalent is not
        /// in the cache, keep their values.
        /// </summary>
        private void atribuiItensDeEstoque(NotaFiscalDeCompraDTO nota)
        {
            var itens = nota.Itens.Where(i => !string.IsNullOrWhiteSpace(i.CodigoDoProduto)).ToList();
            if (!itens.Any()) return;
            var request = new EquivalenciasDeFornecedorPorClasseEValorRequest
            {
                IdFornecedor = nota.IdFornecedor,
                Classe = "ItemDeEstoque",
                Valores = itens.Select(i => i.CodigoDoProduto).Distinct().ToList()
            };
            var result = RestClient.Post<List<EquivalenciaFornecedorDTO>>("ComprasAPI/EquivalenciasDeFornecedor/ListaPorClasseEValor", request);
            if (!result.Any()) return;
            foreach (var item in itens)
            {
                var equivalencia = result.FirstOrDefault(e => e.Valor == item.CodigoDoProduto);
                if (equivalencia == null) continue;
                var itemDeEstoqueEquivalente = Cache.ItemDeEstoqueCache.Consulta(equivalencia.IdEquivalente);
                if (itemDeEstoqueEquivalente == null) continue;
                item.IdItem = itemDeEstoqueEquivalente.Id;
                item.NomeDoItemDeEstoque = itemDeEstoqueEquivalente.Nome;
                // The stock and cost accounts come from the stock item's group, and are null when
                // the item has no group.
                item.IdContaEstoque = itemDeEstoqueEquivalente.Grupo?.IdContaContabil;
                item.IdContaCustoDespesa = itemDeEstoqueEquivalente.Grupo?.IdCustoDespesa;
            }
        }

        /// <summary>
        /// Gathers every problem into one report and throws once, so the user sees all errors
        /// together. Situation "launched" needs both dates and a span within the configured
        /// maximum.
        /// </summary>
        private void validaFiltro()
        {
            var relatorio = new StringBuilder();
            if (!filtro.LancadasEmContasAPagar && !filtro.NaoLancadasEmContasAPagar)
                relatorio.AppendLine("Marque pelo menos uma situação!");
            // True only when both dates are filled in.
            var preenchidasAsDatas = filtro.DataDeEntradaInicial != null && filtro.DataDeEntradaFinal != null;
            if (filtro.LancadasEmContasAPagar && !preenchidasAsDatas)
                relatorio.AppendLine("A situação 'Lançadas em contas a pagar' requer informação da data de entrada inicial e final!");
            // Each date that is set must fit the SQL Server datetime range. A date outside it is
            // reported instead of being sent to the server.
            bool dataInicialValida = filtro.DataDeEntradaInicial == null
                                   || filtro.DataDeEntradaInicial >= (DateTime)SqlDateTime.MinValue && filtro.DataDeEntradaInicial <= (DateTime)SqlDateTime.MaxValue;
            if (!dataInicialValida)
                relatorio.AppendLine("Data inicial inválida!");
            bool dataFinalValida = filtro.DataDeEntradaFinal == null
                                   || filtro.DataDeEntradaFinal >= (DateTime)SqlDateTime.MinValue && filtro.DataDeEntradaFinal <= (DateTime)SqlDateTime.MaxValue;
            if (!dataFinalValida)
                relatorio.AppendLine("Data final inválida!");
            if (dataInicialValida & dataFinalValida)
            {
                var periodoMaximo = Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("PERIODO_MAXIMO_FILTRO_NFS_FORNECEDORES");
                // The span counts only when both dates are set; otherwise it is 0. For example, a
                // maximum of 90 with a 120-day span adds the period message.
                var periodoDias = preenchidasAsDatas ? filtro.DataDeEntradaInicial.Value.DiferencaEmDias(filtro.DataDeEntradaFinal.Value) : 0;
                if (filtro.LancadasEmContasAPagar & preenchidasAsDatas && periodoDias > periodoMaximo)
                    relatorio.AppendLine(string.Format("O período máximo permitido para a situação 'Lançadas em contas a pagar' é de {0} dias!", periodoMaximo));
            }
            if (relatorio.Length > 0)
                throw new Exception(relatorio.ToString());
        }

        /// <summary>
        /// Read-only grid row over one invoice summary DTO. Members are virtual so that SumarioVM
        /// can replace each one with a blank or a total.
        /// </summary>
        public class NotaVM : VmBase
        {
            public NotasFiscaisDeEntradaDTO.Nota Nota { get; }

            public virtual DateTime? DataDeEmissao => Nota.DataDeEmissao;

            public virtual DateTime? DataDeEntrada => Nota.DataDeEntrada;

            public virtual DateTime? DataDeVencimento => Nota.DataDeVencimento;

            public virtual int? Id => Nota.Id;

            public virtual int? NumeroNotaFiscal => Nota.NumeroNotaFiscal;

            public virtual string SerieNotaFiscal => Nota.SerieNotaFiscal;

            public virtual string NomeDoTipoDeEntrada =>
                TipoDeEntradaVO.Tipo(Nota.IdTipoDeEntrada)?.Nome;

            /// <summary>
            /// Multiple order or pedido numbers are shown as one separated string, and as null when
            /// there are none.
            /// </summary>
            public virtual string NumerosDasOrdensDeCompra =>
                Nota.NumerosDasOrdensDeCompra != null && Nota.NumerosDasOrdensDeCompra.Any() ? Nota.NumerosDasOrdensDeCompra.ToSeparatedString() : null;

            public virtual string NumerosDosPedidos =>
                Nota.NumerosDosPedidos != null && Nota.NumerosDosPedidos.Any() ? Nota.NumerosDosPedidos.ToSeparatedString() : null;

            public virtual string NomeDoCliente => Nota.Cliente?.Nome;

            public virtual string NomeDaEmpresa => Nota.Empresa?.Nome;

            public virtual string NumeroDaInscricaoEstadual => Nota.InscricaoEstadual?.Numero;

            public virtual string NomeDoFornecedor => Nota.Fornecedor?.Nome;

            public virtual string NomeFantasiaDoFornecedor => Nota.Fornecedor?.NomeFantasia;

            /// <summary>
            /// The CNPJ is preferred over the CPF before formatting.
            /// </summary>
            public virtual string CnpjCpfDoFornecedor =>
                (Nota.Fornecedor?.Cnpj ?? Nota.Fornecedor?.Cpf).FormataCnpjCpf();

            public virtual string InscricaoEstadualDoFornecedor => Nota.Fornecedor?.NumeraDaInscricaoEstadual;

            public virtual string NomeDoLocalDeArmazenagem =>
                Nota.LocaisDeArmazenagem == null || !Nota.LocaisDeArmazenagem.Any() ? null : 
                Nota.LocaisDeArmazenagem.Select(l => l.Nome).ToSeparatedString();

            public virtual string NomeDaUnidadeDeNegocio => Nota.UnidadeDeNegocio?.Nome;

            public virtual decimal ValorBruto => Nota.ValorBruto;

            public virtual decimal ValorLiquido => Nota.ValorLiquido;

            public virtual decimal ValorIntegrado => Nota.ValorContasAPagar;

            /// <summary>
            /// The balance still to post equals net value minus the amount already integrated. For
            /// example, 1000 minus 400 gives 600.
            /// </summary>
            public virtual decimal SaldoAIntegrarComFinanceiro => Nota.ValorLiquido - Nota.ValorContasAPagar;

            public virtual decimal? ValorTotalLiquidoFrete => Nota.ValorTotalLiquidoFrete;

            /// <summary>
            /// Always null in the row, even though the loaded DTOs carry a contabilizada flag.
            /// </summary>
            public virtual string Contabilizada => null;

            public virtual string Tag1 => Nota.Tag1;

            public virtual string CodigoDocumentoFiscalIcms => Nota.CodigoDocumentoFiscalIcms;

            public virtual int? ModalidadeFrete => Nota.ModalidadeFrete;

            public virtual string ChaveDeAcesso => Nota.ChaveDeAcesso;

            public virtual string SituacaoDeCompraSemOrdem =>
                Nota.SituacaoDeCompraSemOrdem.HasValue ? SituacaoDeAprovacaoVO.Situacao(Nota.SituacaoDeCompraSemOrdem.Value).Nome : null;

            /// <summary>
            /// Leaves Nota null. It is used by SumarioVM, which overrides every virtual member so
            /// none of them reads Nota.
            /// </summary>
            public NotaVM()
            {
            }

            public NotaVM(NotasFiscaisDeEntradaDTO.Nota nota)
            {
                Nota = nota;
            }
        }

        /// <summary>
        /// Totals row kept as the last element of Notas. Text columns are blank, and the value
        /// columns are summed over the rows before it each time they are read. NotifyAll makes
        /// bound cells read the totals again.
        /// </summary>
        public class SumarioVM : NotaVM
        {
            private readonly ExtendedBindingList<NotaVM> notasVM;

            /// <summary>
            /// Take(LastIndex) stops before the row at LastIndex, which is where the summary sits
            /// when it is last, so it does not sum itself.
            /// </summary>
            private IEnumerable<NotaVM> notas => notasVM.Take(notasVM.LastIndex);

            public override DateTime? DataDeEmissao => null;

            public override DateTime? DataDeEntrada => null;

            public override DateTime? DataDeVencimento => null;

            public override int? Id => null;

            public override int? NumeroNotaFiscal => null;

            public override string SerieNotaFiscal => null;

            public override string NomeDoTipoDeEntrada => null;

            public override string NumerosDasOrdensDeCompra => null;

            public override string NumerosDosPedidos => null;

            public override string NomeDoCliente => null;

            public override string NomeDaEmpresa => null;

            public override string NumeroDaInscricaoEstadual => null;

            public override string NomeDoFornecedor => null;

            public override string NomeFantasiaDoFornecedor => null;

            public override string CnpjCpfDoFornecedor => null;

            public override string InscricaoEstadualDoFornecedor => null;

            public override string NomeDoLocalDeArmazenagem => null;

            public override string NomeDaUnidadeDeNegocio => null;

            public override decimal ValorBruto => notas.Sum(n => n.ValorBruto);

            public override decimal ValorLiquido => notas.Sum(n => n.ValorLiquido);

            public override decimal ValorIntegrado => notas.Sum(n => n.ValorIntegrado);

            public override decimal SaldoAIntegrarComFinanceiro => notas.Sum(n => n.SaldoAIntegrarComFinanceiro);

            /// <summary>
            /// Null freight values are skipped in the sum, so rows without freight add nothing, and
            /// a list where every row is null totals 0.
            /// </summary>
            public override decimal? ValorTotalLiquidoFrete => notas.Sum(n => n.ValorTotalLiquidoFrete);

            public override string Contabilizada => null;

            public override string Tag1 => null;

            public override string CodigoDocumentoFiscalIcms => null;

            public override int? ModalidadeFrete => null;

            public override string ChaveDeAcesso => null;

            public override string SituacaoDeCompraSemOrdem => null;

            public SumarioVM(ExtendedBindingList<NotaVM> notasVM)
            {
                this.notasVM = notasVM;
            }
        }

        /// <summary>
        /// One group of invoice items that share a unit abbreviation from the NF-e. IdUnidade stays
        /// 0 until the group is resolved.
        /// </summary>
        private class Unidade
        {
            public int IdUnidade { get; set; }
            public string Abreviatura { get; set; }
            public decimal? FatorDeConversaoParaKg { get; set; }
            public List<NotaFiscalDeCompraDTO.ItemDTO> Itens { get; set; }
        }
    }
}
