/*
 * Lists incoming supplier invoices for a persisted filter and lets the user include, alter, delete
 * and import them from NF-e XML files. Construction with a view runs inicializaFiltro,
 * recuperaNotas and carregaNotas in that order: the filter comes from a saved preference or a
 * six-month default, the Compras service fills the notas field, and each returned DTO is wrapped
 * in a NotaVM inside Notas. Filter setters only stage changes and lock the toolbar and grid until
 * AplicaFiltros saves and reloads or CancelaFiltros restores the snapshot. Every dialog goes
 * through a Func property the hosting view assigns before the matching operation runs. Import
 * resolves recipient company, state registration, supplier, units and stock items, opens the
 * editor, then may archive the XML as an attachment.
 */
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.Compras;
using Domain.selectable;
using Facilities.Caches;
using Facilities.classes;
using GRBase.Interfaces;
using GRBase.viewModel;
using ValnoVia.Factory;
using Infra.NFe;
using Infra.Type;
using Infra.TypeExtension;
using Newtonsoft.Json;
using Presentation.Infra.Collections;
using Presentation.Infra.Factory;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Services = WebserviceClients.Services;
using WebserviceClients.Rest;

namespace ValnoVia.ViewModels
{
    /// <summary>
    /// Implements ISearchable through TextToSearch; all user feedback (cursor, errors,
    /// confirmations) goes through the IViewServices given to the constructor.
    /// </summary>
    public class NotasFiscaisDeEntradaViewModel : VmBase, ISearchable
    {

        /// <summary>
        /// Grid row over one NotasFiscaisDeEntradaDTO.Nota: every display property reads the
        /// wrapped DTO on demand, so changing the DTO and raising NotifyAll is enough to refresh
        /// the row.
        /// </summary>
        public class NotaVM : VmBase
        {
            public NotasFiscaisDeEntradaDTO.Nota Nota { get; }

            public DateTime DataDeEmissao => Nota.DataDeEmissao;

            public DateTime DataDeEntrada => Nota.DataDeEntrada;

            public DateTime? DataDeVencimento => Nota.DataDeVencimento;

            public int Id => Nota.Id;

            /// <summary>
            /// Joins number and series with a slash, so number 1234 with series 1 shows as
            /// "1234/1".
            /// </summary>
            public string NumeroESerie => string.Format("{0}/{1}", Nota.NumeroNotaFiscal, Nota.SerieNotaFiscal);

            /// <summary>
            /// The null-conditional means an IdTipoDeEntrada with no matching type shows an empty
            /// cell instead of throwing.
            /// </summary>
            public string TipoDeEntrada => Constants.VO.TipoDeEntradaVO.Tipo(Nota.IdTipoDeEntrada)?.Nome;

            /// <summary>
            /// A null or empty list yields null, not an empty string; otherwise the order ids are
            /// turned into text and joined with ToSeparatedString.
            /// </summary>
            public string NumerosDasOrdensDeCompra
            {
                get
                {
                    if (Nota.NumerosDasOrdensDeCompra != null && Nota.NumerosDasOrdensDeCompra.Any())
                        return Nota.NumerosDasOrdensDeCompra.Select(n => n.ToString()).ToSeparatedString();
                    return null;
                }
            }

            /// <summary>
            /// Same rule as NumerosDasOrdensDeCompra: null for a missing or empty list, else the
            /// joined order numbers.
            /// </summary>
            public string NumerosDosPedidos
            {
                get
                {
                    if (Nota.NumerosDosPedidos != null && Nota.NumerosDosPedidos.Any())
                        return Nota.NumerosDosPedidos.ToSeparatedString();
                    return null;
                }
            }

            /// <summary>
            /// Empresa and Fornecedor are dereferenced without a null check, so every wrapped Nota
            /// needs both set; adapta always creates them.
            /// </summary>
            public string NomeDaEmpresa => Nota.Empresa.Nome;

            public string NumeroDaInscricaoEstadualDaEmpresa => Nota.InscricaoEstadual?.Numero;

            public string NomeDoFornecedor => Nota.Fornecedor.Nome;

            public string NomeFantasiaDoFornecedor => Nota.Fornecedor.NomeFantasia;

            /// <summary>
            /// Prefers the CNPJ and falls back to the CPF before formatting, matching how adapta
            /// fills only one of the two.
            /// </summary>
            public string CnpjCpfDoFornecedor => (Nota.Fornecedor.Cnpj ?? Nota.Fornecedor.Cpf).FormataCnpjCpf();

            public string NumeroDaInscricaoEstadualDoFornecedor => Nota.Fornecedor.NumeraDaInscricaoEstadual;

            /// <summary>
            /// Returns null when there are no storage places, else their names joined; adapta gives
            /// one entry per distinct id and name pair.
            /// </summary>
            public string NomesDosLocaisDeArmazenagem
            {
                get
                {
                    if(Nota.LocaisDeArmazenagem != null && Nota.LocaisDeArmazenagem.Any())
                        return Nota.LocaisDeArmazenagem.Select(l => l.Nome).ToSeparatedString();
                    return null;
                }
            }

            public string NomeDaUnidadeDeNegocio => Nota.UnidadeDeNegocio?.Nome;

            public decimal ValorBruto => Nota.ValorBruto;

            public decimal ValorLiquido => Nota.ValorLiquido;

            public decimal ValorContasAPagar => Nota.ValorContasAPagar;

            public decimal? ValorTotalLiquidoDoFrete => Nota.ValorTotalLiquidoFrete;

            public string Tag1 => Nota.Tag1;

            public string CodigoDocumentoFiscalIcms => Nota.CodigoDocumentoFiscalIcms;

            public int? ModalidadeFrete => Nota.ModalidadeFrete;

            public string ChaveDeAcesso => Nota.ChaveDeAcesso;

            /// <summary>
            /// Holds the given DTO by reference; adapta writes into that same instance rather than
            /// replacing it.
            /// </summary>
            public NotaVM(NotasFiscaisDeEntradaDTO.Nota nota)
            {
                Nota = nota;
            }

            /// <summary>
            /// Copies a full NotaFiscalDeCompraDTO, as returned by the editor, into the summary DTO
            /// this row wraps, deriving the lists the grid shows from the note's items. Called
            /// after include, alter and import, so the row reflects the edit without reloading the
            /// whole list.
            /// </summary>
            public void adapta(NotaFiscalDeCompraDTO nota)
            {
                Nota.CodigoDocumentoFiscalIcms = nota.CodigoDocumentoFiscalIcms;
                Nota.DataDeEmissao = nota.DataDeEmissao;
                Nota.DataDeEntrada = nota.DataDeEntrada;
                Nota.DataDeVencimento = nota.DataDeVencimento;
                // The summary company name is taken from the note's NomeFantasia, not from its
                // RazaoSocial.
                Nota.Empresa = new NotasFiscaisDeEntradaDTO.Empresa
                {
                    Id = nota.Empresa.Id,
                    Nome = nota.Empresa.NomeFantasia
                };
                // Splits the single CNPJ/CPF string by length: 14 characters go to Cnpj, 11 to
                // Cpf, and any other length or null leaves both null.
                Nota.Fornecedor = new NotasFiscaisDeEntradaDTO.Fornecedor
                {
                    Id = nota.IdFornecedor,
                    Cnpj = nota.CnpjCpfDoFornecedor == null || nota.CnpjCpfDoFornecedor.Length != 14 ? null : nota.CnpjCpfDoFornecedor,
                    Cpf = nota.CnpjCpfDoFornecedor == null || nota.CnpjCpfDoFornecedor.Length != 11 ? null : nota.CnpjCpfDoFornecedor,
                    NumeraDaInscricaoEstadual = nota.InscricaoEstadualDoFornecedor,
                    Nome = nota.NomeDoFornecedor,
                    NomeFantasia = nota.NomeFantasiaDoFornecedor,
                };
                Nota.Id = nota.Id;
                Nota.IdTipoDeEntrada = nota.IdTipoDeEntrada;
                // A summary InscricaoEstadual object is built only when the note has an
                // IdInscricaoEstadual; otherwise the column shows nothing.
                Nota.InscricaoEstadual = nota.IdInscricaoEstadual.HasValue
                    ? new NotasFiscaisDeEntradaDTO.InscricaoEstadual
                    {
                        Id = nota.IdInscricaoEstadual.Value,
                        Numero = nota.NumeroDaInscricaoEstadual
                    } : null;
                // extraiLocais is a local function declared further down, which C# allows to be
                // called before its declaration; ToList stores a concrete list instead of a
                // deferred query over nota.Itens.
                Nota.LocaisDeArmazenagem = extraiLocais().ToList();
                Nota.ModalidadeFrete = nota.ModalidadeFrete;
                Nota.NumeroNotaFiscal = nota.NumeroNotaFiscal;
                // Collects distinct purchase order ids from items that have one; items with orders
                // 5, 5, 7 and none give the list 5, 7.
                Nota.NumerosDasOrdensDeCompra = nota.Itens
                   .Where(i => i.IdOrdemDeCompra.HasValue)
                   .Select(i => i.IdOrdemDeCompra.Value)
                   .Distinct()
                   .ToList();
                // Distinct non-null order numbers from the items, in first-seen order.
                Nota.NumerosDosPedidos = nota.Itens
                    .Where(i => i.NumeroDoPedido != null)
                    .Select(i => i.NumeroDoPedido)
                    .Distinct()
                    .ToList();

                // Groups items by the id and name pair of their storage place, so a place used on
                // several items appears once; the same id with two different names would give two
                // entries.
                IEnumerable<NotasFiscaisDeEntradaDTO.LocalDeArmazenagem> extraiLocais()
                {
                    return nota.Itens
                        .Where(i => i.IdLocalDeArmazenagem.HasValue)
                        .GroupBy(i => new { Id = i.IdLocalDeArmazenagem.Value, Nome = i.NomeDoLocalDeArmazenagem })
                        .Select(grupo => new NotasFiscaisDeEntradaDTO.LocalDeArmazenagem { Id = grupo.Key.Id, Nome = grupo.Key.Nome });
                }

                Nota.SerieNotaFiscal = nota.SerieNotaFiscal;
                // Field names differ between the two DTOs: ValorBruto takes the products total and
                // ValorContasAPagar takes ValorIntegrado.
                Nota.ValorBruto = nota.ValorTotalDosProdutos;
                Nota.ValorContasAPagar = nota.ValorIntegrado;
                Nota.ValorLiquido = nota.ValorLiquido;
                // Zero freight is stored as null, so the freight column stays blank instead of
                // showing 0.
                Nota.ValorTotalLiquidoFrete = nota.ValorTotalFrete == decimal.Zero ? default(decimal?) : nota.ValorTotalFrete;
                Nota.Tag1 = nota.Tag1;
                Nota.UnidadeDeNegocio = nota.IdUnidadeDeNegocio.HasValue
                    ? new NotasFiscaisDeEntradaDTO.UnidadeDeNegocio
                    {
                        Id = nota.IdUnidadeDeNegocio.Value,
                        Nome = nota.NomeDaUnidadeDeNegocio
                    } : null;

                // Raised once after all assignments so bound cells refresh together.
                NotifyAll();
            }
        }

