/*
 * Backs the screen that turns one or more purchase invoices into an accounts-payable entry. The
 * view model wraps a LancamentoDeContasAPagarDTO and exposes its fields as properties that write
 * straight into the DTO and raise notify only when the value really changes. Each DTO instalment
 * is wrapped in a nested ParcelaVM and held in the Parcelas binding list. The class listens to its
 * own PropertyChanged and to Parcelas.ListChanged, so changes to the instalment count, billing
 * form, interest accounts or instalment amounts trigger derived work. SalvaLancamento runs valida,
 * resolves weekend due dates through the view, sends invoices and entry to the purchasing service,
 * then updates the supplier-forecast cache shared through PrevisoesDeFornecedorSingleton.
 */
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.selectable;
using Domain.type;
using Facilities;
using static Facilities.Caches.Cache; using Cache = Facilities.Caches.Cache;
using Facilities.classes;
using GRBase.viewModel;
using ValnoVia.Interfaces;
using Infra.Service;
using Infra.Type;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using WebserviceClients.Services;

namespace ValnoVia.ViewModels
{
    /// <summary>
    /// Most of the state lives in the lancamento DTO rather than in fields of this class, so the
    /// view, the nested ParcelaVM objects and the save call all read and write the same object.
    /// Visibility flags are not cached here: each read queries the parameter, tag or currency
    /// caches again.
    /// </summary>
    public class LancamentoDeContasAPagarViewModel : VmBase
    {
        /// <summary>
        /// Read from the system parameter cache on every access. When true, valida also requires a
        /// business unit to be chosen.
        /// </summary>
        public bool IsUnidadeDeNegocioVisivel
        {
            get { return ParametroDeSistemaCache.ValorDeParametroAsBool("CLASSIFICAR_TITULOS_POR_UNIDADE_DE_NEGOCIO"); }
        }
        /// <summary>
        /// Unlike the neighbouring flags, this one reads the parameter through Consulta and
        /// dereferences the result directly, rather than through ValorDeParametroAsBool.
        /// </summary>
        public bool IsMoedaVisivel { get { return Cache.ParametroDeSistemaCache.Consulta("OPERA_EM_MOEDAS_ESTRANGEIRAS").ValorAsBool; } }
        /// <summary>
        /// Reading this getter evaluates PrevisoesDoFornecedor. When the supplier differs from the
        /// cached one, that can call the server and switch the wait cursor, so binding to this flag
        /// has side effects.
        /// </summary>
        public bool IsPrevisaoBaseVisivel
        {
            get { return Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("UTILIZAR_PREVISOES_DE_CONTAS_A_PAGAR") && PrevisoesDoFornecedor.Any(); }
        }
        /// <summary>
        /// Needs both the customisation parameter and a billing form that exactly equals one of the
        /// two boleto strings; the comparison is ordinal and case-sensitive. propertyChanged
        /// re-raises this flag whenever FormaDeCobranca changes.
        /// </summary>
        public bool IsCodigoDeBarrasVisivel
        {
            get
            {
                return
                    (ParametroDeSistemaCache.ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS") &&
                      (lancamento.FormaDeCobranca == "Boleto" || lancamento.FormaDeCobranca == "Boleto instr. cart."));
            }
        }
        public bool IsObservacoesHabilitadas
        {
            get { return ParametroDeSistemaCache.ValorDeParametroAsBool("EDITAR_OBSERVACOES_DE_CONTAS_A_PAGAR_DE_NF"); }
        }
        /// <summary>
        /// valida treats IdMoeda 1 as the local currency. Any id above 1 counts as foreign here;
        /// ids of 0 or below count as not foreign.
        /// </summary>
        public bool IsMoedaEstrangeira { get { return lancamento.IdMoeda > 1; } }
        /// <summary>
        /// Sums the provisioned interest over all instalments on every read, so a negative total
        /// also makes this true.
        /// </summary>
        public bool IsContemProvisoesDeJuros { get { return ValorDosJurosProvisionados != 0; } }
        public bool IsPodeOmitirFormaDeCobranca { get { return Login.PodeAcessar(1097); } }
        /// <summary>
        /// The billing form can always be changed while it still holds "Não especificado"; once it
        /// holds another value, the Login access check for the given code decides.
        /// </summary>
        public bool IsAlteracaoDaFormaDeCobrancaPermitida { get { return lancamento.FormaDeCobranca == "Não especificado" || Login.PodeAcessar(1218); } }
        /// <summary>
        /// The same parameter drives the minimum-days rule in valida. UtilizaPrevisao also checks
        /// this flag to decide whether to copy the forecast's due date onto the instalment.
        /// </summary>
        public bool IsLimiteMinimoDeDiasDeVencimentoHabilitado
        {
            get { return ParametroDeSistemaCache.ValorDeParametroAsInt("LIMITE_MIN_DIAS_VENC_CONTAS_A_PAGAR") > 0; }
        }

        /// <summary>
        /// Forecasts are cached for a single supplier id in PrevisoesDeFornecedorSingleton and
        /// fetched again only when the entry's supplier differs. The id is stored before the fetch,
        /// so after a failed call the cleared list stays cached for that supplier, and later reads
        /// do not retry until a different supplier is asked for.
        /// </summary>
        public List<PrevisaoDeContaAPagarProxy> PrevisoesDoFornecedor
        {
            get
            {
                if (PrevisoesDeFornecedorSingleton.IdFornecedor == lancamento.IdFornecedor) return PrevisoesDeFornecedorSingleton.Previsoes;
                PrevisoesDeFornecedorSingleton.IdFornecedor = lancamento.IdFornecedor;
                try
                {
                    view.showWaitCursor();
                    PrevisoesDeFornecedorSingleton.Previsoes = Financeiro.ListaPrevisoesDeFornecedor(Login.SessionId, lancamento.IdFornecedor).ToList();
                }
                catch (Exception ex)
                {
                    // On failure the cached list is emptied rather than replaced, so callers still
                    // get a list back, and the error is shown on the view.
                    PrevisoesDeFornecedorSingleton.Previsoes.Clear();
                    view.showMessage(ex);
                }
                finally
                {
                    // The cursor is reset in finally, so it returns to normal whether the fetch
                    // succeeded or failed.
                    view.showDefaultCursor();
                }
                return PrevisoesDeFornecedorSingleton.Previsoes;
            }
        }

        public List<MoedaDTO> Moedas { get { return Cache.MoedaCache.MoedasAtivas; } }

