/*
 * Edits a transport document held in one DTO field and exposes its fields to a view as bindable
 * properties. Each setter writes straight into the DTO and then reruns the dependent calculations
 * in a fixed order: net weight from gross weight and tare, gross value from net weight and price
 * per tonne, discount from base weight and discount price, and net value from gross value and
 * discount. When the permission check passes, the setter also spreads the net value over the
 * accounting classification items. Salva validates the DTO, then either closes an embedded view or
 * posts the DTO to a REST endpoint. Weights can also be imported from the linked outbound invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataTransfer.DTO;
using GRBase.contabil.ViewModels;
using GRBase.viewModel;
using ValnoVia.BusinessRules;
using ValnoVia.Interfaces;
using Infra.Type;
using Constants.VO;
using Infra.TypeExtension;
using Facilities.Caches;
using Facilities.classes;
using WebserviceClients.Rest;
using WebserviceClients.Services;
using Presentation.Infra.Lookup;

namespace ValnoVia.ViewModels
{
    /// <summary>
    /// The view model never copies the DTO, so the caller that supplied it sees every edit,
    /// including Id and TimeStamp after a save.
    /// </summary>
    public class ConhecimentoDeTransporteViewModel : VmBase
    {
        /// <summary>
        /// Used for the cursor, messages, closing and purchase-order selection, and handed on to
        /// the classification view model.
        /// </summary>
        private readonly IConhecimentoDeTransporteView view;
        /// <summary>
        /// The single backing store: getters read it and setters write into it, with no buffered
        /// copy to commit or discard.
        /// </summary>
        private readonly ConhecimentoDeTransporteDTO conhecimento;
        /// <summary>
        /// Created on first access of ClassificacaoViewModel and reused afterwards.
        /// </summary>
        private ClassificacaoContabilViewModel classificacaoViewModel;

        public String DataDeEmissao
        {
            // DateTime.MinValue stands for "not filled in" and is shown as an empty string,
            // otherwise dd/MM/yyyy.
            get { return conhecimento.DataDeEmissao == DateTime.MinValue ? String.Empty : conhecimento.DataDeEmissao.ToString("dd/MM/yyyy"); }
            set
            {
                // Compares against the formatted text, so retyping the same date neither reparses
                // nor notifies.
                if (String.Equals(DataDeEmissao, value, StringComparison.Ordinal)) return;

                conhecimento.DataDeEmissao = value.FormatAndParse();
                notify(() => DataDeEmissao);
            }
        }

        public String DataDeEntrada
        {
            get { return conhecimento.DataDeEntrada == DateTime.MinValue ? String.Empty : conhecimento.DataDeEntrada.ToString("dd/MM/yyyy"); }
            set
            {
                if (String.Equals(DataDeEntrada, value, StringComparison.Ordinal)) return;

                conhecimento.DataDeEntrada = value.FormatAndParse();
                // Derives the crop year from the entry date, using 0 when the cache has none for
                // that date. Going through the IdAnoAgricola setter also refreshes the year name
                // and its notifications.
                AnoAgricolaDTO anoAgricola = Cache.AnoAgricolaCache.Consulta(conhecimento.DataDeEntrada);
                IdAnoAgricola = anoAgricola != null ? anoAgricola.Id : 0;
                notify(() => DataDeEntrada);
            }
        }

        /// <summary>
        /// Filled once, on the first read of AnosAgricolas.
        /// </summary>
        private readonly ExtendedBindingList<LookupItem> anosAgricolas = new ExtendedBindingList<LookupItem>();
        /// <summary>
        /// Cache behind the AnoAgricola property; reset whenever IdAnoAgricola changes.
        /// </summary>
        private AnoAgricolaDTO anoAgricola;

        public Int32 IdAnoAgricola
        {
            get { return conhecimento.IdAnoAgricola; }
            set
            {
                if (IdAnoAgricola == value) return;
                // The cache must be cleared before AnoAgricola is read on the next line, or the
                // name would come from the previous year.
                anoAgricola = null;
                conhecimento.IdAnoAgricola = value;
                // Becomes null when no crop year exists for the new id, for example 0.
                conhecimento.NomeDoAnoAgricola = AnoAgricola?.AnoFormatado;
                notify(() => NomeDoAnoAgricola);
                notify(() => IdAnoAgricola);
            }
        }

        public String NomeDoAnoAgricola { get { return conhecimento.NomeDoAnoAgricola; } }

        public Int32? IdTransportadora
        {
            get { return conhecimento.IdTransportadora; }
            set
            {
                if (Nullable.Equals(IdTransportadora, value)) return;
                // Zero is stored as null, so a lookup control that reports 0 clears the carrier
                // instead of keeping an id of 0.
                conhecimento.IdTransportadora = value != 0 ? value : null;
                notify(() => IdTransportadora);
            }
        }

        public String NomeDaTransportadora
        {
            get
            {
                // Looked up on every read, so the name follows the current id.
                ClienteFornecedorDTO transportadora = Cache.ClienteFornecedorCache.Consulta(conhecimento.IdTransportadora);
                return transportadora != null ? transportadora.Nome : String.Empty;
            }
        }

        public String NomeDoMotorista
        {
            get { return conhecimento.NomeDoMotorista; }
            set
            {
                if (String.Equals(NomeDoMotorista, value, StringComparison.Ordinal)) return;

                // Exact, case-sensitive name match against the local driver cache; ordering by
                // Placa1 makes the first match deterministic.
                List<MotoristaDTO> motoristas = CacheLocal.Motoristas.Where(m => m.Nome == value).OrderBy(m => m.Placa1).ToList();

                // No match keeps the typed name and leaves the plates as they were. A single match
                // fills both plates from that driver. Several drivers with the same name clear
                // both plates, because no one plate pair can be chosen.
                if (motoristas.Count == 0)
                    conhecimento.NomeDoMotorista = value;
                else
                    if (motoristas.Count == 1)
                    {
                        conhecimento.NomeDoMotorista = motoristas[0].Nome;
                        conhecimento.PlacaDoVeiculo1 = motoristas[0].Placa1;
                        conhecimento.PlacaDoVeiculo2 = motoristas[0].Placa2;
                    }
                    else
                    {
                        conhecimento.NomeDoMotorista = motoristas[0].Nome;
                        conhecimento.PlacaDoVeiculo1 = String.Empty;
                        conhecimento.PlacaDoVeiculo2 = String.Empty;
                    }

                // Plates are notified in every branch, even when they did not change.
                notify(() => PlacaDoVeiculo1);
                notify(() => PlacaDoVeiculo2);

                notify(() => NomeDoMotorista);
            }
        }

        public String PlacaDoVeiculo1
        {
            get { return conhecimento.PlacaDoVeiculo1; }
            set
            {
                if (String.Equals(PlacaDoVeiculo1, value, StringComparison.Ordinal)) return;

                conhecimento.PlacaDoVeiculo1 = value;
                notify(() => PlacaDoVeiculo1);
            }
        }

        public String PlacaDoVeiculo2
        {
            get { return conhecimento.PlacaDoVeiculo2; }
            set
            {
                if (String.Equals(PlacaDoVeiculo2, value, StringComparison.Ordinal)) return;

                conhecimento.PlacaDoVeiculo2 = value;
                notify(() => PlacaDoVeiculo2);
            }
        }

        /// <summary>
        /// Example: gross 32000 and tare 12000 give net 20000, and at 85.50 per tonne a gross value
        /// of 1710.00; the net value is that minus the current discount.
        /// </summary>
        public Int32 PesoBruto
        {
            get { return conhecimento.PesoBruto; }
            set
            {
                if (PesoBruto == value) return;

                conhecimento.PesoBruto = value;
                conhecimento.TipoDeSincronizacaoDePesos = null; // Se o usuário mexer em algum dos pesos automáticos, transforma em manual
                calculaPesoLiquido();
                calculaValorTotalBruto();
                calculaValorTotalLiquido();
                // Classification amounts are redistributed only for users who pass the permission
                // check; for other users they keep their previous values.
                if (IsContaContabilVisivel) atualizaValorContabil();

                notify(() => PesoLiquido);
                notify(() => ValorTotalBruto);
                notify(() => ValorTotalLiquido);
                // Both sync-type notifications are needed because the line above cleared the type,
                // which hides its label.
                notify(() => TipoDeSincronizacaoDePeso);
                notify(() => IsTipoDeSincronizacaoDePesosVisivel);

                notify(() => PesoBruto);
            }
        }

        /// <summary>
        /// Mirrors PesoBruto: the same recalculation chain and notifications, starting from a new
        /// tare.
        /// </summary>
        public Int32 Tara
        {
            get { return conhecimento.Tara; }
            set
            {
                if (Tara == value) return;

                conhecimento.Tara = value;
                conhecimento.TipoDeSincronizacaoDePesos = null; // Se o usuário mexer em algum dos pesos automáticos, transforma em manual
                calculaPesoLiquido();
                calculaValorTotalBruto();
                calculaValorTotalLiquido();
                if (IsContaContabilVisivel) atualizaValorContabil();

                notify(() => PesoLiquido);
                notify(() => ValorTotalBruto);
                notify(() => ValorTotalLiquido);
                notify(() => TipoDeSincronizacaoDePeso);
                notify(() => IsTipoDeSincronizacaoDePesosVisivel);

                notify(() => Tara);
            }
        }

        /// <summary>
        /// A typed net weight is not checked against gross minus tare; it stands until PesoBruto or
        /// Tara is edited again, which overwrites it.
        /// </summary>
        public Int32 PesoLiquido
        {
            get { return conhecimento.PesoLiquido; }
            set
            {
                if (PesoLiquido == value) return;

                conhecimento.PesoLiquido = value;
                conhecimento.TipoDeSincronizacaoDePesos = null; // Se o usuário mexer em algum dos pesos automáticos, transforma em manual
                calculaValorTotalBruto();
                calculaValorTotalLiquido();
                if (IsContaContabilVisivel) atualizaValorContabil();

                notify(() => ValorTotalBruto);
                notify(() => ValorTotalLiquido);
                notify(() => TipoDeSincronizacaoDePeso);
                notify(() => IsTipoDeSincronizacaoDePesosVisivel);

                notify(() => PesoLiquido);
            }
        }

        /// <summary>
        /// Null when the weights are manual, that is, when no sync type is stored.
        /// </summary>
        public String TipoDeSincronizacaoDePeso { get { return conhecimento.TipoDeSincronizacaoDePesos.HasValue ? TipoDeSincronizacaoDePesosVO.Tipo(conhecimento.TipoDeSincronizacaoDePesos.Value).Nome : null; } }

        /// <summary>
        /// Changing the price per tonne reruns the chain from gross value; the weights are
        /// untouched.
        /// </summary>
        public Decimal ValorPorTonelada
        {
            get { return conhecimento.ValorPorTonelada; }
            set
            {
                if (Decimal.Equals(ValorPorTonelada, value)) return;

                conhecimento.ValorPorTonelada = value;
                calculaValorTotalBruto();
                calculaValorTotalLiquido();
                if (IsContaContabilVisivel) atualizaValorContabil();

                notify(() => ValorTotalBruto);
                notify(() => ValorTotalLiquido);

                notify(() => ValorPorTonelada);
            }
        }

        /// <summary>
        /// A typed gross value only feeds the net value; the next change to weight or price
        /// recomputes and replaces it.
        /// </summary>
        public Decimal ValorTotalBruto
        {
            get { return conhecimento.ValorTotalBruto; }
            set
            {
                if (Decimal.Equals(ValorTotalBruto, value)) return;

                conhecimento.ValorTotalBruto = value;
                calculaValorTotalLiquido();
                if (IsContaContabilVisivel) atualizaValorContabil();

                notify(() => ValorTotalLiquido);

                notify(() => ValorTotalBruto);
            }
        }

        /// <summary>
        /// The discount has no division by 1000, unlike the gross value: base 500 at price 0.12
        /// gives 60.00.
        /// </summary>
        public Decimal PesoBaseDesconto
        {
            get { return conhecimento.PesoBaseDesconto; }
            set
            {
                if (Decimal.Equals(PesoBaseDesconto, value)) return;

                conhecimento.PesoBaseDesconto = value;
                calculaValorDesconto();
                calculaValorTotalLiquido();
                if (IsContaContabilVisivel) atualizaValorContabil();

                notify(() => ValorDesconto);
                notify(() => ValorTotalLiquido);

                notify(() => PesoBaseDesconto);
            }
        }

        public Decimal PrecoDesconto
        {
            get { return conhecimento.PrecoDesconto; }
            set
            {
                if (Decimal.Equals(PrecoDesconto, value)) return;

                conhecimento.PrecoDesconto = value;
                calculaValorDesconto();
                calculaValorTotalLiquido();
                if (IsContaContabilVisivel) atualizaValorContabil();

                notify(() => ValorDesconto);
                notify(() => ValorTotalLiquido);

                notify(() => PrecoDesconto);
            }
        }

        /// <summary>
        /// A typed discount replaces the computed one until base weight or discount price changes
        /// again.
        /// </summary>
        public Decimal ValorDesconto
        {
            get { return conhecimento.ValorDesconto; }
            set
            {
                if (Decimal.Equals(ValorDesconto, value)) return;

                conhecimento.ValorDesconto = value;
                calculaValorTotalLiquido();
                if (IsContaContabilVisivel) atualizaValorContabil();

                notify(() => ValorTotalLiquido);

                notify(() => ValorDesconto);
            }
        }

        /// <summary>
        /// Last link of the chain; only the accounting distribution depends on it.
        /// </summary>
        public Decimal ValorTotalLiquido
        {
            get { return conhecimento.ValorTotalLiquido; }
            set
            {
                if (Decimal.Equals(ValorTotalLiquido, value)) return;
                conhecimento.ValorTotalLiquido = value;
                if (IsContaContabilVisivel) atualizaValorContabil();

                notify(() => ValorTotalLiquido);
            }
        }

        /// <summary>
        /// Plain pass-through fields with change guards; they take part in no calculation.
        /// </summary>
        public DateTime? DataFechamentoFrete
        {
            get { return conhecimento.DataDeFechamento; }
            set
            {
                if (Nullable.Equals(DataFechamentoFrete, value)) return;

                conhecimento.DataDeFechamento = value;

                notify(() => DataFechamentoFrete);
            }
        }

        public Int32? NumeroDocumento
        {
            get { return conhecimento.Numero; }
            set
            {
                if (Nullable.Equals(NumeroDocumento, value)) return;

                conhecimento.Numero = value;

                notify(() => NumeroDocumento);
            }
        }

        public String SerieDocumento
        {
            get { return conhecimento.Serie; }
            set
            {
                if (String.Equals(SerieDocumento, value, StringComparison.Ordinal)) return;

                conhecimento.Serie = value;

                notify(() => SerieDocumento);
            }
        }

        public String Observacoes
        {
            get { return conhecimento.Observacoes; }
            set
            {
                if (String.Equals(Observacoes, value, StringComparison.Ordinal)) return;

                conhecimento.Observacoes = value;

                notify(() => Observacoes);
            }
        }

        /// <summary>
        /// Read from the system parameters on every access; used as the tolerance when destination
        /// weights are imported.
        /// </summary>
        public Decimal PercentagemDeToleranciaDescontoFrete { get { return Cache.ParametroDeSistemaCache.ValorDeParametroAsDecimal("TOLERANCIA_DIFERENCA_PESO_ROMANEIOS"); } }

        /// <summary>
        /// The read-only mode is captured when this is first created, and the classification DTO is
        /// shared with it, not copied.
        /// </summary>
        public ClassificacaoContabilViewModel ClassificacaoViewModel
        {
            get
            {
                if (classificacaoViewModel != null) return classificacaoViewModel;
                classificacaoViewModel = new ClassificacaoContabilViewModel(view, IsModoConsulta, conhecimento.ClassificacaoContabil);
                return classificacaoViewModel;
            }
        }

        public String DescricaoDaOrdemDeCompra
        {
            get
            {
                // Null with no order, only the order id when there is no order number, otherwise
                // text such as "Ordem 15, Pedido 4402".
                if (conhecimento.OrdemDeCompra == null) return null;
                if (conhecimento.OrdemDeCompra.NumeroDoPedido == null) return conhecimento.OrdemDeCompra.IdOrdem.ToString();
                return $"Ordem {conhecimento.OrdemDeCompra.IdOrdem}, Pedido {conhecimento.OrdemDeCompra.NumeroDoPedido}";
            }
        }

        public ExtendedBindingList<LookupItem> AnosAgricolas
        {
            get
            {
                // After the first fill the same list is returned, even if the crop-year cache
                // changes later.
                if (anosAgricolas.Any()) return anosAgricolas;

                anosAgricolas.Replace(new LookupItemsFactory().Cria(Cache.AnoAgricolaCache.AnosAgricolasAtivos));
                return anosAgricolas;
            }
        }

        /// <summary>
        /// Unlike AnosAgricolas, a new list is built from the supplier cache on every read.
        /// </summary>
        public ExtendedBindingList<LookupItem> Transportadoras { get { return new ExtendedBindingList<LookupItem>(new LookupItemsFactory().Cria(Cache.ClienteFornecedorCache.FornecedoresAtivos)); } }
        public String[] Motoristas
        {
            get
            {
                // Reading the driver cache is wrapped in the wait cursor; any error is shown and
                // yields an empty array, and the cursor is restored either way.
                try
                {
                    view.showWaitCursor();
                    // Names are deduplicated, with blanks removed, so several drivers with the
                    // same name appear once; picking one goes through the NomeDoMotorista setter.
                    return CacheLocal.Motoristas.Where(motorista => motorista.Nome != null).OrderBy(motorista => motorista.Nome).Select(motorista => motorista.Nome).Distinct().ToArray();
                }
                catch (Exception exception)
                {
                    view.showMessage(exception);
                    return Array.Empty<String>();
                }
                finally
                {
                    view.showDefaultCursor();
                }
            }
        }

        /// <summary>
        /// Decides whether Salva posts to the server and which caption the save button shows.
        /// </summary>
        public Boolean IsEmbutido { get; }
        public Boolean IsModoConsulta { get; }
        public Boolean IsAnoAgricolaVisivel { get { return Cache.ParametroDeSistemaCache.IsVerticalAgricola; } }
        public Boolean IsContaContabilVisivel { get { return Login.PodeAcessar(223); } }
        public Boolean IsOrdemDeCompraObrigatoria { get { return Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("EXIGIR_OC_PARA_FRETES"); } }
        public Boolean IsImovelRuralVisivel { get { return Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("IRPF_ATIVADO"); } }
        public Boolean IsImovelRuralObrigatorio { get { return Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("IMOVEL_RURAL_OBRIGATORIO"); } }
        public Boolean IsTipoDeSincronizacaoDePesosVisivel { get { return conhecimento.TipoDeSincronizacaoDePesos != null; } }
        /// <summary>
        /// Same origin test that ImportaPesosDaNFDeSaida uses to decide whether it does anything.
        /// </summary>
        public Boolean IsImportacaoDePesosVisivel { get { return conhecimento.Origem == "Nota Fiscal de Saída"; } }

        /// <summary>
        /// An asterisk marks a required field in the label.
        /// </summary>
        public String RotuloOrdemDeCompra { get { return IsOrdemDeCompraObrigatoria ? "Ordem de compra: *" : "Ordem de compra:"; } }
        public String RotuloImovelRural { get { return IsImovelRuralObrigatorio ? "Imóvel rural: *" : "Imóvel rural:"; } }

        public String TextoDoBotaoSalvar { get { return IsEmbutido ? "Ok" : "Salvar"; } }

        /// <summary>
        /// Lazily looked up by id and cached; the IdAnoAgricola setter clears the cache.
        /// </summary>
        public AnoAgricolaDTO AnoAgricola
        {
            get
            {
                if (anoAgricola != null) return anoAgricola;
                anoAgricola = Cache.AnoAgricolaCache.Consulta(conhecimento.IdAnoAgricola);
                return anoAgricola;
            }
        }

        public ConhecimentoDeTransporteViewModel(IConhecimentoDeTransporteView view, ConhecimentoDeTransporteDTO conhecimento, Boolean isEmbutido, Boolean isModoConsulta)
        {
            this.view = view;
            this.conhecimento = conhecimento;
            this.IsEmbutido = isEmbutido;
            // A document that already has a payment authorization is always opened read-only,
            // whatever the caller asked for.
            IsModoConsulta = isModoConsulta || conhecimento.IdAutorizacaoDePagamento != null;
            // Runs regardless of the permission check, so classification amounts line up with the
            // stored net value from the start.
            atualizaValorContabil();
        }

        /// <summary>
        /// Hands the current net value to the classification view model for it to distribute.
        /// </summary>
        public void DivideDebito() { ClassificacaoViewModel.Distribui(conhecimento.ValorTotalLiquido); }

        public void Salva()
        {
            try
            {
                // Throws one exception with every validation message. The catch below shows it,
                // and nothing is saved or closed.
                valida();
                // When embedded, nothing is posted; closing with true leaves the caller to use the
                // edited DTO. The finally still restores the cursor.
                if (IsEmbutido) { view.Fecha(true); return; }

                view.showWaitCursor();
                // Sends the whole DTO and copies back only the identifier and timestamp from the
                // response.
                IdentificadorDTO retorno = RestClient.Post<IdentificadorDTO>("ComprasAPI/ConhecimentosDeTransporte/SalvaConhecimento", conhecimento);
                conhecimento.Id = retorno.Id;
                conhecimento.TimeStamp = retorno.TimeStamp;

                view.Fecha(true);
            }
            catch (Exception exception) { view.showMessage(exception); }
            finally { view.showDefaultCursor(); }
        }

        public void SelecionaImovelRural() { ClassificacaoViewModel.SelecionaImovelRural(); }
        public void DesvinculaImovelRural() { ClassificacaoViewModel.DesvinculaImovelRural(); }

        public void ImportaPesosDaNFDeSaida()
        {
            try
            {
                // Silently does nothing unless the document comes from an outbound invoice with a
                // known id.
                if (conhecimento.Origem != "Nota Fiscal de Saída" || conhecimento.IdOrigem == null) return;

                view.showWaitCursor();

                // The cast is safe because the null case returned above.
                PesoTransportadoDTO pesos = Vendas.ConsultaPesoTransportadoDeNotaFiscalDeSaida(Login.SessionId, (Int32)conhecimento.IdOrigem);

                // Fields are written directly rather than through the setters, so the imported
                // sync type is kept instead of being reset to manual.
                conhecimento.TipoDeSincronizacaoDePesos = pesos.TipoDeSincronizacao;

                // A destination ticket uses destination weights and recomputes the discount base
                // from origin and destination net weights with the tolerance parameter. Any other
                // type copies origin weights and leaves the discount as it was.
                if (pesos.TipoDeSincronizacao == TipoDeSincronizacaoDePesosVO.TicketDeDestino.Codigo)
                {
                    conhecimento.PesoBruto = pesos.PesoDestino.PesoBruto;
                    conhecimento.Tara = pesos.PesoDestino.Tara;
                    conhecimento.PesoLiquido = pesos.PesoDestino.PesoLiquido;
                    conhecimento.PesoBaseDesconto = FreteCalculator.CalculaPesoBaseDesconto(pesos.PesoOrigem.PesoLiquido, pesos.PesoDestino.PesoLiquido, PercentagemDeToleranciaDescontoFrete);
                    calculaValorDesconto();
                }
                else
                {
                    conhecimento.PesoBruto = pesos.PesoOrigem.PesoBruto;
                    conhecimento.Tara = pesos.PesoOrigem.Tara;
                    conhecimento.PesoLiquido = pesos.PesoOrigem.PesoLiquido;
                }

                // Recomputes values from the imported weights. There is no catch here, so a failed
                // lookup reaches the caller after the cursor is restored.
                calculaValorTotalBruto();
                calculaValorTotalLiquido();
                if (IsContaContabilVisivel) atualizaValorContabil();

                notify(() => IsTipoDeSincronizacaoDePesosVisivel);
                notify(() => TipoDeSincronizacaoDePeso);
                notify(() => PesoBruto);
                notify(() => Tara);
                notify(() => PesoLiquido);
                notify(() => PesoBaseDesconto);
            }
            finally { view.showDefaultCursor(); }
        }

        /// <summary>
        /// Errors are shown to the user, except ArgumentOutOfRangeException, which is swallowed
        /// without a message.
        /// </summary>
        public void SelecionaOrdemDeCompra()
        {
            // Read-only mode ignores the request outright.
            if (IsModoConsulta) return;

            try
            {
                // The order lookup is filtered by carrier, so one must be chosen first; the thrown
                // message is shown by the catch below.
                if (conhecimento.IdTransportadora == null) throw new Exception("Transportadora ainda não informada!");
                ItensDeOrdensDeCompraAVincularDTO.Item item = view.SelecionaItemDeOrdemDeCompraParaVinculacao((Int32)conhecimento.IdTransportadora, null, conhecimento.IdEmpresa);
                // Null means the selection was cancelled, so the current order link is kept.
                if (item == null) return;

                conhecimento.OrdemDeCompra = new ConhecimentoDeTransporteDTO.OrdemDeCompraDTO
                {
                    IdItemDeOrdem = item.IdItemDeOrdem,
                    IdOrdem = item.IdOrdem,
                    NumeroDoPedido = item.NumeroDoPedido,
                    ValorUnitarioMedio = item.ValorUnitarioMedio,
                    VariacaoPercentualPermitida = item.VariacaoPercentualPermitida,
                };

                // Assigned through the property, so the order's average unit value reruns the
                // totals and the accounting distribution.
                ValorPorTonelada = item.ValorUnitarioMedio;

                notify(() => DescricaoDaOrdemDeCompra);
            }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception exception) { view.showMessage(exception); }
        }

        /// <summary>
        /// Unlike SelecionaOrdemDeCompra, this does not check read-only mode; it just drops the
        /// link and refreshes the description.
        /// </summary>
        public void DesvinculaOrdemDeCompra()
        {
            try
            {
                conhecimento.OrdemDeCompra = null;
                notify(() => DescricaoDaOrdemDeCompra);
            }
            catch (Exception exception) { view.showMessage(exception); }
        }

        private void calculaPesoLiquido()
        {
            // Can go negative when tare exceeds gross weight; valida rejects that case on save.
            conhecimento.PesoLiquido = conhecimento.PesoBruto - conhecimento.Tara;
            notify(() => PesoLiquido);
        }

        private void calculaValorTotalBruto()
        {
            // Net weight divided by 1000 times the per-tonne price, rounded to 2 places with
            // Decimal.Round's default to-even mode: 20000 × 85.50 / 1000 = 1710.00.
            conhecimento.ValorTotalBruto = Decimal.Round(conhecimento.PesoLiquido * conhecimento.ValorPorTonelada / 1000, 2);
            notify(() => ValorTotalBruto);
        }

        private void calculaValorDesconto()
        {
            // Rounded to 2 places: 500 × 0.12 = 60.00.
            conhecimento.ValorDesconto = Decimal.Round(conhecimento.PesoBaseDesconto * conhecimento.PrecoDesconto, 2);
            notify(() => ValorDesconto);
        }

        private void calculaValorTotalLiquido()
        {
            // Not rounded again, since both operands already have at most 2 decimals when they
            // come from the calculations above.
            conhecimento.ValorTotalLiquido = conhecimento.ValorTotalBruto - conhecimento.ValorDesconto;
            notify(() => ValorTotalLiquido);
        }

        /// <summary>
        /// Keeps the classification items' amounts summing to the current net value, splitting
        /// evenly when they hold nothing yet and proportionally otherwise.
        /// </summary>
        private void atualizaValorContabil()
        {
            void distribuiValorContabil()
            {
                // Equal split: 100.00 over 3 items gives 33.33 each, and the remaining difference
                // is passed to CorrigeDiferencaDeArredondamento with the target total.
                Int32 quantidadeDeClassificacoes = conhecimento.ClassificacaoContabil.Itens.Count;
                foreach (ClassificacaoContabilDTO.Item item in conhecimento.ClassificacaoContabil.Itens)
                    item.Valor = Decimal.Round(ValorTotalLiquido / quantidadeDeClassificacoes, 2);

                conhecimento.ClassificacaoContabil.CorrigeDiferencaDeArredondamento(ValorTotalLiquido);
            }

            void distribuiValorContabilProporcionalmente()
            {
                // Each item keeps its share of the old total: items of 300 and 100 (total 400)
                // with a net value of 1000 become 750.00 and 250.00.
                Decimal valorTotal = conhecimento.ClassificacaoContabil.ValorTotal;
                foreach (ClassificacaoContabilDTO.Item item in conhecimento.ClassificacaoContabil.Itens)
                    item.Valor = Decimal.Round(ValorTotalLiquido * (item.Valor / valorTotal), 2);

                conhecimento.ClassificacaoContabil.CorrigeDiferencaDeArredondamento(ValorTotalLiquido);
            }

            // Nothing to do without a classification or items; this also keeps the equal split
            // from dividing by a zero count.
            if (conhecimento.ClassificacaoContabil == null || !conhecimento.ClassificacaoContabil.Itens.Any()) return;
            // A zero total takes the equal split, which avoids dividing by zero in the
            // proportional branch.
            if (conhecimento.ClassificacaoContabil.ValorTotal == 0.0M) distribuiValorContabil();
            else distribuiValorContabilProporcionalmente();
        }

        private void valida()
        {
            // Collects every problem, so the user sees all of them at once rather than only the
            // first.
            StringBuilder erros = new StringBuilder();

            // Nothing is below MinValue, so this is true only for an unset date.
            if (conhecimento.DataDeEmissao <= DateTime.MinValue) erros.AppendLine("Data de emissão não informada!");
            if (conhecimento.DataDeEntrada <= DateTime.MinValue) erros.AppendLine("Data de entrada não informada!");
            // The crop year is required only when the agricultural vertical parameter is on.
            if (conhecimento.IdAnoAgricola == 0 && Cache.ParametroDeSistemaCache.IsVerticalAgricola) erros.AppendLine("Ano agrícola não informado!");
            if (conhecimento.IdTransportadora == null || conhecimento.IdTransportadora == 0) erros.AppendLine("Transportadora não informada!");

            // Blank plates are allowed; otherwise the text, after replacing '-' with a space and
            // trimming, must be exactly 8 characters: "ABC-1234" passes, "ABC1D23" (7) fails.
            if (conhecimento.PlacaDoVeiculo1 != null && conhecimento.PlacaDoVeiculo1.Replace('-', ' ').Trim().Length > 0 && conhecimento.PlacaDoVeiculo1.Replace('-', ' ').Trim().Length != 8) erros.AppendLine("Primeira placa inválida!");
            if (conhecimento.PlacaDoVeiculo2 != null && conhecimento.PlacaDoVeiculo2.Replace('-', ' ').Trim().Length > 0 && conhecimento.PlacaDoVeiculo2.Replace('-', ' ').Trim().Length != 8) erros.AppendLine("Segunda placa inválida!");

            if (IsOrdemDeCompraObrigatoria && conhecimento.OrdemDeCompra == null) erros.AppendLine("Ordem de compra não informada!");
            if (conhecimento.OrdemDeCompra != null)
            {
                // Allowed margin above the order price: an average of 80.00 with 5% gives 4.00, so
                // the limit is 84.00.
                Decimal tolerancia = conhecimento.OrdemDeCompra.ValorUnitarioMedio * (conhecimento.OrdemDeCompra.VariacaoPercentualPermitida / 100);
                // Effective price per tonne from net value and net weight; zero weight falls back
                // to the net value to avoid dividing by zero. Example: 1710.00 over 20000 gives
                // 85.50, which exceeds 84.00 and fails.
                Decimal valorPorTonelada = conhecimento.PesoLiquido == 0 ? conhecimento.ValorTotalLiquido : conhecimento.ValorTotalLiquido / conhecimento.PesoLiquido * 1000;

                if (valorPorTonelada > conhecimento.OrdemDeCompra.ValorUnitarioMedio + tolerancia) erros.AppendLine("Valor por tonelada superior à ordem de compra!");
            }

            // A negative net weight is rejected here, since the calculation step allows it.
            if (conhecimento.PesoLiquido < 0) erros.AppendLine("Peso líquido negativo!");

            // Accounting checks apply only to users who pass the permission check and only when
            // there is a positive amount to classify.
            if (IsContaContabilVisivel && conhecimento.ValorTotalLiquido > 0.0M)
            {
                if (conhecimento.ClassificacaoContabil.Itens.Any(i => !i.IdContaContabil.HasValue)) erros.AppendLine("Conta contábil não informada!");

                // The classified amount must match the net value exactly; zero is reported as not
                // classified at all.
                if (conhecimento.ValorClassificado == 0.0M) erros.AppendLine("Frete não contabilizado!");
                else if (conhecimento.ValorClassificado != conhecimento.ValorTotalLiquido) erros.AppendLine("Valor contabilizado difere do valor do frete!");
            }

            // All messages are joined in one exception, which Salva catches and shows.
            if (erros.Length > 0) throw new Exception(erros.ToString());
        }
    }
}