        /// <summary>
        /// Groups the note's items that share a unit abbreviation, so one lookup or dialog answer
        /// resolves the unit for all of them in atribuiUnidadesDeMedida.
        /// </summary>
        private class Unidade
        {
            public int IdUnidade { get; set; }

            public string Abreviatura { get; set; }

            public decimal? FatorDeConversaoParaKg { get; set; }

            public List<NotaFiscalDeCompraDTO.ItemDTO> Itens { get; set; }
        }

        /// <summary>
        /// Groups the note's items by supplier product code, so one equivalence lookup in
        /// atribuiItensDeEstoque sets the stock item for all of them.
        /// </summary>
        private class Produto
        {
            public int IdItemDeEstoque { get; set; }

            public string Codigo { get; set; }

            public List<NotaFiscalDeCompraDTO.ItemDTO> Itens { get; set; }
        }

        private readonly IViewServices view;

        /// <summary>
        /// filtro is the live filter the setters edit; cloneDoFiltro is the snapshot of the last
        /// applied state that CancelaFiltros copies back.
        /// </summary>
        private FiltroDeNotasFiscaisDeEntradaDTO filtro;
        private FiltroDeNotasFiscaisDeEntradaDTO cloneDoFiltro;

        /// <summary>
        /// Last result of ListaNotasFiscaisDeEntrada; carregaNotas builds the rows from it.
        /// </summary>
        private NotasFiscaisDeEntradaDTO notas;
        /// <summary>
        /// Lazily filled by the Pastas property and then reused for the life of this instance.
        /// </summary>
        private ExtendedBindingList<PastaProxy> pastas;

        /// <summary>
        /// Rows bound to the grid; include and import append to it, delete removes from it, and
        /// carregaNotas clears and refills it.
        /// </summary>
        public ExtendedObservableCollection<NotaVM> Notas { get; } = new ExtendedObservableCollection<NotaVM>();

        /// <summary>
        /// Option labels compared by value against the string
        /// ApresentaMensagemDeUnidadeDeMedidaNaoCadastrada returns, so that dialog has to return
        /// exactly one of these three texts.
        /// </summary>
        public string Cancelar = "Cancelar";
        public string IncluirNoCadastro = "Incluir no cadastro...";
        public string UtilizarOutraJaCadastrada = "Utilizar outra já cadastrada...";

        /// <summary>
        /// Leaves view and filtro null, so the filter, list and service members can't be used on an
        /// instance built this way.
        /// </summary>
        public NotasFiscaisDeEntradaViewModel() { }

        /// <summary>
        /// The order matters: recuperaNotas sends filtro to the service, so the filter must exist
        /// first, and carregaNotas reads the notas field recuperaNotas fills.
        /// </summary>
        public NotasFiscaisDeEntradaViewModel(IViewServices view)
        {
            this.view = view;

            inicializaFiltro();
            recuperaNotas();
            carregaNotas();
        }

        /// <summary>
        /// Opens the note editor; the flag is true only when importaNota shows an existing
        /// duplicate, and a false return is treated by callers as cancellation.
        /// </summary>
        public Func<NotaFiscalDeCompraDTO, bool, bool> EditaNota { get; set; }

        /// <summary>
        /// Opens the supplier editor for a supplier built during import; false aborts the import.
        /// </summary>
        public Func<ClienteFornecedorDTO, bool, bool> EditaFornecedor { get; set; }

        /// <summary>
        /// Opens the unit editor for a new unit; false aborts the import.
        /// </summary>
        public Func<UnidadeDeMedidaDTO, bool> EditaUnidadeDeMedida { get; set; }

        /// <summary>
        /// Shows the missing-unit message and returns the chosen option text, compared against
        /// Cancelar, IncluirNoCadastro and UtilizarOutraJaCadastrada.
        /// </summary>
        public Func<string, string> ApresentaMensagemDeUnidadeDeMedidaNaoCadastrada { get; set; }

        /// <summary>
        /// Lets the user pick the recipient company from the given candidates; a null return stops
        /// the import.
        /// </summary>
        public Func<List<EmpresaDTO>, DestinatarioDeNotaFiscalDTO, EmpresaDTO> SelecionaDestinatario { get; set; }

        public Func<string, ExtendedSelectableList, SelectableItem> SelecionaItem { get; set; }

        /// <summary>
        /// Like SelecionaItem, with the id of the entry to preselect.
        /// </summary>
        public Func<string, ExtendedSelectableList, int, SelectableItem> SelecionaItemComDefault { get; set; }

        /// <summary>
        /// Folder picker used when archiving the XML; the int is the folder to preselect.
        /// </summary>
        public Func<string, IEnumerable<PastaProxy>, int, PastaProxy> SelecionaPasta { get; set; }

        /// <summary>
        /// Builds a fresh list from CacheLocal on every read, so ImportaNota and arquivaDocumento
        /// each get their own instance.
        /// </summary>
        private ExtendedSelectableList TiposDeDocumentos =>
            new ExtendedSelectableListFactory().Create(CacheLocal.TiposDeDocumentos, null);

        /// <summary>
        /// Holds "Visible" while filter edits are staged and "Collapsed" otherwise; the setter
        /// skips notification when the value doesn't change.
        /// </summary>
        public string VisibilidadeBotoesDoFiltro
        {
            get => visibilidadeBotoesDoFiltro;
            set
            {
                if (visibilidadeBotoesDoFiltro == value)
                    return;

                visibilidadeBotoesDoFiltro = value;
                notify(nameof(VisibilidadeBotoesDoFiltro));
            }
        }
        private string visibilidadeBotoesDoFiltro = "Collapsed";

        /// <summary>
        /// Persisted per user through Login preferences with "Data de emissão" as default;
        /// IncluiNota switches on this text to choose the default entry date.
        /// </summary>
        public string PadraoParaDataDeEntrada
        {
            get => Login.GetPreferencia("NotasFiscaisDeFornecedoresPadraoParaDataDeEntrada", "Data de emissão");
            set
            {
                if (PadraoParaDataDeEntrada == value)
                    return;

                Login.SetPreferencia("NotasFiscaisDeFornecedoresPadraoParaDataDeEntrada", value);
                notify(nameof(PadraoParaDataDeEntrada));
            }
        }

        /// <summary>
        /// Read from the system parameter on each access: level 1 asks before accepting an unknown
        /// or foreign state registration, level 2 rejects it, and any other level accepts it
        /// silently.
        /// </summary>
        public int NivelDeValidacaoInscricaoEstadual
        {
            get => Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("NIVEL_VALIDACAO_INSCRICAO_ESTADUAL_COMPRAS");
        }

        /// <summary>
        /// Read from the parameterized account cache on each access; recuperaFornecedor uses it for
        /// new suppliers and for clients promoted to suppliers.
        /// </summary>
        public ContaContabilDTO ContaContabilDeFornecedores 
        {
            get => Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_FORNECEDORES");
        }