        public List<string> FormasDeCobranca { get { return Constants.Constants.FormasDeCobranca.Opcoes; } }

        /// <summary>
        /// Invoices being posted. After a successful save they are replaced by the list the
        /// purchasing service returns.
        /// </summary>
        List<NotaFiscalDeCompraDTO> notas;
        public List<NotaFiscalDeCompraDTO> Notas
        {
            get => notas;
            set
            {
                if (object.Equals(notas, value)) return;
                notas = value;
                notify(nameof(Notas));
            }
        }
        
        /// <summary>
        /// Looked up in the currency cache on every access. The three properties below each call it
        /// twice per read.
        /// </summary>
        public MoedaDTO MoedaDTO
        {
            get { return Cache.MoedaCache.Consulta(lancamento.IdMoeda); }
        }

        /// <summary>
        /// Returns an empty string when the entry's currency id is not found in the cache.
        /// </summary>
        public string NomeDaMoeda
        {
            get
            {
                if (MoedaDTO != null) return MoedaDTO.Nome;
                return string.Empty;
            }
        }

        public string SimboloDaMoeda
        {
            get
            {
                if (MoedaDTO != null) return MoedaDTO.Simbolo;
                return string.Empty;
            }
        }

        /// <summary>
        /// Example: a cached currency whose symbol is "US$" gives "Valor (US$):"; when the currency
        /// is not found, the label is plain "Valor:".
        /// </summary>
        public string RotuloValorMoedaEstrangeira
        {
            get
            {
                if (MoedaDTO != null) return "Valor (" + MoedaDTO.Simbolo + "):";
                return "Valor:";
            }
        }

        /// <summary>
        /// Read live from the parameter cache. The NumeroDeParcelas setter and valida both compare
        /// against it.
        /// </summary>
        public int NumeroMaximoDeParcelas { get { return ParametroDeSistemaCache.ValorDeParametroAsInt("NUMERO_MAXIMO_DE_PARCELAS"); } }

        public string NomeDaEmpresa { get { return lancamento.NomeDaEmpresa; } }

        public string NomeDoFornecedor { get { return lancamento.NomeDoFornecedor; } }
        
        /// <summary>
        /// Only stores the total; instalment amounts are regenerated only when NumeroDeParcelas
        /// changes, not when this value changes.
        /// </summary>
        public decimal ValorTotal
        {
            get => lancamento.ValorTotal;
            set {
                if (decimal.Equals(ValorTotal, value)) return;
                lancamento.ValorTotal = value;
                notify(nameof(ValorTotal));
            }
        }

        /// <summary>
        /// DateTime.MinValue means the date has not been entered yet, and valida reports it as
        /// missing. The getter shows it as an empty string.
        /// </summary>
        public string DataEmissao
        {
            get
            {
                if (lancamento.DataEmissao == DateTime.MinValue) return string.Empty;
                return lancamento.DataEmissao.ToString("dd/MM/yyyy");
            }
            set
            {
                // The comparison is against the formatted text, so retyping the same day is a
                // no-op. The setter parses through the FormatAndParse extension.
                if (string.Equals(DataEmissao, value)) return;
                lancamento.DataEmissao = value.FormatAndParse();
                notify(nameof(DataEmissao));
            }
        }

        public string NumeroDocumento
        {
            get => lancamento.NumeroDocumento;
            set
            {
                if (string.Equals(NumeroDocumento, value)) return;
                lancamento.NumeroDocumento = value;
                notify(nameof(NumeroDocumento));
            }
        }

        /// <summary>
        /// Invalid counts throw before the DTO is touched, so the stored count never leaves the
        /// 1..NumeroMaximoDeParcelas range through this setter. Example: with a maximum of 12,
        /// setting 13 throws "Número de parcelas superior a 12" and nothing changes. A successful
        /// change raises notify, and propertyChanged then rebuilds the instalment list.
        /// </summary>
        public int NumeroDeParcelas
        {
            get => lancamento.NumeroDeParcelas;
            set
            {
                if (NumeroDeParcelas == value) return;
                if (value < 1) throw new Exception("Número de parcelas inferior a 1");
                if (value > NumeroMaximoDeParcelas) throw new Exception(string.Format("Número de parcelas superior a {0}", NumeroMaximoDeParcelas));
                lancamento.NumeroDeParcelas = value;
                notify(nameof(NumeroDeParcelas));
            }
        }

        public string Observacoes
        {
            get => lancamento.Observacoes;
            set
            {
                if (string.Equals(Observacoes, value)) return;
                lancamento.Observacoes = value;
                notify(nameof(Observacoes));
            }
        }

        /// <summary>
        /// The setter stores only the raw code. The notification makes propertyChanged look the
        /// code up and fill in the account id and name, or reset all three to 0/empty.
        /// </summary>
        public int CodigoDaContaDeDebitoDaProvisaoDeJuros
        {
            get => lancamento.CodigoDaContaDeDebitoDaProvisaoDeJuros;
            set
            {
                if (CodigoDaContaDeDebitoDaProvisaoDeJuros == value) return;
                lancamento.CodigoDaContaDeDebitoDaProvisaoDeJuros = value;
                notify(nameof(CodigoDaContaDeDebitoDaProvisaoDeJuros));
            }
        }

        public string NomeDaContaDeDebitoDaProvisaoDeJuros
        {
            get { return lancamento.NomeDaContaDeDebitoDaProvisaoDeJuros; }
        }

        /// <summary>
        /// Same flow as the debit code: propertyChanged validates the code and fills in the
        /// matching id and name.
        /// </summary>
        public int CodigoDaContaDeCreditoDaProvisaoDeJuros
        {
            get => lancamento.CodigoDaContaDeCreditoDaProvisaoDeJuros;
            set
            {
                if (CodigoDaContaDeCreditoDaProvisaoDeJuros == value) return;
                lancamento.CodigoDaContaDeCreditoDaProvisaoDeJuros = value;
                notify(nameof(CodigoDaContaDeCreditoDaProvisaoDeJuros));
            }
        }

        public string NomeDaContaDeCreditoDaProvisaoDeJuros
        {
            get { return lancamento.NomeDaContaDeCreditoDaProvisaoDeJuros; }
        }

        /// <summary>
        /// valida compares the instalment sum against this value instead of ValorTotal whenever
        /// IdMoeda is not 1.
        /// </summary>
        public decimal? ValorEmMoedaEstrangeira { get { return lancamento.ValorEmMoedaEstrangeira; } }

        public string NomeDaUnidadeDeNegocio { get { return lancamento.NomeDaUnidadeDeNegocio; } }

        /// <summary>
        /// Changing the currency does not notify the currency-derived labels or IsMoedaEstrangeira.
        /// They only refresh when the view reads them again.
        /// </summary>
        public int IdMoeda
        {
            get => lancamento.IdMoeda;
            set
            {
                if (IdMoeda == value) return;
                lancamento.IdMoeda = value;
                notify(nameof(IdMoeda));
            }
        }

        /// <summary>
        /// The change is handled in propertyChanged: it refreshes IsCodigoDeBarrasVisivel, asks the
        /// view to reapply permissions, and clears every barcode if boleto fields are no longer
        /// visible.
        /// </summary>
        public string FormaDeCobranca
        {
            get => lancamento.FormaDeCobranca;
            set
            {
                if (string.Equals(FormaDeCobranca, value)) return;
                lancamento.FormaDeCobranca = value;
                notify(nameof(FormaDeCobranca));
            }
        }

        /// <summary>
        /// These three totals are recomputed from Parcelas on each read. parcelas_ListChanged
        /// raises their notifications when instalments change.
        /// </summary>
        public decimal ValorPrincipal { get { return Parcelas.Sum(p => p.ValorPrincipal); } }

        public decimal ValorDosJurosProvisionados { get { return Parcelas.Sum(p => p.ValorDosJurosProvisionados); } }

        public decimal Valor { get { return Parcelas.Sum(p => p.Valor); } }

        /// <summary>
        /// A tag counts as visible only when TagCache has an association under this fixed key; the
        /// key strings must match the cache exactly.
        /// </summary>
        public bool Tag1Visivel { get { return Cache.TagCache.ConsultaAssociacao("Contas a pagar - Tag 1") != null; } }

        public bool Tag2Visivel { get { return Cache.TagCache.ConsultaAssociacao("Contas a pagar - Tag 2") != null; } }

        /// <summary>
        /// False both when the tag is not configured and when it is configured as optional.
        /// </summary>
        public bool Tag1Obrigatoria
        {
            get
            {
                var t = Cache.TagCache.ConsultaAssociacao("Contas a pagar - Tag 1");
                return (t != null && t.Obrigatorio);
            }
        }

        public bool Tag2Obrigatoria
        {
            get
            {
                var t = Cache.TagCache.ConsultaAssociacao("Contas a pagar - Tag 2");
                return (t != null && t.Obrigatorio);
            }
        }

        /// <summary>
        /// Example: an obligatory tag whose label is "Centro" gives "Centro: *"; an optional one
        /// gives "Centro:". When no association exists, the fallback "Tag1" has no colon.
        /// </summary>
        public string RotuloDaTag1
        {
            get
            {
                var t = Cache.TagCache.ConsultaAssociacao("Contas a pagar - Tag 1");
                if (t == null) return "Tag1";
                return t.Rotulo + (t.Obrigatorio ? ": *" : ":");
            }
        }

        public string RotuloDaTag2
        {
            get
            {
                var t = Cache.TagCache.ConsultaAssociacao("Contas a pagar - Tag 2");
                if (t == null) return "Tag2";
                return t.Rotulo + (t.Obrigatorio ? ": *" : ":");
            }
        }

        public string ValorDaTag1
        {
            get => lancamento.Tag1;
            set
            {
                if (string.Equals(ValorDaTag1, value)) return;
                lancamento.Tag1 = value;
                notify(nameof(ValorDaTag1));
            }
        }

        public string ValorDaTag2
        {
            get => lancamento.Tag2;
            set
            {
                if (string.Equals(ValorDaTag2, value)) return;
                lancamento.Tag2 = value;
                notify(nameof(ValorDaTag2));
            }
        }

        /// <summary>
        /// Returns null when the tag is hidden. Otherwise the list starts with an empty string so
        /// the user can leave the tag blank, followed by the tag's configured values in cache
        /// order.
        /// </summary>
        public List<string> ValoresDaTag1
        {
            get
            {
                if (Tag1Visivel == false) return null;
                var tagDto = Cache.TagCache.ConsultaTagAssociada("Contas a pagar - Tag 1");
                var lista = new List<string> { string.Empty };
                lista.AddRange(tagDto.Valores.Select(v => v.Valor));
                return lista;
            }
        }

        /// <summary>
        /// Same construction as ValoresDaTag1, using the second tag's association key.
        /// </summary>
        public List<string> ValoresDaTag2
        {
            get
            {
                if (Tag2Visivel == false) return null;
                var tagDto = Cache.TagCache.ConsultaTagAssociada("Contas a pagar - Tag 2");
                var lista = new List<string> { string.Empty };
                lista.AddRange(tagDto.Valores.Select(v => v.Valor));
                return lista;
            }
        }

        /// <summary>
        /// Holds one ParcelaVM per DTO instalment, in DTO order. carregaParcelas rebuilds it
        /// whenever the DTO list is replaced.
        /// </summary>
        public ExtendedBindingList<ParcelaVM> Parcelas { get; } = new ExtendedBindingList<ParcelaVM>();

        /// <summary>
        /// The view is used for dialogs, cursor changes, permission refresh and closing; this class
        /// never creates it.
        /// </summary>
        readonly ILancamentoDeContasAPagarView view;
        /// <summary>
        /// The DTO passed in is edited in place by every setter and by the nested ParcelaVM
        /// objects; it is also what gets sent on save.
        /// </summary>
        readonly LancamentoDeContasAPagarDTO lancamento;

        /// <summary>
        /// The order of steps matters. Notas and the initial instalments are set before the
        /// handlers are attached, so loading does not run propertyChanged or parcelas_ListChanged.
        /// sugereContasDeProvisaoDeJuros runs last: its property assignments must pass through
        /// propertyChanged so the account codes are resolved. It throws out of the constructor when
        /// the supplier or the supplier's account is missing.
        /// </summary>
        public LancamentoDeContasAPagarViewModel(ILancamentoDeContasAPagarView view, List<NotaFiscalDeCompraDTO> notas, LancamentoDeContasAPagarDTO lancamento)
        {
            this.view = view;
            this.lancamento = lancamento;
            Notas = notas;
            carregaParcelas();
            PropertyChanged += new PropertyChangedEventHandler(propertyChanged);
            Parcelas.ListChanged += new ListChangedEventHandler(parcelas_ListChanged);
            sugereContasDeProvisaoDeJuros();
        }