        /// <summary>
        /// Document type for archived XML files, kept as a system parameter rather than a user
        /// preference, so the setter writes it through to the server and affects every user.
        /// </summary>
        public int IdTipoDeDocumentoNotaXML 
        {
            get => Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("ID_TIPO_DE_DOCUMENTO_NOTA_XML");
            set
            {
                if (IdTipoDeDocumentoNotaXML == value)
                    return;

                try
                {
                    var parametroDeSistema = Cache.ParametroDeSistemaCache.Consulta("ID_TIPO_DE_DOCUMENTO_NOTA_XML");
                    // When the parameter isn't in the cache, nothing is saved, but the property
                    // change is still announced below.
                    if (parametroDeSistema != null)
                    {
                        parametroDeSistema.Valor = value.ToString();

                        view.ShowWaitCursor();

                        var ultimoTimeStamp = Services.Administracao.SalvaParametroDeSistema(Login.SessionId, parametroDeSistema);
                        // Keeps the server's new TimeStamp on the cached parameter so the next
                        // save of it sends the current stamp.
                        parametroDeSistema.TimeStamp = ultimoTimeStamp.TimeStamp;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are shown, not rethrown, so arquivaDocumento carries on after a
                    // failed save.
                    view.ShowError(ex);
                }
                finally
                {
                    view.ShowDefaultCursor();
                }

                notify(nameof(IdTipoDeDocumentoNotaXML));
            }
        }

        /// <summary>
        /// Destination folder for archived XML files, saved the same way as
        /// IdTipoDeDocumentoNotaXML but under its own parameter.
        /// </summary>
        public int IdPastaDeDestinoNotaXML 
        {
            get => Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("ID_PASTA_ANEXOS");
            set
            {
                if (IdPastaDeDestinoNotaXML == value)
                    return;

                try
                {
                    var parametroDeSistema = Cache.ParametroDeSistemaCache.Consulta("ID_PASTA_ANEXOS");
                    if (parametroDeSistema != null)
                    {
                        parametroDeSistema.Valor = value.ToString();

                        view.ShowWaitCursor();

                        var ultimoTimeStamp = Services.Administracao.SalvaParametroDeSistema(Login.SessionId, parametroDeSistema);
                        parametroDeSistema.TimeStamp = ultimoTimeStamp.TimeStamp;
                    }
                }
                catch (Exception ex)
                {
                    view.ShowError(ex);
                }
                finally
                {
                    view.ShowDefaultCursor();
                }

                notify(nameof(IdPastaDeDestinoNotaXML));
            }
        }

        /// <summary>
        /// Turned off by every filter setter and back on by AplicaFiltros or CancelaFiltros, so
        /// toolbar actions can't run while filter edits are only staged.
        /// </summary>
        public bool IsToolBarHabilitada
        {
            get => isToolBarHabilitada;
            set
            {
                if (isToolBarHabilitada == value)
                    return;

                isToolBarHabilitada = value;
                notify(nameof(IsToolBarHabilitada));
            }
        }
        private bool isToolBarHabilitada = true;

        /// <summary>
        /// Follows the same rule as IsToolBarHabilitada for the grid.
        /// </summary>
        public bool IsGridDeNotasHabilitado
        {
            get => isGridDeNotasHabilitado;
            set
            {
                if (isGridDeNotasHabilitado == value)
                    return;

                isGridDeNotasHabilitado = value;
                notify(nameof(IsGridDeNotasHabilitado));
            }
        }
        private bool isGridDeNotasHabilitado = true;

        /// <summary>
        /// Read on each access; when true, ExcluiNota asks a second question whose answer is passed
        /// to the delete service.
        /// </summary>
        public bool IsCustomizacaoFrotas 
        {
            get => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS");
        } 
        
        /// <summary>
        /// When true and the import found a state registration, each imported item's first
        /// accounting classification gets that registration's main rural property.
        /// </summary>
        public bool IsIrpfAtivado
        {
            get => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("IRPF_ATIVADO");
        }

        /// <summary>
        /// Each permission property asks Login.PodeAcessar with its own fixed code on every read,
        /// so the result follows the current login and is never cached here.
        /// </summary>
        public bool IsAlteracaoDeNotasJaLancadasEmContasAPagarPermitida =>
            Login.PodeAcessar(229);

        public bool IsInclusaoPermitida =>
            Login.PodeAcessar(68);

        public bool IsAlteracaoPermitida =>
            Login.PodeAcessar(69);

        public bool IsExclusaoPermitida =>
            Login.PodeAcessar(70);

        public bool IsImportacaoDeXmlPermitida =>
            Login.PodeAcessar(460);

        public bool IsAlteracaoDeFornecedorPermitida =>
            Login.PodeAcessar(410);

        public bool IsAnexacaoDeDocumentosPermitida =>
            Login.PodeAcessar(682);

        /// <summary>
        /// DateTime.MinValue is shown as an empty string; other dates use day/month/year with
        /// two-digit day and month.
        /// </summary>
        public string DataInicial
        {
            get => filtro.Periodo.DataInicial != DateTime.MinValue ? filtro.Periodo.DataInicial.ToString("dd/MM/yyyy") : string.Empty;
            set
            {
                if (DataInicial == value)
                    return;

                // The text is parsed with FormatAndParse into the live filter; the search still
                // uses the applied filter until AplicaFiltros runs.
                filtro.Periodo.DataInicial = value.FormatAndParse();
                // Clears validation errors, so AplicaFiltros, which refuses while HasErrors is
                // true, can proceed after a correction.
                RemoveErrors();

                VisibilidadeBotoesDoFiltro = "Visible";
                IsToolBarHabilitada = false;
                IsGridDeNotasHabilitado = false;
                notify(nameof(DataInicial));
            }
        }

        /// <summary>
        /// Mirrors DataInicial for the end of the period.
        /// </summary>
        public string DataFinal
        {
            get => filtro.Periodo.DataFinal != DateTime.MinValue ? filtro.Periodo.DataFinal.ToString("dd/MM/yyyy") : string.Empty;
            set
            {
                if (DataFinal == value)
                    return;

                filtro.Periodo.DataFinal = value.FormatAndParse();
                RemoveErrors();

                VisibilidadeBotoesDoFiltro = "Visible";
                IsToolBarHabilitada = false;
                IsGridDeNotasHabilitado = false;
                notify(nameof(DataFinal));
            }
        }

        /// <summary>
        /// The setter compares list references, so a different list with the same ids still counts
        /// as a change.
        /// </summary>
        public List<int> IdsEmpresasSelecionadas
        {
            get => filtro.IdsEmpresas;
            set
            {
                if (IdsEmpresasSelecionadas == value)
                    return;

                filtro.IdsEmpresas = value;
                // Company filtering is on only for a partial selection: with 3 companies, picking
                // 2 turns it on, while picking all 3 or none turns it off.
                filtro.IsFiltrarEmpresas = filtro.IdsEmpresas.Any() && filtro.IdsEmpresas.Count != Empresas.Count;

                VisibilidadeBotoesDoFiltro = "Visible";
                IsToolBarHabilitada = false;
                IsGridDeNotasHabilitado = false;
                // The summary text is derived from the ids, so it is announced together with them.
                notify(nameof(NomesDasEmpresasSelecionadas));
                notify(nameof(IdsEmpresasSelecionadas));
            }
        }

        /// <summary>
        /// Same rules as IdsEmpresasSelecionadas, against the supplier list.
        /// </summary>
        public List<int> IdsFornecedoresSelecionados
        {
            get => filtro.IdsFornecedores;
            set
            {
                if (IdsFornecedoresSelecionados == value)
                    return;

                filtro.IdsFornecedores = value;
                filtro.IsFiltrarFornecedores = filtro.IdsFornecedores.Any() && filtro.IdsFornecedores.Count != Fornecedores.Count;

                VisibilidadeBotoesDoFiltro = "Visible";
                IsToolBarHabilitada = false;
                IsGridDeNotasHabilitado = false;
                notify(nameof(NomesDosFornecedoresSelecionados));
                notify(nameof(IdsFornecedoresSelecionados));
            }
        }

        /// <summary>
        /// Summary text for the company filter: "Qualquer" when no known company is selected, the
        /// single name when one is, and "2 de 5" style counts otherwise.
        /// </summary>
        public string NomesDasEmpresasSelecionadas
        {
            get
            {
                var nomes = Empresas
                    .Where(e => filtro.IdsEmpresas.Contains(e.Id))
                    .OrderBy(e => e.Nome)
                    .Select(e => e.Nome)
                    .ToList();

                // Also covers selected ids that no longer match any cached company.
                if (!nomes.Any())
                    return "Qualquer";

                return nomes.Count != 1 ? $"{nomes.Count} de {Empresas.Count}" : nomes.First();
            }
        }

        /// <summary>
        /// Same summary rule as NomesDasEmpresasSelecionadas, using supplier names and the supplier
        /// count.
        /// </summary>
        public string NomesDosFornecedoresSelecionados
        {
            get
            {
                var nomes = Fornecedores
                    .Where(f => filtro.IdsFornecedores.Contains(f.Id))
                    .OrderBy(f => f.Nome)
                    .Select(f => f.Nome)
                    .ToList();

                if (!nomes.Any())
                    return "Qualquer";

                return nomes.Count != 1 ? $"{nomes.Count} de {Fornecedores.Count}" : nomes.First();
            }
        }

        /// <summary>
        /// Set by the view from the grid selection; AlteraNota and ExcluiNota require exactly one
        /// entry.
        /// </summary>
        private List<NotaVM> notasSelecionadas;
        public List<NotaVM> NotasSelecionadas
        {
            get => notasSelecionadas;
            set
            {
                if (notasSelecionadas == value)
                    return;

                notasSelecionadas = value;
                notify(nameof(NotasSelecionadas));
            }
        }

        /// <summary>
        /// Builds a new sorted list from the cache on each read; its Count is what the company
        /// filter compares against.
        /// </summary>
        public List<EmpresaDTO> Empresas => Cache.EmpresaCache.Empresas
            .OrderBy(e => e.Nome)
            .ToList();

        /// <summary>
        /// Sorted by NomeFantasia here, while NomesDosFornecedoresSelecionados orders by Nome.
        /// </summary>
        public List<ClienteFornecedorDTO> Fornecedores => Cache.ClienteFornecedorCache.Fornecedores
            .OrderBy(f => f.NomeFantasia)
            .ToList();

        /// <summary>
        /// Loads the folder list from the Administracao service on first use and keeps it; on
        /// failure the error is shown and an empty list is returned without storing it, so the next
        /// read tries again.
        /// </summary>
        private ExtendedBindingList<PastaProxy> Pastas
        {
            get
            {
                try
                {
                    if (pastas != null) 
                        return pastas;
                    
                    view.ShowWaitCursor();

                    pastas = new ExtendedBindingList<PastaProxy>(Services.Administracao.ListaPastas(Login.SessionId).ToList());
                    return pastas;
                }
                catch (Exception ex)
                {
                    view.ShowError(ex);
                    return new ExtendedBindingList<PastaProxy>();
                }
                finally
                {
                    view.ShowDefaultCursor();
                }
            }
        }

        /// <summary>
        /// Reloads from the service with the applied filter; recuperaNotas handles its own errors,
        /// so after a failed fetch carregaNotas rebuilds the rows from the previous result.
        /// </summary>
        public void Atualiza()
        {
            view.ShowWaitCursor();

            recuperaNotas();
            carregaNotas();

            view.ShowDefaultCursor();
        }

        /// <summary>
        /// Commits the staged filter: returns silently while validation errors exist, otherwise
        /// unlocks the UI, snapshots the filter, saves it as JSON under the preference that
        /// inicializaFiltro reads, and reloads the list.
        /// </summary>
        public void AplicaFiltros()
        {
            try
            {
                if (HasErrors)
                    return;

                VisibilidadeBotoesDoFiltro = "Collapsed";
                IsToolBarHabilitada = true;
                IsGridDeNotasHabilitado = true;

                cloneDoFiltro = filtro.Clona();
                Login.SetPreferencia("FiltroDeNotasFiscaisDeEntrada", JsonConvert.SerializeObject(filtro));
                Atualiza();
            }
            catch (Exception ex)
            {
                view.ShowError(ex);
            }
        }

        /// <summary>
        /// Discards staged edits by copying the snapshot back into the same filter object, then
        /// announces every filter property so the bound controls show the restored values.
        /// </summary>
        public void CancelaFiltros()
        {
            try
            {

                VisibilidadeBotoesDoFiltro = "Collapsed";
                // Copia writes into the existing filtro instead of replacing it, so the object the
                // setters edit stays the same.
                FiltroDeNotasFiscaisDeEntradaDTO.Copia(cloneDoFiltro, filtro);

                IsToolBarHabilitada = true;
                IsGridDeNotasHabilitado = true;
                notify(nameof(DataInicial));
                notify(nameof(DataFinal));
                notify(nameof(IdsEmpresasSelecionadas));
                notify(nameof(IdsFornecedoresSelecionados));
                notify(nameof(NomesDasEmpresasSelecionadas));
                notify(nameof(NomesDosFornecedoresSelecionados));
            }

            catch (Exception ex)
            {
                view.ShowError(ex);
            }
        }

        /// <summary>
        /// Sorts the bound rows in place by the named property, always descending.
        /// </summary>
        public void Ordena(string nomeDaPropriedade)
        {
            try
            {
                view.ShowWaitCursor();
                Notas.Sort(nomeDaPropriedade, ListSortDirection.Descending);
            }
            catch (Exception ex)
            {
                view.ShowError(ex);
            }
            finally
            {
                view.ShowDefaultCursor();
            }
        }

        /// <summary>
        /// Builds a new purchase note from user preferences and cache defaults, opens the editor,
        /// and on confirmation appends a row built from the edited note without reloading the list.
        /// </summary>
        public void IncluiNota()
        {
            try
            {
                if (!IsInclusaoPermitida)
                    throw new Exception("Sem permissão!");

                // The default emission date is the last one the user stored, or today, with the
                // time part removed.
                var dataDeEmissao = Login.GetPreferenciaAsDateTime("NotasFiscaisDeFornecedoresDataDeEmissao", DateTime.Today).Date;

                DateTime dataDeEntrada;
                // "Data corrente" gives today, "Data de emissão" repeats the emission date, and
                // any other stored text leaves DateTime.MinValue for the editor.
                switch (PadraoParaDataDeEntrada)
                {
                    case "Data corrente":
                        dataDeEntrada = DateTime.Today;
                        break;
                    case "Data de emissão":
                        dataDeEntrada = dataDeEmissao;
                        break;
                    default:
                        dataDeEntrada = DateTime.MinValue;
                        break;
                }

                // Ano agrícola
                var anoAgricola = Cache.AnoAgricolaCache.Consulta(dataDeEntrada);

                // Fornecedor
                var idFornecedor = Login.GetPreferenciaAsInt("ID_FORNECEDOR",
                    Cache.ClienteFornecedorCache.FornecedoresAtivos.FirstOrDefault().Id);
                // The supplier id comes from the ID_FORNECEDOR preference, falling back to the
                // first active supplier; a missing supplier makes the name fields below null.
                var fornecedor = Cache.ClienteFornecedorCache.Consulta(idFornecedor);

                // Empresa
                var idEmpresaPreferencia = Login.GetPreferenciaAsInt("ID_EMPRESA", default(int?));
                // Uses the ID_EMPRESA preference when one is stored, else the first active
                // company.
                var empresa = idEmpresaPreferencia == default(int?)
                    ? Cache.EmpresaCache.EmpresasAtivas.FirstOrDefault()
                    : Cache.EmpresaCache.Consulta(idEmpresaPreferencia.Value);

                // Inscrição estadual
                var inscricoesEstaduaisDaEmpresa = CacheLocal.InscricoesEstaduais
                    .Where(i => i.Ativa && i.IdEmpresa == empresa.Id);

                // A state registration is preselected only when the company has exactly one active
                // registration; with none or several the field stays empty.
                var inscricaoEstadual = inscricoesEstaduaisDaEmpresa.Count() == 1
                    ? inscricoesEstaduaisDaEmpresa.First()
                    : null;

                // IdAnoAgricola becomes 0 when no crop year covers the entry date.
                var novaNota = new NotaFiscalDeCompraDTO
                {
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
                    IdTipoDeEntrada = Login.GetPreferenciaAsInt("NotasFiscaisDeFornecedoresIdTipoDeEntrada", Constants.VO.TipoDeEntradaVO.Compra.Id),
                    Itens = new ExtendedBindingList<NotaFiscalDeCompraDTO.ItemDTO>(),
                    LancamentoContabil = new LancamentoContabilDTO(),
                    NomeDoAnoAgricola = anoAgricola?.AnoFormatado,
                    NomeDoFornecedor = fornecedor?.Nome,
                    NomeFantasiaDoFornecedor = fornecedor?.NomeFantasia,
                    NotasReferenciadas = new List<NotaFiscalDeCompraDTO.NotaReferenciadaDTO>(),
                    NumeroDaInscricaoEstadual = inscricaoEstadual?.Numero,                    
                    Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO { Itens = new List<NotaFiscalDeCompraDTO.RetencaoDTO>() }
                };
                // Merges the names of taxes with retention into the empty Retencoes list built
                // above, before the editor opens.
                novaNota.MergeRetencoes(Constants.Constants.NomeDeImposto.NomesDeImpostosComRetencao);

                // On cancel nothing is added to the grid.
                if (!EditaNota(novaNota, false))
                    return;

                // The row starts from an empty summary DTO that adapta fills from the edited note.
                var nota = new NotaVM(new NotasFiscaisDeEntradaDTO.Nota());
                nota.adapta(novaNota);

                Notas.InsertNewItem(Notas.LastIndex, nota);
            }
            catch (Exception ex)
            {
                view.ShowError(ex);
            }
        }

        /// <summary>
        /// Edits the single selected note: loads the full note from the service, since rows only
        /// hold a summary, checks permissions, and on confirmation updates the row in place.
        /// </summary>
        public void AlteraNota()
        {
            try
            {
                if (!IsAlteracaoPermitida)
                    throw new Exception("Sem permissão!");

                if (NotasSelecionadas == null || !NotasSelecionadas.Any())
                    throw new Exception("Nenhuma nota selecionada!");

                if (NotasSelecionadas.Count > 1)
                    throw new Exception("Para esta operação selecione apenas uma nota!");

                var notaSelecionada = NotasSelecionadas.First();

                var nota = carregaNota(notaSelecionada.Id);

                // A positive ValorIntegrado marks a note already posted to accounts payable;
                // editing it needs the extra permission.
                if (nota.ValorIntegrado > 0 && !IsAlteracaoDeNotasJaLancadasEmContasAPagarPermitida)
                    throw new Exception("Nota já lançada em contas a pagar!");

                if (!EditaNota(nota, false))
                    return;

                // Updates the existing row object, so its position in the grid is kept.
                notaSelecionada.adapta(nota);
            }
            catch (ArgumentOutOfRangeException)
            {
                //saída do diálogo de edição.
                return;
            }
            catch (Exception ex)
            {
                view.ShowError(ex);
            }
            finally
            {
                // Restores the cursor even when carregaNota threw before resetting it.
                view.ShowDefaultCursor();
            }
        }

        /// <summary>
        /// Deletes the single selected note after the payable and freight checks and a
        /// confirmation, then removes its row.
        /// </summary>
        public void ExcluiNota()
        {
            try
            {
                if (!IsExclusaoPermitida)
                    throw new Exception("Sem permissão!");

                if (NotasSelecionadas == null || !NotasSelecionadas.Any())
                    throw new Exception("Nenhuma nota selecionada!");

                if (NotasSelecionadas.Count > 1)
                    throw new Exception("Para esta operação selecione apenas uma nota!");

                var notaSelecionada = NotasSelecionadas.First();

                var nota = carregaNota(notaSelecionada.Id);

                // Any link to accounts payable blocks deletion, with no permission override as in
                // AlteraNota.
                if (nota.IsPossuiIntegracoesComContasAPagar)
                    throw new Exception("Nota já lançada em contas a pagar!");

                // A freight document whose payment is already authorized blocks deletion.
                if (nota.ConhecimentoDeTransporte != null)
                {
                    if (nota.ConhecimentoDeTransporte.IdAutorizacaoDePagamento.HasValue)
                        throw new Exception("Não é permitido excluir frete cujo pagamento já foi autorizado!");
                }

                if (!view.Confirm("Confirma exclusão?"))
                    return;

                // The cancelled-by-supplier question is only asked when IsCustomizacaoFrotas is
                // on; otherwise false is sent.
                var aSerCancelada = false;
                if (IsCustomizacaoFrotas)
                    aSerCancelada = view.Confirm("A nota foi cancelada pelo fornecedor?");

                view.ShowWaitCursor();
                Services.Compras.ExcluiNotaFiscalDeCompra(Login.SessionId, nota, aSerCancelada);

                // The row is removed only after the service call returns; if it throws, the row
                // stays.
                Notas.Remove(notaSelecionada);
            }
            catch (Exception ex)
            {
                view.ShowError(ex);
            }
            finally
            {
                view.ShowDefaultCursor();
            }
        }

        /// <summary>
        /// Imports an NF-e XML file: deserializes it, runs importaNota, and when a note was saved
        /// and attachments are possible, archives the same file.
        /// </summary>
        public void ImportaNota(string nomeDoArquivo)
        {
            try
            {
                if (!IsImportacaoDeXmlPermitida)
                    throw new Exception("Sem permissão!");

                view.ShowWaitCursor();

                //Deserializando XML
                var nfeDeserializer = new NFeDeserializer();
                var nfe = nfeDeserializer.Deserialize(nomeDoArquivo);

                // A null result means the user cancelled, declined a step, or a duplicate was
                // found, and nothing is archived.
                var nota = importaNota(nfe);
                if (nota == null) 
                     return;

                // Archiving needs the attachment permission, at least one document type and at
                // least one folder; reading Pastas may load the folders from the service here.
                if (!IsAnexacaoDeDocumentosPermitida || !TiposDeDocumentos.Any() || !Pastas.Any())
                    return;

                // The stream opened here is passed to arquivaDocumento, which reads it into memory
                // and closes it on every path.
                var stream = File.OpenRead(nomeDoArquivo);
                arquivaDocumento(nota, stream);
            }
            catch (Exception ex)
            {
                view.ShowError(ex);
            }
            finally
            { 
                view.ShowDefaultCursor();
            }
        }

        /// <summary>
        /// Restores the last applied filter from its JSON preference, or builds a default covering
        /// the last six months with every company selected and no supplier or storage place
        /// restriction.
        /// </summary>
        private void inicializaFiltro()
        {
            var json = Login.GetPreferencia("FiltroDeNotasFiscaisDeEntrada", null);
            if (json != null)
            {
                filtro = JsonConvert.DeserializeObject<FiltroDeNotasFiscaisDeEntradaDTO>(json);
            }
            else
            {
                filtro = new FiltroDeNotasFiscaisDeEntradaDTO
                {
                    Periodo = new BasicPeriodoDTO(DateTime.Today.AddMonths(-6), DateTime.Today),
                    IdsEmpresas = Cache.EmpresaCache.Empresas.Select(e => e.Id).ToList(),
                    IdsFornecedores = new List<int>(),
                    IdsLocaisDeArmazenagem = new List<int>()
                };
            }

            // The snapshot lets CancelaFiltros work before any filter has been applied.
            cloneDoFiltro = filtro.Clona();
            // Sets the backing field through the property, which announces the change only if the
            // value differed.
            VisibilidadeBotoesDoFiltro = "Collapsed";
        }

        /// <summary>
        /// Fetches the notes for the current filter into the notas field; errors are shown and
        /// leave notas as it was.
        /// </summary>
        private void recuperaNotas()
        {
            try
            {
                view.ShowWaitCursor();

                notas = Services.Compras.ListaNotasFiscaisDeEntrada(Login.SessionId, filtro);
                // Denormaliza runs on the fresh result before any row wraps its notes.
                notas.Denormaliza();
            }
            catch (Exception ex)
            {
                view.ShowError(ex);
            }
            finally
            {
                view.ShowDefaultCursor();
            }
        }

        /// <summary>
        /// Clears and rebuilds the rows from notas; this never calls the service.
        /// </summary>
        private void carregaNotas()
        {
            try
            {
                Notas.Clear();

                foreach (var nota in notas.Notas)
                {
                    Notas.AddItem(new NotaVM(nota));
                }
            }
            catch (Exception ex)
            {
                view.ShowError(ex);
            }
        }

        /// <summary>
        /// Has no try block, so a service failure propagates to the caller, whose finally restores
        /// the cursor.
        /// </summary>
        private NotaFiscalDeCompraDTO carregaNota(int idNota)
        {
            view.ShowWaitCursor();
            var nota = Services.Compras.ConsultaNotaFiscalDeCompra(Login.SessionId, idNota);
            view.ShowDefaultCursor();
            return nota;
        }

        /// <summary>
        /// Runs the import pipeline and returns the saved note, or null when any step is declined
        /// or a duplicate is found. Steps run in order: recipient company, state registration
        /// check, supplier, note creation, duplicate check, units, stock items, CFOP mapping for
        /// notes issued as outgoing, then the editor; validation exceptions propagate to
        /// ImportaNota, which shows them.
        /// </summary>
        private NotaFiscalDeCompraDTO importaNota(object nfe)
        {
            // Destinatário
            var destinatario = new DestinatarioDeNotaFiscalFactory().CriaDestinatario(nfe);
            // Without a recipient company the import stops before anything else is looked up.
            var empresaDoDestinatario = recuperaEmpresa(destinatario);
            if (empresaDoDestinatario == null)
                return null;

            //Inscrição estadual
            var inscricaoEstadual = CacheLocal.InscricoesEstaduais
                .FirstOrDefault(i => i.Ativa && i.Numero.RemoveNonNumericChars() == destinatario.InscricaoEstadual);

            // The lookup compares the digits-only number of each active registration with the
            // recipient's registration from the XML; what happens when none matches depends on
            // NivelDeValidacaoInscricaoEstadual.
            if (inscricaoEstadual == null)
            {
                switch (NivelDeValidacaoInscricaoEstadual)
                {
                    case 1:
                        if (!view.Confirm($"Inscrição estadual {destinatario.InscricaoEstadual} não cadastrada. Continuar assim mesmo?"))
                            return null;
                        break;
                    case 2:
                        throw new Exception($"Inscrição estadual {destinatario.InscricaoEstadual} não cadastrada!");
                }
            }
            else if (inscricaoEstadual.IdEmpresa != empresaDoDestinatario.Id && inscricaoEstadual.IdEmpresa != empresaDoDestinatario.IdEmpresaPrincipal)
            {
                // The registration exists but belongs neither to the chosen company nor to its
                // principal company; the same validation levels apply.
                switch (NivelDeValidacaoInscricaoEstadual)
                {
                    case 1:
                        if (!view.Confirm($"A inscrição estadual {destinatario.InscricaoEstadual} não pertecente a {empresaDoDestinatario.Nome}. Continuar assim mesmo?"))
                            return null;
                        break;
                    case 2:
                        throw new Exception($"A inscrição estadual {destinatario.InscricaoEstadual} não pertence {empresaDoDestinatario.Nome}!");
                }
            }

            // Emitente
            var emitente = new EmitenteDeNotaFiscalFactory().CriaEmitente(nfe);
            // recuperaFornecedor may create, reactivate or update the supplier before returning
            // it.
            var fornecedor = recuperaFornecedor(emitente);
            if (fornecedor == null)
                return null;

            // Aplicação da nota
            var nota = new NotaFiscalDeCompraFactory().Cria(nfe, empresaDoDestinatario, fornecedor, Cache.AnoAgricolaCache.AnosAgricolas, inscricaoEstadual);

            // Assumes each item's accounting classification has at least one entry, since First is
            // used.
            if (IsIrpfAtivado && inscricaoEstadual != null)
            {
                foreach (var item in nota.Itens)
                    item.ClassificacaoContabil.Itens.First().IdImovelRural = inscricaoEstadual.IdImovelPrincipal;
            }
            // Controle de duplicatas
            var duplicata = Services.Compras.ConsultaNotaFiscalDeCompraPelaChaveOuNumero(Login.SessionId, nota.ChaveDeAcesso, nota.IdFornecedor, nota.NumeroNotaFiscal, nota.SerieNotaFiscal);
            // A duplicate matches either by access key or by supplier, number and series;
            // comparing the access keys picks which message to show.
            if (duplicata != null)
            {
                var msg = duplicata.ChaveDeAcesso == nota.ChaveDeAcesso
                    ? "Chave de acesso já consta no sistema!"
                    : "Número e série de nota deste fornecedor já consta no sistema!";

                if (!view.Confirm($"{msg}\nDeseja visualizar?"))
                    return null;

                // Opens the existing note with the flag set to true, and the editor's result is
                // ignored.
                EditaNota(duplicata, true);
                return null; //Isso é importante para ele nem levar em conta a visualisação de uma nota como resultado de qualquer operação de importação.
            }

            // Units are resolved before stock items; either step returning false ends the import
            // with nothing saved.
            if (!atribuiUnidadesDeMedida(nota))
                return null;

            if (!atribuiItensDeEstoque(nota))
                return null;

            // Both accounts are read here only to decide whether CFOP mapping is needed.
            var contaContabilIcmsARecuperar = Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");
            var contaContabilIpiARecuperar = Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_IPI_A_RECUPERAR");

            // For a note typed "SAÍDA" with either recoverable tax account configured, each item's
            // outgoing CFOP is mapped to its entry counterpart and its tax credit flags.
            if (nota.TipoDeOperacao == "SAÍDA")
            {
                if (contaContabilIcmsARecuperar != null || contaContabilIpiARecuperar != null)
                {
                    // Distinct outgoing CFOP ids are fetched in one service call instead of one
                    // per item.
                    var cfopsIds = nota.Itens
                        .Where(i => i.CfopSaida.HasValue)
                        .Select(i => i.CfopSaida.Value)
                        .Distinct()
                        .ToArray();

                    var cfopsDtos = Services.ContabilidadeGerencial2.ListaCfopsPorId(Login.SessionId, cfopsIds);

                    foreach (var item in nota.Itens)
                    {
                        var cfop = cfopsDtos.Where(c => c.Id == item.CfopSaida).FirstOrDefault();
                        if (cfop != null)
                        {
                            // The origin and destination states decide the procedência passed to
                            // the correspondent lookup.
                            var procedencia = Constants.Constants.Procedencias.Procedencia(nota.SiglaDoEstadoDeOrigem, nota.SiglaDoEstadoDeDestino);
                            var cfopCorrespondente = cfop.CorrespondenteCfop(empresaDoDestinatario.AtividadePrincipal, procedencia);
                            // Items whose CFOP has no correspondent for the company's main
                            // activity keep their values.
                            if (cfopCorrespondente != null)
                            {
                                item.CfopEntrada = cfopCorrespondente.Id;
                                item.GeraCreditoIcms = cfopCorrespondente.GeraCreditoIcms;
                                item.GeraCreditoIcmsSt = cfopCorrespondente.GeraCreditoIcmsSt;
                                item.GeraCreditoIpi = cfopCorrespondente.GeraCreditoIpi;
                            }
                        }
                    }
                }
            }

            // Replaces any accounting entry on the created note with an empty one before editing.
            nota.LancamentoContabil = new LancamentoContabilDTO();
            // Cancelling the editor returns null, so ImportaNota skips archiving.
            if (!EditaNota(nota, false))
                return null;

            // The new row is built the same way as in IncluiNota.
            var notaVm = new NotaVM(new NotasFiscaisDeEntradaDTO.Nota());
            notaVm.adapta(nota);

            Notas.InsertNewItem(Notas.LastIndex, notaVm);

            // ImportaNota uses this note's Id and supplier name for the attachment.
            return nota;
        }

        /// <summary>
        /// Finds the recipient company among active companies by CNPJ/CPF: exactly one match is
        /// used directly, several go to the picker limited to the matches, and none goes to the
        /// picker over all active companies.
        /// </summary>
        private EmpresaDTO recuperaEmpresa(DestinatarioDeNotaFiscalDTO destinatario)
        {
            var empresas = Cache.EmpresaCache.ListaEmpresasAtivasPeloCnpjCpf(destinatario.CnpjCpf);

            if(!empresas.Any())
                return SelecionaDestinatario(Cache.EmpresaCache.EmpresasAtivas, destinatario);

            if (empresas.Count == 1)
                return empresas.First();

            return SelecionaDestinatario(empresas, destinatario);
        }

        /// <summary>
        /// Returns the supplier for the note's issuer: builds and edits a new one after
        /// confirmation, or reactivates, promotes to supplier and updates an existing one from the
        /// note data with the user's consent. Returns null when the user declines creation, and
        /// throws when an existing supplier can't or won't be prepared.
        /// </summary>
        private ClienteFornecedorDTO recuperaFornecedor(EmitenteDeNotaFiscalDTO emitente)
        {
            // The municipality must be known by its IBGE code; otherwise the import fails before
            // any supplier lookup.
            var municipioEmitente = Cache.MunicipioCache.ConsultaPeloCodigoDoIBGE(emitente.CodigoDoMunicipio);
            if (municipioEmitente == null)
                throw new Exception($"Município {emitente.NomeDoMunicipio} não cadastrado!");

            var fornecedor = Cache.ClienteFornecedorCache.ConsultaPeloCnpjCpf(emitente.CnpjCpf);
            if (fornecedor == null)
            {
                if (!view.Confirm($"Fornecedor {emitente.Nome} não cadastrado! Cadastrar?"))
                    return null;

                // A 14-character CNPJ/CPF marks a legal entity; any other length is stored as CPF.
                var isJuridica = emitente.CnpjCpf.Length == 14;

                // New suppliers are active, supplier-only, located in Brazil, and get the
                // parameterized supplier account; lists start empty.
                fornecedor = new ClienteFornecedorDTO
                {
                    IsCliente = false,
                    IsFornecedor = true,
                    Juridica = isJuridica,
                    Cnpj = isJuridica ? emitente.CnpjCpf : null,
                    Cpf = isJuridica ? null : emitente.CnpjCpf,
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
                    Municipio = municipioEmitente,
                    IdMunicipio = municipioEmitente.Id,
                    FormaDeCobranca = "Não especificado",
                    ContaContabilFornecedor = ContaContabilDeFornecedores,
                    IdContaFornecedor = ContaContabilDeFornecedores.Id,
                    Pais = new ClienteFornecedorDTO.PaisDTO
                    {
                        CodigoIso = Constants.VO.PaisVO.Brasil.CodigoIso,
                        CodigoRfb = Constants.VO.PaisVO.Brasil.CodigoRfb,
                        Nome = Constants.VO.PaisVO.Brasil.Nome
                    },
                    IdsCategorias = new List<int>(),
                    ContasCorrentes = new List<ClienteFornecedorDTO.ContaCorrenteDTO>(),
                    DadosPix = new ClienteFornecedorDTO.DadosPixDTO()
                };

                // The supplier editor works on this DTO; false aborts the import.
                if (!EditaFornecedor(fornecedor, false))
                    return null; //chamando o controlador para editar o fornecedor recém criado.

                return fornecedor;
            }
            else
            {
                // An inactive supplier needs the supplier-change permission, and declining
                // reactivation throws, so ImportaNota shows it as an error.
                if (!fornecedor.Ativo)
                {
                    if (!IsAlteracaoDeFornecedorPermitida)
                        throw new Exception($"Fornecedor {emitente.Nome} inativo!");

                    if (!view.Confirm($"Fornecedor {emitente.Nome} inativo. Reativar?"))
                        throw new Exception("Importação cancelada!");

                    fornecedor.Ativo = true;

                    view.ShowWaitCursor();
                    // Saves through the REST client and keeps the returned TimeStamp, so the later
                    // save in this method sends the current stamp.
                    var identificador = RestClient.Post<IdentificadorDTO>("FinanceiroAPI/ClientesFornecedores/SalvaClienteFornecedor", fornecedor);
                    fornecedor.TimeStamp = identificador.TimeStamp;
                    view.ShowDefaultCursor();
                }

                // A record registered only as client is turned into a supplier as well, under the
                // same permission and confirmation rules as reactivation.
                if (!fornecedor.IsFornecedor)
                {
                    if (!IsAlteracaoDeFornecedorPermitida)
                        throw new Exception($"Emitente {emitente.Nome} cadastrado apenas como cliente!");

                    if (!view.Confirm($"Emitente {emitente.Nome} cadastrado como cliente. Incluir também na categoria de fornecedores?"))
                        throw new Exception("Importação cancelada!");

                    fornecedor.IsFornecedor = true;
                    fornecedor.IdContaFornecedor = ContaContabilDeFornecedores.Id;

                    view.ShowWaitCursor();
                    var identificador = RestClient.Post<IdentificadorDTO>("FinanceiroAPI/ClientesFornecedores/SalvaClienteFornecedor", fornecedor);
                    fornecedor.TimeStamp = identificador.TimeStamp;
                    view.ShowDefaultCursor();
                }

                // Collects every difference between the registered supplier and the note's issuer;
                // each one adds a blank line and a description.
                var sb = new StringBuilder();

                // Razão social
                var razaoSocialNoCadastro = fornecedor.Nome == null ? string.Empty : fornecedor.Nome.ToUpper();
                // Names are compared in upper case, and an empty name on the note is never counted
                // as a difference.
                if (!string.IsNullOrWhiteSpace(emitente.Nome) && razaoSocialNoCadastro != emitente.Nome.ToUpper())
                {
                    sb.AppendLine();
                    sb.AppendLine($"Razão social no cadastro: {razaoSocialNoCadastro} na nota: {emitente.Nome}");
                }

                // Nome fantasia
                var nomeFantasiaNoCadastro = fornecedor.NomeFantasia == null ? string.Empty : fornecedor.NomeFantasia.ToUpper();
                if (!string.IsNullOrWhiteSpace(emitente.NomeFantasia) && nomeFantasiaNoCadastro != emitente.NomeFantasia.ToUpper())
                {
                    sb.AppendLine();
                    sb.AppendLine($"Nome fantasia no cadastro: {nomeFantasiaNoCadastro} na nota: {emitente.NomeFantasia}");
                }

                // Logradouro
                var logradouroNoCadastro = fornecedor.Logradouro == null ? string.Empty : fornecedor.Logradouro.ToUpper();
                // Address fields are compared in upper case with null treated as empty, so an
                // empty value on the note does count as a difference.
                var logradouroNaNota = emitente.Logradouro == null ? string.Empty : emitente.Logradouro.ToUpper();
                if (logradouroNoCadastro != logradouroNaNota)
                {
                    sb.AppendLine();
                    sb.AppendLine($"Logradouro no cadastro: {logradouroNoCadastro} na nota: {logradouroNaNota}");
                }

                // Número
                var numeroNoCadastro = fornecedor.Numero == null ? string.Empty : fornecedor.Numero.ToUpper();
                var numeroNaNota = emitente.Numero == null ? string.Empty : emitente.Numero.ToUpper();
                if (numeroNoCadastro != numeroNaNota)
                {
                    sb.AppendLine();
                    sb.AppendLine($"Número no cadastro: {numeroNoCadastro} na nota: {numeroNaNota}");
                }

                // Complemento
                var complementoNoCadastro = fornecedor.Complemento == null ? string.Empty : fornecedor.Complemento.ToUpper();
                var complementoNaNota = emitente.Complemento == null ? string.Empty : emitente.Complemento.ToUpper();
                if (complementoNoCadastro != complementoNaNota)
                {
                    sb.AppendLine();
                    sb.AppendLine($"Complemento no cadastro: {complementoNoCadastro} na nota: {complementoNaNota}");
                }

                // Bairro
                var bairroNoCadastro = fornecedor.Bairro == null ? string.Empty : fornecedor.Bairro.ToUpper();
                var bairroNaNota = emitente.Bairro == null ? string.Empty : emitente.Bairro.ToUpper();
                if (bairroNoCadastro != bairroNaNota)
                {
                    sb.AppendLine();
                    sb.AppendLine($"Bairro no cadastro: {bairroNoCadastro} na nota: {bairroNaNota}");
                }

                // Cep
                var cepNoCadastro = fornecedor.Cep == null ? string.Empty : fornecedor.Cep.RemoveNonNumericChars();
                // CEP is compared as digits only and shown with a five-plus-three mask.
                var cepNaNota = emitente.Cep == null ? string.Empty : emitente.Cep.RemoveNonNumericChars();
                if (cepNoCadastro != cepNaNota)
                {
                    sb.AppendLine();
                    sb.AppendLine($"Cep no cadastro: {cepNoCadastro.Format("#####-###")} na nota: {cepNaNota.Format("#####-###")}");
                }

                // Inscrição estadual
                var inscricaoEstadualNoCadastro = fornecedor.InscricaoEstadual == null ? string.Empty : fornecedor.InscricaoEstadual.RemoveNonNumericChars();
                // Registration numbers are compared as digits only.
                var inscricaoEstadualNaNota = emitente.InscricaoEstadual == null ? string.Empty : emitente.InscricaoEstadual.RemoveNonNumericChars();
                if (inscricaoEstadualNoCadastro != inscricaoEstadualNaNota)
                {
                    sb.AppendLine();
                    sb.AppendLine($"Inscrição estadual no cadastro: {inscricaoEstadualNoCadastro} na nota: {inscricaoEstadualNaNota}");
                }

                //Inscrição municipal
                string inscricaoMunicipalNoCadastro = fornecedor.InscricaoMunicipal == null ? string.Empty : fornecedor.InscricaoMunicipal.RemoveNonNumericChars();
                var inscricaoMunicipalNaNota = emitente.InscricaoMunicipal == null ? string.Empty : emitente.InscricaoMunicipal.RemoveNonNumericChars();
                if (inscricaoMunicipalNoCadastro != inscricaoMunicipalNaNota)
                {
                    sb.AppendLine();
                    sb.AppendLine($"Inscrição municipal no cadastro: {inscricaoMunicipalNoCadastro} na nota: {inscricaoMunicipalNaNota}");
                }

                // Município
                var municipioNoCadastro = fornecedor.Municipio == null ? string.Empty : fornecedor.Municipio.Nome.ToUpper();
                // Municipalities are compared by their upper-case names.
                var municipioNaNota = municipioEmitente == null ? string.Empty : municipioEmitente.Nome.ToUpper();
                if (municipioNoCadastro != municipioNaNota)
                {
                    sb.AppendLine();
                    sb.AppendLine($"Município no cadastro: {municipioNoCadastro} na nota: {municipioNaNota}");
                }

                // When anything differs, one confirmation covers all fields; accepting copies the
                // note values over the registration and saves the supplier.
                if (sb.Length > 0)
                {
                    var msg = $"As informações abaixo estão diferentes no cadastro em relação à nota. Corrigir?\n{sb}";
                    if (view.Confirm(msg))
                    {
                        // Names are replaced only when the note has one, keeping the registered
                        // name otherwise.
                        fornecedor.Nome = string.IsNullOrWhiteSpace(emitente.Nome) ? fornecedor.Nome : emitente.Nome;
                        fornecedor.NomeFantasia = string.IsNullOrWhiteSpace(emitente.NomeFantasia) ? fornecedor.NomeFantasia : emitente.NomeFantasia;
                        // The compared forms are what gets saved, so address fields are stored in
                        // upper case and CEP and registrations as digits only.
                        fornecedor.Logradouro = logradouroNaNota;
                        fornecedor.Numero = numeroNaNota;
                        fornecedor.Complemento = complementoNaNota;
                        fornecedor.Bairro = bairroNaNota;
                        fornecedor.Cep = cepNaNota;
                        fornecedor.InscricaoEstadual = inscricaoEstadualNaNota;
                        fornecedor.InscricaoMunicipal = inscricaoMunicipalNaNota;
                        fornecedor.Municipio = municipioEmitente;
                        fornecedor.IdMunicipio = municipioEmitente.Id;

                        view.ShowWaitCursor();
                        var identificador = RestClient.Post<IdentificadorDTO>("FinanceiroAPI/ClientesFornecedores/SalvaClienteFornecedor", fornecedor);
                        fornecedor.TimeStamp = identificador.TimeStamp;
                        view.ShowDefaultCursor();
                    }
                }
            }

            // The possibly updated supplier is returned even when the user declined the
            // corrections.
            return fornecedor;
        }

        /// <summary>
        /// Resolves each distinct unit abbreviation on the note to a registered unit, first through
        /// the supplier's saved equivalence, then by abbreviation, and finally by asking the user
        /// to register a new unit or pick an existing one. Returns false when the user cancels;
        /// items are updated only after every abbreviation is handled.
        /// </summary>
        private bool atribuiUnidadesDeMedida(NotaFiscalDeCompraDTO nota)
        {
            var unidades = nota.Itens
                .GroupBy(i => i.AbreviaturaDaUnidade)
                .Select(grupo => new Unidade {
                    Abreviatura = grupo.Key,
                    Itens = grupo.ToList()
                }).ToList();

            foreach(var unidade in unidades)
            {
                // Equivalences are keyed by supplier, the class "UnidadeDeMedida" and the
                // abbreviation as it appears in the XML.
                var equivalenciaDeUnidade = EquivalenciaDeFornecedorCache.Consulta(nota.IdFornecedor, "UnidadeDeMedida", unidade.Abreviatura);
                if(equivalenciaDeUnidade != null)
                {
                    var unidadeDeMedida = Facilities.Caches.Cache.UnidadeDeMedidaCache.Consulta(equivalenciaDeUnidade.IdEquivalente);
                    unidade.IdUnidade = unidadeDeMedida.Id;
                    unidade.Abreviatura = unidadeDeMedida.Abreviatura;
                    unidade.FatorDeConversaoParaKg = unidadeDeMedida.FatorDeConversaoParaKg;
                }
                else
                {
                    var unidadeDeMedida = Facilities.Caches.Cache.UnidadeDeMedidaCache.Consulta(unidade.Abreviatura);
                    if(unidadeDeMedida != null)
                    {
                        unidade.IdUnidade = unidadeDeMedida.Id;
                        unidade.Abreviatura = unidadeDeMedida.Abreviatura;
                        unidade.FatorDeConversaoParaKg = unidadeDeMedida.FatorDeConversaoParaKg;
                    }
                    else
                    {
                        var msg = new StringBuilder();
                        msg.AppendLine($"A unidade de medida '{unidade.Abreviatura}' não está cadastrada!");
                        msg.AppendLine();
                        msg.AppendLine("Produtos da nota que utilizam esta unidade:");
                        msg.AppendLine(unidade.Itens.Select(i => i.Especificacoes).ToList().FromList(Environment.NewLine));
                        // If the returned text matches none of the three options, the group keeps
                        // IdUnidade 0 and the loop moves on.
                        var opcao = ApresentaMensagemDeUnidadeDeMedidaNaoCadastrada(msg.ToString());

                        if (opcao == Cancelar)
                            return false;
                        
                        if(opcao == IncluirNoCadastro)
                        {
                            var novaUnidadeDeMedida = new UnidadeDeMedidaDTO { Abreviatura = unidade.Abreviatura };

                            if (!EditaUnidadeDeMedida(novaUnidadeDeMedida))
                                return false;

                            // Adding the new unit to the cache lets later lookups in this session
                            // find it without reloading.
                            Cache.UnidadeDeMedidaCache.Adiciona(novaUnidadeDeMedida);

                            unidade.IdUnidade = novaUnidadeDeMedida.Id;
                            unidade.Abreviatura = novaUnidadeDeMedida.Abreviatura;
                            unidade.FatorDeConversaoParaKg = novaUnidadeDeMedida.FatorDeConversaoParaKg;

                            equivalenciaDeUnidade = criaEquivalencia(nota.IdFornecedor, "UnidadeDeMedida", unidade.Abreviatura, novaUnidadeDeMedida.Id);

                            // The equivalence is saved on the server so later imports from this
                            // supplier resolve the unit without asking.
                            RestClient.Post("EstoquesAPI/EquivalenciasFornecedores/Salva", equivalenciaDeUnidade);
                            // Dropping the supplier's cached equivalences makes the next Consulta
                            // reload them, including the one just saved.
                            EquivalenciaDeFornecedorCache.RemoveFornecedor(nota.IdFornecedor);
                        }
                        else if(opcao == UtilizarOutraJaCadastrada)
                        {
                            // Offers only active units, with none preselected.
                            var unidadesDeMedida = new ExtendedSelectableListFactory().Create(Cache.UnidadeDeMedidaCache.UnidadesAtivas, new List<int>());
                            var unidadeSelecionada = SelecionaItem("Selecione a unidade de medida", unidadesDeMedida);
                            if (unidadeSelecionada == null)
                                return false;

                            var unidadeCadastrada = Cache.UnidadeDeMedidaCache.Unidades.FirstOrDefault(x => x.Id == unidadeSelecionada.Id);
                            if (unidadeCadastrada == null)
                                return false;

                            // Created while unidade.Abreviatura still holds the note's
                            // abbreviation, so the equivalence maps that abbreviation to the
                            // chosen unit.
                            equivalenciaDeUnidade = criaEquivalencia(nota.IdFornecedor, "UnidadeDeMedida", unidade.Abreviatura, unidadeCadastrada.Id);
                            RestClient.Post("EstoquesAPI/EquivalenciasFornecedores/Salva", equivalenciaDeUnidade);
                            EquivalenciaDeFornecedorCache.RemoveFornecedor(nota.IdFornecedor);

                            unidade.IdUnidade = unidadeCadastrada.Id;
                            unidade.Abreviatura = unidadeCadastrada.Abreviatura;
                            unidade.FatorDeConversaoParaKg = unidadeCadastrada.FatorDeConversaoParaKg;
                        }
                    }
                }
            }

            // Items are written only after every group is resolved, so a cancel earlier leaves all
            // items untouched.
            foreach (var unidade in unidades)
            {
                foreach (var item in unidade.Itens)
                {
                    item.IdUnidade = unidade.IdUnidade;
                    item.AbreviaturaDaUnidade = unidade.Abreviatura;
                    item.FatorDeConversaoParaKg = unidade.FatorDeConversaoParaKg;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets each item's stock item from the supplier's saved product-code equivalences; codes
        /// without an equivalence keep IdItemDeEstoque 0, so their items get IdItem 0 for the
        /// editor. Every shown path returns true.
        /// </summary>
        private bool atribuiItensDeEstoque(NotaFiscalDeCompraDTO nota)
        {
            var produtos = nota.Itens
                .GroupBy(i => i.CodigoDoProduto)
                .Select(grupo => new Produto { 
                    Codigo = grupo.Key,
                    Itens = grupo.ToList()
                }).ToList();

            foreach (var produto in produtos)
            {
                // Equivalences here use the class "ItemDeEstoque" and the supplier's product code.
                var equivalenciaDeItemDeEstoque = EquivalenciaDeFornecedorCache.Consulta(nota.IdFornecedor, "ItemDeEstoque", produto.Codigo);

                if(equivalenciaDeItemDeEstoque != null)
                {
                    var itemDeEstoque = Facilities.Caches.Cache.ItemDeEstoqueCache.Consulta(equivalenciaDeItemDeEstoque.IdEquivalente);
                    produto.IdItemDeEstoque = itemDeEstoque.Id;
                }
            }
            
            foreach (var produto in produtos)
            {
                foreach(var item in produto.Itens)
                {
                    item.IdItem = produto.IdItemDeEstoque;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the equivalence record saved by atribuiUnidadesDeMedida; the class text separates
        /// unit equivalences from stock item ones.
        /// </summary>
        public EquivalenciasFornecedorDTO.Item criaEquivalencia(int idFornecedor, string classe, string valor, int idEquivalente)
        {
            return new EquivalenciasFornecedorDTO.Item{                    
                IdFornecedor = idFornecedor,
                Classe = classe,
                Valor = valor,
                IdEquivalente = idEquivalente
            };
        }

        /// <summary>
        /// Stores the imported XML as an attachment of the saved note. When the document type or
        /// folder parameter is 0, the user is asked, and the choice is saved as a system parameter
        /// through the property setter, so later imports skip the question.
        /// </summary>
        private void arquivaDocumento(NotaFiscalDeCompraDTO nota, Stream stream)
        {
            try
            {
                if (IdTipoDeDocumentoNotaXML == 0)
                {
                    var tipoDeDocumento = SelecionaItemComDefault("Arquivamento do xml - Selecione o tipo de documento", TiposDeDocumentos, IdTipoDeDocumentoNotaXML);
                    // Declining the document type stops archiving; the finally block still
                    // disposes the stream.
                    if (tipoDeDocumento == null)
                        return;

                    IdTipoDeDocumentoNotaXML = tipoDeDocumento.Id;
                }

                if (IdPastaDeDestinoNotaXML == 0)
                {
                    var pastaSelecionada = SelecionaPasta("Arquivamento do xml - Selecione a pasta", Pastas, IdPastaDeDestinoNotaXML);
                    if (pastaSelecionada == null)
                        return;

                    IdPastaDeDestinoNotaXML = pastaSelecionada.Id;
                }

                // The attachment is created for the chosen folder, the current user and the
                // document type.
                var novoArquivo = new ArquivoFactory().Cria(IdPastaDeDestinoNotaXML, Login.Usuario.Id, Login.Usuario.Nome, IdTipoDeDocumentoNotaXML);
                // The attachment is named from the supplier name and note number.
                novoArquivo.Nome = $"{nota.NomeDoFornecedor} - NF {nota.NumeroNotaFiscal}";
                novoArquivo.Extensao = ".xml";
                novoArquivo.Dados = new byte[stream.Length];
                // Size is stored in whole kilobytes, truncated: a 2,500-byte file records 2.
                novoArquivo.Tamanho = (int)(stream.Length / 1024);
                novoArquivo.Origem = "Nota Fiscal de Fornecedor";
                // Links the attachment to the imported note through its Id.
                novoArquivo.IdOrigem = nota.Id;

                // A single Read call fills the buffer here and its return value is not checked.
                stream.Read(novoArquivo.Dados, 0, Convert.ToInt32(stream.Length));
                stream.Close();
                stream.Dispose();

                // The file contents travel in Dados; a save error is shown and the import result
                // stands.
                Services.Administracao.SalvaArquivo(Login.SessionId, novoArquivo);
            }
            catch (Exception ex)
            {
                view.ShowError(ex);
            }
            finally
            {
                // Disposing again is harmless for a FileStream, and this covers the early returns
                // when the user declines a selection.
                stream.Dispose();
                view.ShowDefaultCursor();
            }
        }

        /// <summary>
        /// Search text for ISearchable; the setter ignores unchanged values, stores the text and
        /// raises the change.
        /// </summary>
        public string TextToSearch
        {
            get => textToSearch;
            set
            {
                if (textToSearch == value)
                    return;

                textToSearch = value;
                notify(nameof(TextToSearch));

                try
                {
                    view.ShowWaitCursor();
                }
                catch (Exception ex)
                {
                    view.ShowError(ex);
                }
                finally
                {
                    view.ShowDefaultCursor();
                }
            }
        }
        private string textToSearch;

    }
}