        /// <summary>
        /// Keeps the first instalment's due date and sets each later one to the previous date
        /// advanced once by DateTimeService for the given frequency. Example: three instalments
        /// starting at D become D, Incrementa(D), then Incrementa of that. It needs at least one
        /// instalment, or First throws.
        /// </summary>
        public void GeraVencimentos(string frequencia)
        {
            var dtService = new DateTimeService();
            var data = lancamento.Parcelas.First().DataVencimento;
            for (int i = 1; i < lancamento.Parcelas.Count; i++)
            {
                var parcela = lancamento.Parcelas[i];
                data = dtService.Incrementa(data, frequencia);
                parcela.DataVencimento = data;
            }
            // The dates were changed on the DTOs directly, not through ParcelaVM setters, so the
            // binding list has to be reset for the grid to show them.
            Parcelas.ResetBindings();
        }

        /// <summary>
        /// Any exception, whether from validation, the weekend rule or the service, is shown on the
        /// view and the screen stays open. The view is closed with true only after the whole
        /// sequence succeeds. The cursor is reset in finally, even on the early return when the
        /// user cancels a date adjustment.
        /// </summary>
        public void SalvaLancamento()
        {
            try
            {
                valida();
                // Each weekend due date is offered to the view for adjustment. A null answer
                // cancels the whole save with nothing sent to the server.
                if (ParametroDeSistemaCache.IsAvisarSobreVencimentoDeContasAPagarEmFinalDeSemana)
                    foreach (var p in Parcelas)
                        if (p.Parcela.DataVencimento.IsSabadoOuDomingo())
                        {
                            var novaData = view.AjustaDataDeVencimento(p.Parcela.DataVencimento);
                            if (novaData == null) return;
                            p.Parcela.DataVencimento = novaData.Value;
                            // The adjusted date may still fall on a weekend. It is accepted only
                            // when the second parameter allows weekend due dates, otherwise the
                            // save stops with an error.
                            if (p.Parcela.DataVencimento.IsSabadoOuDomingo() && ParametroDeSistemaCache.IsAceitarVencimentosDeContasAPagarEmFinalDeSemana == false)
                                throw new Exception("Vencimento em final de semana não permitido!");
                        }
                view.showWaitCursor();
                // The same lancamento DTO, with any adjusted dates, is sent together with the
                // invoices. The returned invoices replace Notas, which also raises its
                // notification.
                Notas = Compras.LancaNotasFiscaisDeComprasEmContasAPagar(Login.SessionId, Notas.ToArray(), lancamento).ToList();
                // The forecast cache is only touched after the server accepted the entry, so a
                // failed save leaves the cached forecasts as they were.
                foreach (var p in lancamento.Parcelas)
                {
                    if (p.Previsao != null)
                    {
                        switch (p.Previsao.FormaDeBaixa)
                        {
                            // The forecast cache is updated locally to match the option chosen on
                            // each instalment. The amount subtracted is the instalment's principal,
                            // without any provisioned interest. Forecast types with other
                            // options are left alone.
                            case "Atualizar o valor": PrevisoesDeFornecedorSingleton.SubtraiValorDePrevisao(p.Previsao.Id, p.ValorPrincipal); break;
                            case "Excluir": PrevisoesDeFornecedorSingleton.ExcluiPrevisao(p.Previsao.Id); break;
                        }
                    }
                }
                // Saves the chosen debit account code as a user preference.
                // sugereContasDeProvisaoDeJuros reads it back when the next entry is opened.
                Login.SetPreferencia("CODIGO_DA_CONTA_DE_DEBITO_DA_PROVISAO_DE_JUROS", lancamento.CodigoDaContaDeDebitoDaProvisaoDeJuros);
                RecentData.LancamentoDeContasAPagar = lancamento;
                view.Fecha(true);
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Offers only the top-level business units from the cache. A cancelled selection leaves
        /// the current unit unchanged, and errors are shown on the view.
        /// </summary>
        public void SelecionaUnidadeDeNegocio()
        {
            try
            {
                var lista = new ExtendedSelectableListFactory().Create(Cache.UnidadeDeNegocioCache.UnidadesMaes, null);
                var item = view.SelecionaItem("Seleção de unidade de negócio", lista);
                if (item == null) return;
                lancamento.IdUnidadeDeNegocio = item.Id;
                lancamento.NomeDaUnidadeDeNegocio = item.Caption;
                notify("NomeDaUnidadeDeNegocio");
            }
            catch(Exception ex)
            {
                view.showMessage(ex);
            }
        }

        /// <summary>
        /// Clearing the unit sets the id to null, which valida reports when business units are
        /// visible.
        /// </summary>
        public void LimpaUnidadeDeNegocio()
        {
            lancamento.IdUnidadeDeNegocio = null;
            lancamento.NomeDaUnidadeDeNegocio = string.Empty;
            notify("NomeDaUnidadeDeNegocio");
        }

        /// <summary>
        /// All three DTO fields are set from the chosen account. The code notification then still
        /// runs the propertyChanged checks, so a chosen account whose Grau is not the cache's
        /// MaiorGrau is reset to 0.
        /// </summary>
        public void SelecionaContaDeDebitoDaProvisaoDeJuros()
        {
            var c = view.SelecionaContaContabil(false);
            if (c == null) return;
            lancamento.IdContaDeDebitoDaProvisaoDeJuros = c.Id;
            lancamento.CodigoDaContaDeDebitoDaProvisaoDeJuros = c.CodigoReduzido;
            lancamento.NomeDaContaDeDebitoDaProvisaoDeJuros = c.Nome;
            notify(nameof(CodigoDaContaDeDebitoDaProvisaoDeJuros));
            notify(nameof(NomeDaContaDeDebitoDaProvisaoDeJuros));
        }

        /// <summary>
        /// Mirror of the debit selection for the credit account, going through the same lookup and
        /// Grau check afterwards.
        /// </summary>
        public void SelecionaContaDeCreditoDaProvisaoDeJuros()
        {
            var c = view.SelecionaContaContabil(false);
            if (c == null) return;
            lancamento.IdContaDeCreditoDaProvisaoDeJuros = c.Id;
            lancamento.CodigoDaContaDeCreditoDaProvisaoDeJuros = c.CodigoReduzido;
            lancamento.NomeDaContaDeCreditoDaProvisaoDeJuros = c.Nome;
            notify(nameof(CodigoDaContaDeCreditoDaProvisaoDeJuros));
            notify(nameof(NomeDaContaDeCreditoDaProvisaoDeJuros));
        }

        /// <summary>
        /// An index outside Parcelas ends silently through the ArgumentOutOfRangeException handler.
        /// The chosen forecast is read again from the server, and its principal must cover the
        /// instalment's principal. Example: a forecast of 500.00 against an instalment of 600.00
        /// fails with "valor da previsão é insuficiente". The forecast's cursor is always reset in
        /// finally.
        /// </summary>
        public void UtilizaPrevisao(int indice)
        {
            try
            {
                var parcela = Parcelas[indice];
                var p = view.SelecionaPrevisao(PrevisoesDoFornecedor);
                if (p == null) return;
                view.showWaitCursor();
                var c = Financeiro.ConsultaContaAPagar(Login.SessionId, p.Id);
                if (c == null) throw new Exception("Previsão não encontrada!");
                if (c.ValorPrincipal < parcela.Parcela.ValorPrincipal) throw new Exception("O valor da previsão é insuficiente!");
                // Stores a copy of the server's due date and principal, together with the
                // settlement option from the list item. valida and SalvaLancamento later rely on
                // these values.
                parcela.Parcela.Previsao = new LancamentoDeContasAPagarDTO.PrevisaoDTO
                {
                    DataVencimento = c.DataVencimento,
                    FormaDeBaixa = p.FormaDeBaixa,
                    Id = c.Id,
                    ValorPrincipal = c.ValorPrincipal
                };
                // With the minimum-days rule active, the instalment takes the forecast's due date
                // so it meets valida's rule that the due date must not be before the forecast's.
                // NotifyAll refreshes every column of the row.
                if (IsLimiteMinimoDeDiasDeVencimentoHabilitado)
                {
                    parcela.Parcela.DataVencimento = c.DataVencimento;
                    parcela.NotifyAll();
                }
            }
            catch(ArgumentOutOfRangeException)
            {
                return;
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        /// <summary>
        /// Only works while boleto fields are visible. The barcode is parsed into a value and a due
        /// date, and each mismatch with the instalment asks for confirmation. Refusing either
        /// question leaves the barcode unsaved. A value correction that was already accepted stays
        /// even if the later date question is refused.
        /// </summary>
        public void LancaCodigoDeBarras(int indice)
        {
            try
            {
                if (!IsCodigoDeBarrasVisivel) return;
                var p = Parcelas[indice];
                var codigo = view.EditaCodigoDeBarras();
                if (codigo == null) return;
                var boleto = new CodigoDeBarrasDeBoleto(codigo);
                if (boleto.Valor != p.ValorPrincipal)
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("O valor principal da parcela está diferente do que consta no código de barras!");
                    sb.AppendLine();
                    sb.AppendLine("Deseja corrigir o valor principal da parcela pelo código de barras?");
                    sb.AppendLine("Se responder 'Não', o código de barras não será salvo.");
                    sb.AppendLine();
                    sb.AppendLine(string.Format("Valor principal da parcela: {0:#,##0.00}", p.ValorPrincipal));
                    sb.AppendLine(string.Format("Valor constante no código de barras: {0:#,##0.00}", boleto.Valor));
                    if (!view.Confirma(sb.ToString())) return;
                    p.ValorPrincipal = boleto.Valor;
                }
                if (boleto.DataDeVencimento != p.DataVencimento)
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("A data de vencimento da parcela não corresponde à data que consta no código de barras!");
                    sb.AppendLine();
                    sb.AppendLine("Deseja corrigir a daata de vencimento da parcela pelo código de barras?");
                    sb.AppendLine("Se responder 'Não', o código de barras não será salvo.");
                    sb.AppendLine();
                    sb.AppendLine(string.Format("Data de vencimento da parcela: {0:dd/MM/yyyy}", p.DataVencimento));
                    sb.AppendLine(string.Format("Data de vencimento constante no código de barras: {0:dd/MM/yyyy}", boleto.DataDeVencimento));
                    if (!view.Confirma(sb.ToString())) return;
                    p.DataVencimento = boleto.DataDeVencimento;
                }
                // Set through ParcelaVM, so the barcode notification fires and its status column
                // refreshes.
                p.CodigoDeBarras = codigo;
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
        }

        /// <summary>
        /// Same guard and index handling as LancaCodigoDeBarras. It informs the user instead of
        /// doing nothing when there is no barcode to remove.
        /// </summary>
        public void RemoveCodigoDeBarras(int indice)
        {
            try
            {
                if (!IsCodigoDeBarrasVisivel) return;
                var p = Parcelas[indice];
                if (string.IsNullOrEmpty(p.CodigoDeBarras))
                {
                    view.showInfo("A parcela não possui código de barras!");
                    return;
                }
                p.CodigoDeBarras = null;
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
        }

        /// <summary>
        /// The debit account comes from the user's last saved preference, with 0 when none is
        /// stored, which propertyChanged treats as "no account". The credit account defaults to the
        /// supplier's ledger account from the cache. Both are assigned through the properties so
        /// their names are resolved.
        /// </summary>
        private void sugereContasDeProvisaoDeJuros()
        {
            CodigoDaContaDeDebitoDaProvisaoDeJuros = Login.GetPreferenciaAsInt("CODIGO_DA_CONTA_DE_DEBITO_DA_PROVISAO_DE_JUROS", 0);
            var f = Cache.ClienteFornecedorCache.Consulta(lancamento.IdFornecedor);
            if (f == null) throw new Exception("Fornecedor não cadastrado ou inativo!");
            if (f.IdContaFornecedor == null) throw new Exception("Conta contábil do fornecedor não definida. Verifique cadastro!");
            var c = Cache.ContaContabilCache.ConsultaContaPorId(f.IdContaFornecedor);
            CodigoDaContaDeCreditoDaProvisaoDeJuros = c.CodigoReduzido;
        }

        /// <summary>
        /// Rebuilds the wrappers from the current DTO list. It must run after any change that
        /// replaces lancamento.Parcelas, or the grid keeps wrapping the old DTOs.
        /// </summary>
        private void carregaParcelas()
        {
            Parcelas.ClearAll();
            foreach (var p in lancamento.Parcelas)
                Parcelas.AddItem(new ParcelaVM(p));
        }

        /// <summary>
        /// Only called after NumeroDeParcelas changes, whose setter keeps the count at 1 or more,
        /// so the division below never sees zero.
        /// </summary>
        private void geraParcelas()
        {
            // Example: total 100.00 in 3 instalments gives 33.33 each, 99.99 in all, so diferenca is
            // 0.01 and the last instalment is 33.34. Rounding first and putting the remainder on
            // the last instalment keeps the sum equal to ValorTotal.
            var valorDaParcela = Math.Round(lancamento.ValorTotal / lancamento.NumeroDeParcelas, 2);
            var somaDasParcelas = valorDaParcela * lancamento.NumeroDeParcelas;
            var diferenca = lancamento.ValorTotal - somaDasParcelas;
            var valorDaUltimaParcela = valorDaParcela + diferenca;
            var parcelas = new List<LancamentoDeContasAPagarDTO.ParcelaDTO>();
            for (int i = 1; i <= lancamento.NumeroDeParcelas; i++)
            {
                // Existing instalments are matched by number and reused, so their due dates,
                // forecasts and barcodes survive. Only their principal is overwritten.
                var parcela = lancamento.Parcelas.FirstOrDefault(p => p.Numero == i);
                if (parcela == null)
                    parcela = new LancamentoDeContasAPagarDTO.ParcelaDTO { Numero = i, DataVencimento = lancamento.DataEmissao };
                parcela.ValorPrincipal = i == lancamento.NumeroDeParcelas ? valorDaUltimaParcela : valorDaParcela;
                parcelas.Add(parcela);
            }
            // Instalments numbered above the new count are not copied into the new list, so
            // shrinking the count drops them.
            lancamento.Parcelas = parcelas;
        }

        /// <summary>
        /// Collects every failed rule as a line of one message instead of stopping at the first. It
        /// throws a single exception only if at least one rule failed, and SalvaLancamento shows
        /// that text.
        /// </summary>
        private void valida()
        {
            var sb = new StringBuilder();

            if (IsUnidadeDeNegocioVisivel)
            {
                if (lancamento.IdUnidadeDeNegocio == null)
                    sb.AppendLine("Unidade de negócio não informada!");
            }

            if (lancamento.DataEmissao <= DateTime.MinValue)
                sb.AppendLine("Data de emissão não informada!");

            // The setter rejects counts below 1, so this check only matches a DTO that arrived
            // with 0.
            if (NumeroDeParcelas == 0)
                sb.AppendLine("Número de parcelas inferior a 1!");

            if (NumeroDeParcelas > NumeroMaximoDeParcelas)
                sb.AppendLine(string.Format("Número de parcelas superior a {0}!", NumeroMaximoDeParcelas));

            if (lancamento.FormaDeCobranca == "Não especificado" && !IsPodeOmitirFormaDeCobranca)
                sb.AppendLine("Forma de cobrança não informada!");

            if (Parcelas.Any(c => c.Valor <= 0))
                sb.AppendLine("Valor(es) da(s) parcela(s) não informado(s)!");

            var permiteVenctoAntesDaEmissao = Login.PodeAcessar(1121);

            // Due dates earlier than the emission date are rejected unless the user passes the
            // access check above.
            if (Parcelas.Any(c => c.DataVencimento < lancamento.DataEmissao) && !permiteVenctoAntesDaEmissao)
                sb.AppendLine("Data de vencimento anterior à emissão!");

            // Due dates must not decrease in list order; equal dates are allowed. At most one
            // message is added thanks to the break.
            for (int i = 1; i < Parcelas.Count; i++)
            {
                if (Parcelas[i].DataVencimento < Parcelas[i - 1].DataVencimento)
                {
                    sb.AppendLine("Datas de vencimento fora de ordem!");
                    break;
                }
            }

            // An instalment due before today plus N days is allowed only when it has a forecast
            // that is due on or before that limit, covers the instalment's principal, and is not
            // due after the instalment. Example: with N = 5, an instalment and its forecast both
            // due in 3 days pass when the forecast's principal is at least the instalment's.
            var diasDeVencimentoMinimo = ParametroDeSistemaCache.ValorDeParametroAsInt("LIMITE_MIN_DIAS_VENC_CONTAS_A_PAGAR");

            if (diasDeVencimentoMinimo > 0)
            {
                var diaMinimoParaPagarConta = DateTime.Today.AddDays(diasDeVencimentoMinimo);
                foreach (var p in Parcelas)
                {
                    if (p.DataVencimento >= diaMinimoParaPagarConta) continue;
                    var previsao = p.Parcela.Previsao;
                    if (previsao == null)
                    {
                        sb.AppendLine(string.Format("Vencimento(s) abaixo do limite mínimo de {0} dias!", diasDeVencimentoMinimo));
                        break;
                    }
                    if (previsao.DataVencimento > diaMinimoParaPagarConta || previsao.ValorPrincipal < p.Parcela.ValorPrincipal)
                    {
                        sb.AppendLine(string.Format("Vencimento(s) abaixo do limite mínimo de {0} dias!", diasDeVencimentoMinimo));
                        break;
                    }
                    if (p.Parcela.DataVencimento < previsao.DataVencimento)
                    {
                        sb.AppendLine(string.Format("Vencimento(s) abaixo do limite mínimo de {0} dias!", diasDeVencimentoMinimo));
                        break;
                    }
                }
            }

            // Only principals are summed, so provisioned interest does not count toward the total.
            // A total of zero or less skips the comparison. A null ValorEmMoedaEstrangeira makes
            // the lifted comparison false, so the check is skipped too.
            var somaDasParcelas = Parcelas.Sum(p => p.ValorPrincipal);
            if (IdMoeda == 1)
            {
                if (ValorTotal > 0 && somaDasParcelas != ValorTotal)
                    sb.AppendLine("Soma das parcelas não corresponde ao valor total!");
            }
            else
            {
                if (
                    (ValorEmMoedaEstrangeira > 0)
                        &&
                    (somaDasParcelas != ValorEmMoedaEstrangeira)
                )
                    sb.AppendLine("Soma das parcelas não corresponde ao valor total!");
            }

            // Barcodes are checked again because the principal or due date may have been edited
            // after the barcode was entered.
            foreach (var p in Parcelas)
            {
                if (string.IsNullOrEmpty(p.CodigoDeBarras) == false)
                {
                    var boleto = new CodigoDeBarrasDeBoleto(p.CodigoDeBarras);
                    if (boleto.Valor != p.ValorPrincipal)
                        sb.AppendLine(string.Format("Parcela {0}: Valor principal diferente do que consta no código de barras!", p.Numero));
                    if (boleto.DataDeVencimento != p.DataVencimento)
                        sb.AppendLine(string.Format("Parcela {0}: Data de vencimento não corresponde à data que consta no código de barras!", p.Numero));
                }
            }

            // The interest accounts are required only when the summed provisioned interest is
            // above zero.
            var somaDosJuros = Parcelas.Sum(p => p.ValorDosJurosProvisionados);
            if (somaDosJuros > 0 && CodigoDaContaDeDebitoDaProvisaoDeJuros == 0)
                sb.AppendLine("Conta de débito da provisão de juros não informada!");
            if (somaDosJuros > 0 && CodigoDaContaDeCreditoDaProvisaoDeJuros == 0)
                sb.AppendLine("Conta de crédito da provisão de juros não informada!");
            // The label has its colon and asterisk stripped. Example: "Centro: *" becomes "Centro
            // " before " não informado(a)!" is appended.
            if (Tag1Obrigatoria && string.IsNullOrEmpty(ValorDaTag1))
                sb.AppendLine(RotuloDaTag1.Replace(":", "").Replace("*", "") + " não informado(a)!");
            if (Tag2Obrigatoria && string.IsNullOrEmpty(ValorDaTag2))
                sb.AppendLine(RotuloDaTag2.Replace(":", "").Replace("*", "") + " não informado(a)!");
            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }

        /// <summary>
        /// Used when the billing form stops being a boleto. Going through the ParcelaVM setter
        /// raises each row's barcode notification.
        /// </summary>
        private void removeCodigosDeBarras()
        {
            foreach (var p in Parcelas)
            {
                p.CodigoDeBarras = null;
            }
        }

        /// <summary>
        /// Reacts to notifications this class raises about itself. For the instalment count, the
        /// order matters: geraParcelas replaces the DTO list first, and carregaParcelas then wraps
        /// the new list.
        /// </summary>
        private void propertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "NumeroDeParcelas":
                    geraParcelas();
                    carregaParcelas();
                    break;
                case "FormaDeCobranca":
                    notify(nameof(IsCodigoDeBarrasVisivel));
                    view.AtribuiPermissoes();
                    // When boleto fields become hidden, every stored barcode is removed so none is
                    // saved with a non-boleto billing form.
                    if (IsCodigoDeBarrasVisivel == false) removeCodigosDeBarras();
                    break;
                case "CodigoDaContaDeDebitoDaProvisaoDeJuros":
                    // A code of 0 means "no account", so the id and name are cleared as well.
                    if (lancamento.CodigoDaContaDeDebitoDaProvisaoDeJuros == 0)
                    {
                        lancamento.IdContaDeDebitoDaProvisaoDeJuros = 0;
                        lancamento.NomeDaContaDeDebitoDaProvisaoDeJuros = string.Empty;
                        notify(nameof(NomeDaContaDeDebitoDaProvisaoDeJuros));
                        break;
                    }
                    // These writes go to the DTO directly rather than through the property, so
                    // this handler is not triggered again by its own changes. The code is
                    // rewritten as the account's CodigoReduzido.
                    var contaDebito = Cache.ContaContabilCache.ConsultaContaPorCodigo(lancamento.CodigoDaContaDeDebitoDaProvisaoDeJuros);
                    if (contaDebito == null)
                    {
                        view.showMessage("Conta não cadastrada!");
                        lancamento.CodigoDaContaDeDebitoDaProvisaoDeJuros = 0;
                        lancamento.IdContaDeDebitoDaProvisaoDeJuros = 0;
                        lancamento.NomeDaContaDeDebitoDaProvisaoDeJuros = string.Empty;
                        notify(nameof(NomeDaContaDeDebitoDaProvisaoDeJuros));
                        break;
                    }
                    // Only accounts at the cache's MaiorGrau are accepted; any other level is
                    // rejected as a synthetic account and the fields are reset to 0/empty.
                    if (contaDebito.Grau != Cache.ContaContabilCache.MaiorGrau)
                    {
                        view.showMessage("Conta sintética!");
                        lancamento.CodigoDaContaDeDebitoDaProvisaoDeJuros = 0;
                        lancamento.IdContaDeDebitoDaProvisaoDeJuros = 0;
                        lancamento.NomeDaContaDeDebitoDaProvisaoDeJuros = string.Empty;
                        notify(nameof(NomeDaContaDeDebitoDaProvisaoDeJuros));
                        break;
                    }
                    lancamento.IdContaDeDebitoDaProvisaoDeJuros = contaDebito.Id;
                    lancamento.CodigoDaContaDeDebitoDaProvisaoDeJuros = contaDebito.CodigoReduzido;
                    lancamento.NomeDaContaDeDebitoDaProvisaoDeJuros = contaDebito.Nome;
                    notify(nameof(NomeDaContaDeDebitoDaProvisaoDeJuros));
                    break;
                // Same lookup, reset and Grau rules as the debit case, applied to the credit
                // account fields.
                case "CodigoDaContaDeCreditoDaProvisaoDeJuros":
                    if (lancamento.CodigoDaContaDeCreditoDaProvisaoDeJuros == 0)
                    {
                        lancamento.IdContaDeCreditoDaProvisaoDeJuros = 0;
                        lancamento.NomeDaContaDeCreditoDaProvisaoDeJuros = string.Empty;
                        notify(nameof(NomeDaContaDeCreditoDaProvisaoDeJuros));
                        break;
                    }
                    var contaCredito = Cache.ContaContabilCache.ConsultaContaPorCodigo(lancamento.CodigoDaContaDeCreditoDaProvisaoDeJuros);
                    if (contaCredito == null)
                    {
                        view.showMessage("Conta não cadastrada!");
                        lancamento.CodigoDaContaDeCreditoDaProvisaoDeJuros = 0;
                        lancamento.IdContaDeCreditoDaProvisaoDeJuros = 0;
                        lancamento.NomeDaContaDeCreditoDaProvisaoDeJuros = string.Empty;
                        notify(nameof(NomeDaContaDeCreditoDaProvisaoDeJuros));
                        break;
                    }
                    if (contaCredito.Grau != Cache.ContaContabilCache.MaiorGrau)
                    {
                        view.showMessage("Conta sintética!");
                        lancamento.CodigoDaContaDeCreditoDaProvisaoDeJuros = 0;
                        lancamento.IdContaDeCreditoDaProvisaoDeJuros = 0;
                        lancamento.NomeDaContaDeCreditoDaProvisaoDeJuros = string.Empty;
                        notify(nameof(NomeDaContaDeCreditoDaProvisaoDeJuros));
                        break;
                    }
                    lancamento.IdContaDeCreditoDaProvisaoDeJuros = contaCredito.Id;
                    lancamento.CodigoDaContaDeCreditoDaProvisaoDeJuros = contaCredito.CodigoReduzido;
                    lancamento.NomeDaContaDeCreditoDaProvisaoDeJuros = contaCredito.Nome;
                    notify(nameof(NomeDaContaDeCreditoDaProvisaoDeJuros));
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Maps row-level changes to the totals that depend on them. Principal changes refresh
        /// ValorPrincipal and Valor; interest changes also refresh IsContemProvisoesDeJuros; added
        /// or deleted rows refresh all four. Other item changes, such as due dates, and list resets
        /// raise nothing here.
        /// </summary>
        private void parcelas_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null && e.PropertyDescriptor.Name == "ValorPrincipal")
            {
                notify(nameof(ValorPrincipal));
                notify(nameof(Valor));
            }
            else if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null && e.PropertyDescriptor.Name == "ValorDosJurosProvisionados")
            {
                notify(nameof(ValorDosJurosProvisionados));
                notify(nameof(Valor));
                notify(nameof(IsContemProvisoesDeJuros));
            }
            else if(e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemDeleted)
            {
                notify(nameof(ValorPrincipal));
                notify(nameof(ValorDosJurosProvisionados));
                notify(nameof(Valor));
                notify(nameof(IsContemProvisoesDeJuros));
            }
        }

        /// <summary>
        /// Wraps one DTO instalment by reference, so every setter writes directly into
        /// lancamento.Parcelas.
        /// </summary>
        public class ParcelaVM : VmBase
        {
            public LancamentoDeContasAPagarDTO.ParcelaDTO Parcela { get; }

            public int Numero { get { return Parcela.Numero; } }

            /// <summary>
            /// DataVencimento and VencimentoFormatado edit the same DTO field. Each setter notifies
            /// only its own name.
            /// </summary>
            public DateTime DataVencimento
            {
                get => Parcela.DataVencimento;
                set
                {
                    if (DateTime.Equals(DataVencimento, value)) return;
                    Parcela.DataVencimento = value;
                    notify(nameof(DataVencimento));
                }
            }

            /// <summary>
            /// The getter has no empty-date handling, unlike DataEmissao. An unset date is
            /// formatted as DateTime.MinValue.
            /// </summary>
            public string VencimentoFormatado
            {
                get { return Parcela.DataVencimento.ToString("dd/MM/yyyy"); }
                set
                {
                    if (string.Equals(VencimentoFormatado, value)) return;
                    Parcela.DataVencimento = value.FormatAndParse();
                    notify(nameof(VencimentoFormatado));
                }
            }

            /// <summary>
            /// Also notifies Valor, which derives from this value. The parent's ListChanged handler
            /// relies on the "ValorPrincipal" name to refresh the totals.
            /// </summary>
            public decimal ValorPrincipal
            {
                get => Parcela.ValorPrincipal;
                set
                {
                    if (decimal.Equals(ValorPrincipal, value)) return;
                    Parcela.ValorPrincipal = value;
                    notify(nameof(ValorPrincipal));
                    notify(nameof(Valor));
                }
            }

            public decimal ValorDosJurosProvisionados
            {
                get => Parcela.ValorDosJurosProvisionados;
                set
                {
                    if (decimal.Equals(ValorDosJurosProvisionados, value)) return;
                    Parcela.ValorDosJurosProvisionados = value;
                    notify(nameof(ValorDosJurosProvisionados));
                    notify(nameof(Valor));
                }
            }

            /// <summary>
            /// Total of the instalment, principal plus provisioned interest. valida requires it to
            /// be above zero.
            /// </summary>
            public decimal Valor { get { return ValorPrincipal + ValorDosJurosProvisionados; } }

            /// <summary>
            /// Shows "Selecione" when no forecast is linked. The "#" format turns an id of 0 into
            /// an empty string.
            /// </summary>
            public string IdPrevisaoBase
            {
                get
                {
                    if (Parcela.Previsao != null) return Parcela.Previsao.Id.ToString("#");
                    return "Selecione";
                }
                // Text that cannot be converted to an int clears the linked forecast. So does
                // setting a value while no forecast is linked, because the assignment inside the
                // try then fails.
                set
                {
                    if (string.Equals(IdPrevisaoBase, value)) return;
                    try
                    {
                        Parcela.Previsao.Id = Convert.ToInt32(value);
                    }
                    catch
                    {
                        Parcela.Previsao = null;
                    }
                    notify(nameof(IdPrevisaoBase));
                }
            }

            /// <summary>
            /// Null when no forecast is linked. The value set here decides how SalvaLancamento
            /// updates the forecast cache after saving.
            /// </summary>
            public string FormaDeBaixaDaPrevisaoBase
            {
                get { return (Parcela.Previsao == null) ? null : Parcela.Previsao.FormaDeBaixa; }
                set
                {
                    if (string.Equals(FormaDeBaixaDaPrevisaoBase, value)) return;
                    Parcela.Previsao.FormaDeBaixa = value;
                    notify(nameof(FormaDeBaixaDaPrevisaoBase));
                }
            }

            public string CodigoDeBarras
            {
                get => Parcela.CodigoDeBarras;
                set
                {
                    if (string.Equals(CodigoDeBarras, value)) return;
                    Parcela.CodigoDeBarras = value;
                    notify(nameof(CodigoDeBarras));
                }
            }

            /// <summary>
            /// Shows "Ok" whenever a barcode string is stored, without parsing it again. The actual
            /// comparison with the instalment happens in valida.
            /// </summary>
            public string SituacaoDoCodigoDeBarras
            {
                get
                {
                    if (string.IsNullOrEmpty(Parcela.CodigoDeBarras) == false)
                        return "Ok";
                    return string.Empty;
                }
            }

            /// <summary>
            /// The row listens to its own notifications so a barcode change can raise a further
            /// notification.
            /// </summary>
            public ParcelaVM(LancamentoDeContasAPagarDTO.ParcelaDTO parcela)
            {
                Parcela = parcela;
                PropertyChanged += new PropertyChangedEventHandler(parcela_PropertyChanged);
            }

            /// <summary>
            /// Raises a notification named IsAlertaVisivel whenever the barcode changes.
            /// </summary>
            void parcela_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(CodigoDeBarras))
                    notify("IsAlertaVisivel");
            }
        }
    }
}
