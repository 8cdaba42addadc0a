/*
 * Backs the entry form for a purchase invoice: every bound property reads and writes the
 * NotaFiscalDeCompraDTO held in Nota, and each setter raises change notifications for the
 * properties that depend on it. Editing actions (items, purchase-order links, freight,
 * withholdings, discount split, covered coupons, referenced notes) change Nota and then usually
 * call Calcula, which recomputes the header totals and each item's net value and freight share.
 * The supplier, state registration, sender and weighing are looked up lazily and cached in private
 * fields, and the id setters clear those fields before reading them again. SalvaNota runs the
 * validations in a fixed order, posts the DTO, stores user preferences and closes the view, while
 * SalvaNotaIntegracao maps the same note to an integration request and posts that instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using DataTransfer.Factory;
using GRBase.viewModel;
using Infra.Type;
using Presentation.Infra.Lookup;
using Services = WebserviceClients.Services;
using WebserviceClients.Rest;
using Facilities.Caches;
using Facilities.classes;
using Domain.entity;
using Domain.selectable;
using Infra.TypeExtension;
using Constants.VO;
using System.Text;
using ValnoVia.Interfaces;
using System.Text.RegularExpressions;
using DataTransfer.DTO.Integracao;
using static Constants.Constants;
using GRBase.generico;
using Constants.Enumeracoes;

namespace ValnoVia.ViewModels
{
	/// <summary>
	/// View model over one NotaFiscalDeCompraDTO. The view passed to the constructor shows every
	/// dialog, confirmation, message and cursor change, and each dialog result is applied back onto
	/// Nota.
	/// </summary>
	public class NotaFiscalDeCompraViewModel : VmBase
	{
		/// <summary>
		/// Most public actions catch their exceptions and report them through this view with
		/// showMessage. Calcula and VinculaCfopsDeEntrada do not catch, so their errors reach
		/// whichever caller invoked them.
		/// </summary>
		private readonly INotaFiscalDeCompraView view;
		/// <summary>
		/// Backing list for InscricoesEstaduais. It is filled on the first read. The IdEmpresa
		/// setter empties it so that the next read reloads the registrations for the new company.
		/// </summary>
		private readonly ExtendedBindingList<InscricaoEstadualDTO> inscricoesEstaduais = new ExtendedBindingList<InscricaoEstadualDTO>();

		/// <summary>
		/// Built on the first read of UnidadesDeNegocio and kept for the life of this view model,
		/// so parent units added later in the cache are not shown.
		/// </summary>
		private ExtendedBindingList<LookupItem> unidadesDeNegocio;
		/// <summary>
		/// The cached results of the Fornecedor, InscricaoEstadual, Remetente and Pesagem getters
		/// are kept in these fields. Each matching id setter sets its field to null before reading
		/// the getter, so the lookup runs again for the new id.
		/// </summary>
		private ClienteFornecedorDTO fornecedor;
		private InscricaoEstadualDTO inscricaoEstadual;
		private ClienteFornecedorDTO remetente;
		/// <summary>
		/// Holds the last list returned by CarregaPesagens. It serves only as the source of the
		/// Pesagens lookup items.
		/// </summary>
		private SumariosDePesagensDTO sumariosDePesagens;
		private PesagemDTO pesagem;
		private NotaFiscalDeCompraDTO notaFiscal;
		/// <summary>
		/// The constructor sets this to an empty AnoAgricolaDTO. It is separate from
		/// Nota.IdAnoAgricola, which the year properties read and write.
		/// </summary>
		private AnoAgricolaDTO anoAgricola;

		/// <summary>
		/// All bound properties read through Nota, so replacing the note raises a notification for
		/// each of them. The Equals check skips all of this when the same instance is assigned
		/// again.
		/// </summary>
		public NotaFiscalDeCompraDTO Nota
		{
			get => notaFiscal;

			set
			{
				if (Equals(notaFiscal, value)) return;
				notaFiscal = value;
				NotifyPropertyChanged(nameof(DataDeEmissao));
				NotifyPropertyChanged(nameof(DataDeEntrada));
				NotifyPropertyChanged(nameof(DataDeVencimento));
				NotifyPropertyChanged(nameof(IdPesagem));
				NotifyPropertyChanged(nameof(DescricaoDaPesagem));
				NotifyPropertyChanged(nameof(IdAnoAgricola));
				NotifyPropertyChanged(nameof(NomeDoAnoAgricola));
				NotifyPropertyChanged(nameof(IdEmpresa));
				NotifyPropertyChanged(nameof(NomeDaEmpresa));
				NotifyPropertyChanged(nameof(IdInscricaoEstadual));
				NotifyPropertyChanged(nameof(IdFornecedor));
				NotifyPropertyChanged(nameof(DescricaoDoFornecedor));
				NotifyPropertyChanged(nameof(ValorTotalFrete));
				NotifyPropertyChanged(nameof(Tag1));
				NotifyPropertyChanged(nameof(IdTipoDeEntrada));
				NotifyPropertyChanged(nameof(ValorReembolsavel));
				NotifyPropertyChanged(nameof(ValorLiquidoDosItens));
				NotifyPropertyChanged(nameof(ValorTotalDasRetencoes));
				NotifyPropertyChanged(nameof(ValorLiquido));
				NotifyPropertyChanged(nameof(ValorDoDesconto));
				NotifyPropertyChanged(nameof(NumeroNotaFiscal));
				NotifyPropertyChanged(nameof(SerieNotaFiscal));
				NotifyPropertyChanged(nameof(Observacao));
				NotifyPropertyChanged(nameof(InformacoesComplementares));
				NotifyPropertyChanged(nameof(DescricaoDaNotaDeDebito));
				NotifyPropertyChanged(nameof(ChaveDeAcessoFormatada));
				NotifyPropertyChanged(nameof(NaturezaDaOperacao));
				NotifyPropertyChanged(nameof(IdUnidadeDeNegocio));
				NotifyPropertyChanged(nameof(NomeDaUnidadeDeNegocio));
				NotifyPropertyChanged(nameof(NumerosDasNotasFiscaisReferenciadas));
				NotifyPropertyChanged(nameof(CodigoDocumentoFiscalIcms));
				NotifyPropertyChanged(nameof(IsModalidadeFreteVisivel));
				NotifyPropertyChanged(nameof(IsTipoDeCobrancaDeFreteVisivel));
				NotifyPropertyChanged(nameof(IdRemetente));
				NotifyPropertyChanged(nameof(DescricaoRemetente));
				NotifyPropertyChanged(nameof(ModalidadeFrete));
				NotifyPropertyChanged(nameof(TipoDeCobrancaDeFrete));
				NotifyPropertyChanged(nameof(ValorTotalDosCuponsFiscaisAcobertados));
				NotifyPropertyChanged(nameof(TextoAprovacaoDeCompraSemOrdem));
				NotifyPropertyChanged(nameof(InscricoesEstaduais));
				NotifyPropertyChanged(nameof(IsNotaDeDebitoVisivel));
				NotifyPropertyChanged(nameof(IsFornecedorHabilitado));
				NotifyPropertyChanged(nameof(IsEmpresaHabilitada));
				NotifyPropertyChanged(nameof(IsNaturezaDaOperacaoVisivel));
				NotifyPropertyChanged(nameof(IsChaveDeAcessoVisivel));
				NotifyPropertyChanged(nameof(IsChaveDeAcessoReadOnly));
				NotifyPropertyChanged(nameof(IsReembolsoVisivel));
				NotifyPropertyChanged(nameof(IsDestinoVisivel));
				NotifyPropertyChanged(nameof(IsNumeroDoPedidoVisivel));
				NotifyPropertyChanged(nameof(IsIdOrdemDeCompraVisivel));
				NotifyPropertyChanged(nameof(IsNFsReferenciadasVisiveis));
				NotifyPropertyChanged(nameof(IsRemetenteVisivel));
				NotifyPropertyChanged(nameof(IsCuponsFiscaisReferenciadosVisivel));
				NotifyPropertyChanged(nameof(IsAprovacaoDeCompraSemOrdemVisivel));
				NotifyPropertyChanged(nameof(Fornecedor));
				NotifyPropertyChanged(nameof(InscricaoEstadual));
				NotifyPropertyChanged(nameof(Remetente));
				NotifyPropertyChanged(nameof(Pesagem));
				NotifyPropertyChanged(nameof(Nota));
			}
		}

		public string DataDeEmissao
		{
			// DateTime.MinValue stands for "no date" and is shown as an empty string. Any other
			// date is formatted as day/month/four-digit year.
			get => Nota.DataDeEmissao == DateTime.MinValue ? string.Empty : Nota.DataDeEmissao.ToString("dd/MM/yyyy");

			set
			{
				// The comparison is made on the formatted text, so typing text that formats to the
				// current value changes nothing and raises no notification.
				if (String.Equals(DataDeEmissao, value, StringComparison.Ordinal)) return;
				Nota.DataDeEmissao = value.FormatAndParse();
				// When the user's entry-date preference is "Data de emissão", the issue date is
				// copied to the freight document. It is then pushed through the DataDeEntrada
				// setter, so the agricultural-year lookup there runs as well.
				if (PadraoParaDataDeEntrada == "Data de emissão")
				{
					if (Nota.ConhecimentoDeTransporte != null) Nota.ConhecimentoDeTransporte.DataDeEmissao = Nota.DataDeEmissao;
					DataDeEntrada = Nota.DataDeEmissao.ToString("dd/MM/yyyy");
				}
				NotifyPropertyChanged(nameof(DataDeEmissao));
			}
		}

		public string DataDeEntrada
		{
			get => Nota.DataDeEntrada == DateTime.MinValue ? string.Empty : Nota.DataDeEntrada.ToString("dd/MM/yyyy");
			set
			{
				if (string.Equals(DataDeEntrada, value, StringComparison.Ordinal)) return;
				Nota.DataDeEntrada = value.FormatAndParse();
				// The agricultural year follows the entry date. The cache lookup by date sets
				// IdAnoAgricola and its formatted name. When the lookup returns null, the id
				// becomes 0 and the name becomes empty.
				var ano = Cache.AnoAgricolaCache.Consulta(Nota.DataDeEntrada);
				Nota.IdAnoAgricola = ano?.Id ?? 0;
				Nota.NomeDoAnoAgricola = ano == null ? string.Empty : ano.AnoFormatado;
				// This keeps the freight document's entry date in step with the note, so the two
				// cannot drift apart when only the note's date is edited.
				if (Nota.ConhecimentoDeTransporte != null) Nota.ConhecimentoDeTransporte.DataDeEntrada = Nota.DataDeEntrada;
				NotifyPropertyChanged(nameof(IdAnoAgricola));
				NotifyPropertyChanged(nameof(NomeDoAnoAgricola));
				NotifyPropertyChanged(nameof(DataDeEntrada));
			}
		}

		public string DataDeVencimento
		{
			// A null due date is shown as an empty string. FormatAndParseNull lets the field be
			// cleared back to null.
			get => Nota.DataDeVencimento == null ? string.Empty : Nota.DataDeVencimento.Value.ToString("dd/MM/yyyy");

			set
			{
				if (String.Equals(DataDeVencimento, value, StringComparison.Ordinal)) return;
				Nota.DataDeVencimento = value.FormatAndParseNull();
				NotifyPropertyChanged(nameof(DataDeVencimento));
			}
		}

		public ContaContabilDTO ContaContabilCustosDORNEVO => Cache.ContaContabilCache.ConsultaContaParametrizada("DORNEVO_CONTA_CUSTOS_SERVICOS_PRESTADOS");

		public UnidadeDeNegocioDTO UnidadeDeNegocioCustosDORNEVO
		{
			get
			{
				var id = Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("DORNEVO_UNIDADE_DE_NEGOCIO_SERVICOS_PRESTADOS");
				return Cache.UnidadeDeNegocioCache.Consulta(id);
			}
		}

		public CentroDeCusto CentroDeCustosDORNEVO
		{
			get
			{
				var idCentroDeCusto = Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("DORNEVO_CENTRO_DE_CUSTO_SERVICOS_PRESTADOS");
				// A parameter value of 0 returns null without searching. Any other value returns
				// the first cost center in the local cache with that id, or null when none
				// matches.
				return idCentroDeCusto == 0 ? null : CacheLocal.CentrosDeCustos.Where(c => c.Id == idCentroDeCusto).FirstOrDefault();
			}
		}

		public AnoAgricolaDTO AnoAgricola
		{
			get => anoAgricola;
			set
			{
				if (Equals(anoAgricola, value)) return;
				anoAgricola = value;
				NotifyPropertyChanged(nameof(AnoAgricola));
			}
		}

		public int? IdPesagem
		{
			get => Nota.IdPesagem;

			set
			{
				if (Equals(IdPesagem, value)) return;
				// The cached weighing is cleared first so that Pesagem fetches the new id. With no
				// weighing (id cleared or lookup failed) the description is cleared.
				pesagem = null;
				Nota.IdPesagem = value;
				// Reading Pesagem here makes one service call, because pesagem was just cleared;
				// the later reads in this expression use the cached object. The description joins
				// the scale prefix, the ticket number padded to three digits (ticket 7 shows as
				// 007), the ticket date and time, the first plate, and the net weight with a group
				// separator plus "Kg".
				Nota.DescricaoDaPesagem = Pesagem == null ? null : $"{Pesagem.PrefixoDaBalanca}/{Pesagem.NumeroDoTicket:000} - " +
				                          $"{Pesagem.DataEHoraDaEmissaoDoTicket:dd/MM/yyyy HH:mm} - {Pesagem.PrimeiraPlaca} - {Pesagem.PesoLiquido:#,##0} Kg";
				NotifyPropertyChanged(nameof(DescricaoDaPesagem));
				NotifyPropertyChanged(nameof(IdPesagem));
			}
		}

		public string DescricaoDaPesagem => Nota.DescricaoDaPesagem;

		/// <summary>
		/// CarregaPesagens fills this list. The property always returns the same instance, and
		/// CarregaPesagens replaces its contents rather than the list itself.
		/// </summary>
		public ExtendedBindingList<LookupItem> Pesagens { get; } = new ExtendedBindingList<LookupItem>();

		public int IdAnoAgricola
		{
			get => Nota.IdAnoAgricola;

			set
			{
				if (IdAnoAgricola == value) return;
				Nota.IdAnoAgricola = value;
				// The year name is looked up by the new id. An id with no cached year leaves an
				// empty name rather than the previous one.
				var anoAgricola = Cache.AnoAgricolaCache.Consulta(Nota.IdAnoAgricola);
				Nota.NomeDoAnoAgricola = anoAgricola == null ? string.Empty : anoAgricola.AnoFormatado;
				NotifyPropertyChanged(nameof(NomeDoAnoAgricola));
				NotifyPropertyChanged(nameof(IdAnoAgricola));
			}
		}

		public string NomeDoAnoAgricola => Nota.NomeDoAnoAgricola;

		public int IdEmpresa
		{
			get => Nota.Empresa?.Id ?? 0;

			set
			{
				if (IdEmpresa == value) return;
				// The company summary is rebuilt even when the cache lookup fails. In that case
				// Nota.Empresa is a DTO with Id 0 and null names, not null, so the CFOP mapping
				// and Calcula below still run.
				var empresa = Cache.EmpresaCache.Consulta(value);
				Nota.Empresa = new NotaFiscalDeCompraDTO.EmpresaDTO {
					CnpjCpf = empresa?.CnpjCpf,
					NomeFantasia = empresa?.Nome,
					RazaoSocial = empresa?.RazaoSocial,
					Id = empresa?.Id ?? 0,
				};
				// The destination state is taken from the company's head-office address.
				// VinculaCfopsDeEntrada pairs it with the supplier's state to choose the
				// procedência.
				Nota.SiglaDoEstadoDeDestino  = empresa?.EnderecoDaSede?.SiglaDoEstado;
				// The registration list is emptied and rebound, so reading InscricoesEstaduais
				// reloads it for the new company. When exactly one registration results, it is
				// selected. Otherwise IdInscricaoEstadual is reset to 0, which clears the stored
				// number.
				inscricoesEstaduais.ClearAll();
				InscricoesEstaduais.ResetBindings();
				IdInscricaoEstadual = InscricoesEstaduais.Count == 1 ? InscricoesEstaduais.First().Id : 0;
				// The freight document's issue date is re-synced with the note, and its accounting
				// classification is moved to the new company, so it matches the items updated
				// below.
				if (Nota.ConhecimentoDeTransporte != null)
				{
					Nota.ConhecimentoDeTransporte.DataDeEmissao = Nota.DataDeEmissao;
					if (Nota.ConhecimentoDeTransporte.ClassificacaoContabil != null) Nota.ConhecimentoDeTransporte.ClassificacaoContabil.IdEmpresa = value;
				}
				if (Nota.Empresa != null)
				{
					VinculaCfopsDeEntrada();
					Calcula();
				}
				// Each item's accounting classification follows the note's company. Items without
				// a classification are skipped.
				foreach (var item in Nota.Itens)
					if (item.ClassificacaoContabil != null) item.ClassificacaoContabil.IdEmpresa = value;
				NotifyPropertyChanged(nameof(NomeDaEmpresa));
				NotifyPropertyChanged(nameof(IdEmpresa));
			}
		}

		public string NomeDaEmpresa => Nota.Empresa?.NomeFantasia;

		public int IdInscricaoEstadual
		{
			get => Nota.IdInscricaoEstadual ?? 0;

			set
			{
				if (IdInscricaoEstadual == value) return;
				// The cached registration is cleared first, so InscricaoEstadual on the next line
				// looks up the new id. A value of 0 is stored as null.
				inscricaoEstadual = null;
				Nota.IdInscricaoEstadual = value == 0 ? (int?) null : value;
				Nota.NumeroDaInscricaoEstadual = InscricaoEstadual?.Numero;
				// With IRPF enabled, every classification line takes the selected registration's
				// main rural property. With IRPF disabled, or with no registration, the property
				// link on each line is cleared.
				foreach (var item in Nota.ItensDaClassificacaoContabil)
					item.IdImovelRural = IsIrpfAtivado ? InscricaoEstadual?.IdImovelPrincipal : null;
				NotifyPropertyChanged(nameof(IdInscricaoEstadual));
			}
		}

		public int IdFornecedor
		{
			get => Nota.IdFornecedor;

			set
			{
				if (IdFornecedor == value) return;
				// The cached supplier is cleared, so Fornecedor fetches the new id. Its name,
				// trade name, origin state, tax id and state registration are then copied onto the
				// note. If the lookup fails, all of these become null, and the CFOP mapping and
				// recalculation are skipped.
				fornecedor = null;
				Nota.IdFornecedor = value;
				Nota.NomeDoFornecedor = Fornecedor?.Nome;
				Nota.NomeFantasiaDoFornecedor = Fornecedor?.NomeFantasia;
				Nota.SiglaDoEstadoDeOrigem = Fornecedor?.Municipio?.SiglaDoEstado;
				Nota.CnpjCpfDoFornecedor = Fornecedor?.CpfCnpj;
				Nota.InscricaoEstadualDoFornecedor = Fornecedor?.InscricaoEstadual;
				if (Fornecedor != null)
				{
					VinculaCfopsDeEntrada();
					Calcula();
				}
				NotifyPropertyChanged(nameof(DescricaoDoFornecedor));
				NotifyPropertyChanged(nameof(IdFornecedor));
			}
		}

		/// <summary>
		/// Builds the display text from fields already copied onto the note, so it does not query
		/// the cache.
		/// </summary>
		public string DescricaoDoFornecedor => Nota.NomeDoFornecedor + " - CNPJ/CPF: " + Nota.CnpjCpfFormatadoDoFornecedor + " - IE: " + Nota.InscricaoEstadualDoFornecedor;

		public decimal ValorTotalFrete => Nota.ValorTotalFrete;

		public string RotuloDaTag1
		{
			get
			{
				// With no tag association for this screen, the label falls back to "Tag1". A
				// mandatory tag gets ": *" appended and an optional one gets ":", so a label
				// "Lote" reads "Lote: *" or "Lote:".
				var associacao = Cache.TagCache.ConsultaAssociacao("Notas fiscais de fornecedores - Tag 1");
				if (associacao == null) return "Tag1";
				return associacao.Rotulo + (associacao.Obrigatorio ? ": *" : ":");
			}
		}

		public string Tag1
		{
			get => Nota.Tag1;
			set
			{
				if (string.Equals(Tag1, value, StringComparison.Ordinal)) return;
				Nota.Tag1 = value;
				NotifyPropertyChanged(nameof(Tag1));
			}
		}

		public int IdTipoDeEntrada
		{
			get => Nota.IdTipoDeEntrada;

			set
			{
				if (IdTipoDeEntrada == value) return;
				Nota.IdTipoDeEntrada = value;
				// Entry types with automatic debit call Nota.SuprimeDebitos as soon as the type is
				// chosen.
				if (Nota.TipoDeEntrada != null && Nota.TipoDeEntrada.IsDebitoAutomatico) Nota.SuprimeDebitos();
				// Automatic-debit types other than sales return and the two transfer types also
				// call AtribuiDestino with "Consumo" on the note.
				if (Nota.TipoDeEntrada != null && Nota.TipoDeEntrada != TipoDeEntradaVO.DevolucaoDeVenda & Nota.TipoDeEntrada != TipoDeEntradaVO.RemessaOuTransferencia &
					Nota.TipoDeEntrada !=
					TipoDeEntradaVO.RemessaOuTransferenciaContabilizavel && Nota.TipoDeEntrada.IsDebitoAutomatico)
					Nota.AtribuiDestino("Consumo");
				// Origin storage locations only matter for the two transfer types. Any other type,
				// or no type at all, clears the origin location from every item.
				if (Nota.TipoDeEntrada == null ||
				    Nota.TipoDeEntrada != TipoDeEntradaVO.RemessaOuTransferencia && Nota.TipoDeEntrada != TipoDeEntradaVO.RemessaOuTransferenciaContabilizavel)
					foreach (var item in Nota.Itens)
					{
						item.IdLocalDeArmazenagemDeOrigem = null;
						item.NomeDoLocalDeArmazenagemDeOrigem = null;
					}
				// Covered coupons are kept only for the coupon-covering entry type. Switching to
				// any other type discards the linked coupons.
				if (Nota.TipoDeEntrada != TipoDeEntradaVO.AcobertamentoDeCF) Nota.CuponsFiscaisAcobertados = null;
				NotifyPropertyChanged(nameof(IsReembolsoVisivel));
				NotifyPropertyChanged(nameof(IsNotaDeDebitoVisivel));
				NotifyPropertyChanged(nameof(ValorReembolsavel));
				NotifyPropertyChanged(nameof(IsDestinoVisivel));
				NotifyPropertyChanged(nameof(IsNumeroDoPedidoVisivel));
				NotifyPropertyChanged(nameof(IsIdOrdemDeCompraVisivel));
				NotifyPropertyChanged(nameof(IsNFsReferenciadasVisiveis));
				NotifyPropertyChanged(nameof(IsCuponsFiscaisReferenciadosVisivel));
				NotifyPropertyChanged(nameof(IdTipoDeEntrada));
			}
		}

		public decimal ValorReembolsavel => Nota.ValorReembolsavel;

		public decimal ValorLiquidoDosItens
		{
			get => Nota.ValorLiquidoDosItens;
			set
			{
				if (ValorLiquidoDosItens == value) return;
				Nota.ValorLiquidoDosItens = value;
				NotifyPropertyChanged(nameof(ValorLiquidoDosItens));
			}
		}

		public decimal ValorTotalDasRetencoes
		{
			// The total comes from Nota.Retencoes. Setting it recalculates because Calcula
			// subtracts it from the note's net value.
			get => Nota.Retencoes.ValorTotal;
			set
			{
				if (ValorTotalDasRetencoes == value) return;
				Nota.Retencoes.ValorTotal = value;
				Calcula();
				NotifyPropertyChanged(nameof(ValorTotalDasRetencoes));
			}
		}

		public decimal ValorLiquido
		{
			get => Nota.ValorLiquido;
			set
			{
				if (ValorLiquido == value) return;
				// Calcula writes the computed net through this setter, which is how the bound
				// field refreshes after each recalculation.
				Nota.ValorLiquido = value;
				NotifyPropertyChanged(nameof(ValorLiquido));
			}
		}

		public decimal ValorDoDesconto
		{
			get => Nota.ValorDoDesconto;
			set
			{
				if (ValorDoDesconto == value) return;
				Nota.ValorDoDesconto = value;
				// The header discount is subtracted in Calcula, so any change here recalculates
				// the net value.
				Calcula();
				NotifyPropertyChanged(nameof(ValorDoDesconto));
			}
		}

		public int NumeroNotaFiscal
		{
			get => Nota.NumeroNotaFiscal;

			set
			{
				if (NumeroNotaFiscal == value) return;
				Nota.NumeroNotaFiscal = value;
				NotifyPropertyChanged(nameof(NumeroNotaFiscal));
			}
		}

		public string SerieNotaFiscal
		{
			get => Nota.SerieNotaFiscal;

			set
			{
				if (string.Equals(SerieNotaFiscal, value, StringComparison.Ordinal)) return;
				Nota.SerieNotaFiscal = value;
				NotifyPropertyChanged(nameof(SerieNotaFiscal));
			}
		}

		public string Observacao
		{
			get => Nota.Observacao;

			set
			{
				if (string.Equals(Observacao, value, StringComparison.Ordinal)) return;
				Nota.Observacao = value;
				NotifyPropertyChanged(nameof(Observacao));
			}
		}

		public string InformacoesComplementares
		{
			get => Nota.InformacoesComplementares;

			set
			{
				if (string.Equals(InformacoesComplementares, value, StringComparison.Ordinal)) return;
				Nota.InformacoesComplementares = value;
				NotifyPropertyChanged(nameof(InformacoesComplementares));
			}
		}

		public string DescricaoDaNotaDeDebito
		{
			get => Nota.DescricaoDaNotaDeDebito;

			set
			{
				if (string.Equals(DescricaoDaNotaDeDebito, value, StringComparison.Ordinal)) return;
				Nota.DescricaoDaNotaDeDebito = value;
				NotifyPropertyChanged(nameof(DescricaoDaNotaDeDebito));
			}
		}

		public string ChaveDeAcessoFormatada
		{
			get => Nota.ChaveDeAcesso;
			set
			{
				if (String.Equals(ChaveDeAcessoFormatada, value, StringComparison.Ordinal)) return;
				// Spaces are removed before storing, so a key typed in spaced groups is kept as
				// one run of characters. validaChaveDeAcesso later checks the length and
				// characters of that run.
				Nota.ChaveDeAcesso = value?.Replace(" ", string.Empty);
				NotifyPropertyChanged(nameof(ChaveDeAcessoFormatada));
			}
		}

		public string NaturezaDaOperacao
		{
			get => Nota.NaturezaDaOperacao;

			set
			{
				if (string.Equals(NaturezaDaOperacao, value, StringComparison.Ordinal)) return;
				Nota.NaturezaDaOperacao = value;
				NotifyPropertyChanged(nameof(NaturezaDaOperacao));
			}
		}

		public int? IdUnidadeDeNegocio
		{
			get => Nota.IdUnidadeDeNegocio;

			set
			{
				if (IdUnidadeDeNegocio == value) return;
				// A 0 from the lookup control is stored as null. When no business unit matches,
				// the name becomes an empty string.
				Nota.IdUnidadeDeNegocio = value == 0 ? null : value;
				var unidade = Cache.UnidadeDeNegocioCache.Consulta(Nota.IdUnidadeDeNegocio);
				Nota.NomeDaUnidadeDeNegocio = unidade == null ? string.Empty : unidade.Nome;
				NotifyPropertyChanged(nameof(NomeDaUnidadeDeNegocio));
				NotifyPropertyChanged(nameof(IdUnidadeDeNegocio));
			}
		}

		public string NomeDaUnidadeDeNegocio => Nota.NomeDaUnidadeDeNegocio;

		public string NumerosDasNotasFiscaisReferenciadas
		{
			get
			{
				// The numbers of referenced sales notes and referenced supplier notes are merged
				// with Union, which drops duplicates, and then joined with a comma separator. With
				// no references the property is null, so the field shows empty.
				var numerosDeSaidaReferenciados = Nota.NotasReferenciadas.Where(n => n.NumeroNotaDeSaidaReferenciada != null).Select(n => n.NumeroNotaDeSaidaReferenciada);
				var numerosDeEntradaReferenciados = Nota.NotasReferenciadas.Where(n => n.NumeroNotaDeFornecedorReferenciada != null).Select(n => n.NumeroNotaDeFornecedorReferenciada);
				var numeros = numerosDeSaidaReferenciados.Union(numerosDeEntradaReferenciados).ToList();
				return !numeros.Any() ? null : numeros.FromList(",");
			}
		}

		public string CodigoDocumentoFiscalIcms
		{
			get => Nota.CodigoDocumentoFiscalIcms;
			set
			{
				if (string.Equals(CodigoDocumentoFiscalIcms, value, StringComparison.Ordinal)) return;
				// A blank or whitespace-only code is stored as null.
				Nota.CodigoDocumentoFiscalIcms = value.Trim().Length == 0 ? null : value;
				// Only the CT-e 57 code has a sender, so choosing any other document clears
				// IdRemetente through its setter. That setter also clears the sender's name and
				// tax ids.
				if (Nota.CodigoDocumentoFiscalIcms != DocumentoFiscalIcmsVO.ConhecimentoDeTransporteEletronicoCTe57.Codigo) IdRemetente = null;
				NotifyPropertyChanged(nameof(IsRemetenteVisivel));
				NotifyPropertyChanged(nameof(IsChaveDeAcessoVisivel));
				NotifyPropertyChanged(nameof(IsChaveDeAcessoReadOnly));
				NotifyPropertyChanged(nameof(IsModalidadeFreteVisivel));
				NotifyPropertyChanged(nameof(IsTipoDeCobrancaDeFreteVisivel));
				NotifyPropertyChanged(nameof(IsModalidadeFreteVisivel));
				NotifyPropertyChanged(nameof(IsTipoDeCobrancaDeFreteVisivel));
				NotifyPropertyChanged(nameof(CodigoDocumentoFiscalIcms));
			}
		}

		public int? IdRemetente
		{
			get => Nota.IdRemetente;
			set
			{
				if (Equals(IdRemetente, value)) return;
				// A 0 is stored as null. The cached sender is cleared before the copy below, so
				// the sender's name, CNPJ, CPF and state registration come from the new id, or
				// become null if the lookup fails.
				Nota.IdRemetente = value == 0 ? null : value;
				remetente = null;
				Nota.NomeRemetente = Remetente?.Nome;
				Nota.CnpjRemetente = Remetente?.Cnpj;
				Nota.CpfRemetente = Remetente?.Cpf;
				Nota.InscricaoEstadualRemetente = Remetente?.InscricaoEstadual;
				NotifyPropertyChanged(nameof(DescricaoRemetente));
				NotifyPropertyChanged(nameof(IdRemetente));
			}
		}

		public string DescricaoRemetente => string.IsNullOrEmpty(Nota.NomeRemetente) ? string.Empty : Nota.NomeRemetente + " - CNPJ/CPF: " + Nota.CnpjCpfFormatadoRemetente + " - IE: " + Nota.InscricaoEstadualRemetente;

		public int ModalidadeFrete
		{
			// A note without a freight modality is shown with the value 99.
			get => Nota.ModalidadeFrete ?? 99;

			set
			{
				if (ModalidadeFrete == value) return;
				Nota.ModalidadeFrete = value;
				NotifyPropertyChanged(nameof(ModalidadeFrete));
			}
		}

		public int TipoDeCobrancaDeFrete
		{
			get => Nota.ModalidadeFrete ?? 99;

			set
			{
				if (TipoDeCobrancaDeFrete == value) return;
				Nota.ModalidadeFrete = value;
				NotifyPropertyChanged(nameof(TipoDeCobrancaDeFrete));
			}
		}

		/// <summary>
		/// Returns null when the note has no coupon list, and the sum of the linked coupon values
		/// otherwise.
		/// </summary>
		public decimal? ValorTotalDosCuponsFiscaisAcobertados => Nota.CuponsFiscaisAcobertados?.Sum(c => c.Valor);

		public string TextoAprovacaoDeCompraSemOrdem
		{
			get
			{
				// The approval state is checked in the order approved, rejected, pending. Any
				// other state returns null, just like a note with no approval record.
				if (Nota.AprovacaoDeCompraSemOrdem == null) return null;
				if (Nota.AprovacaoDeCompraSemOrdem.IsAprovada) return $"Compra sem ordem aprovada por {Nota.AprovacaoDeCompraSemOrdem.NomeDoUsuarioAvaliador} em {Nota.AprovacaoDeCompraSemOrdem.DataDaAvaliacao:dd/MM/yyyy HH:mm} h";
				if (Nota.AprovacaoDeCompraSemOrdem.IsIndeferida) return $"Compra sem ordem indeferida por {Nota.AprovacaoDeCompraSemOrdem.NomeDoUsuarioAvaliador} em {Nota.AprovacaoDeCompraSemOrdem.DataDaAvaliacao:dd/MM/yyyy HH:mm} h";
				if (Nota.AprovacaoDeCompraSemOrdem.IsPendente) return $"Compra sem ordem lançada por {Nota.AprovacaoDeCompraSemOrdem.NomeDoUsuarioSolicitante} em {Nota.AprovacaoDeCompraSemOrdem.DataDaSolicitacao:dd/MM/yyyy HH:mm} h pendente de aprovação";
				return null;
			}
		}

		public ExtendedBindingList<LookupItem> AnosAgricolas
		{
			get
			{
				var anos = Cache.AnoAgricolaCache.AnosAgricolasAtivos;
				// AnosAgricolas, Empresas, Fornecedores and Remetentes build a new list from the
				// cache on every read, so items added to a returned list are not kept.
				return new ExtendedBindingList<LookupItem>(new LookupItemsFactory().Cria(anos));
			}
		}

		public ExtendedBindingList<LookupItem> Empresas
		{
			get
			{
				var empresas = Cache.EmpresaCache.EmpresasAtivas.OrderBy(e => e.Nome).ToList();
				return new ExtendedBindingList<LookupItem>(new LookupItemsFactory().CriaComNomeFantasia(empresas));
			}
		}

		public ExtendedBindingList<LookupItem> Fornecedores
		{
			get
			{
				var l = new ExtendedBindingList<LookupItem>();
				foreach (var fornecedor in Cache.ClienteFornecedorCache.FornecedoresAtivos)
				{
					var item = new LookupItem(fornecedor.Id, fornecedor.Nome + " - CNPJ/CPF: " + fornecedor.CpfCnpjFormatado + " - IE: " + fornecedor.InscricaoEstadual);
					l.AddItem(item);
				}
				return l;
			}
		}

		public ExtendedBindingList<InscricaoEstadualDTO> InscricoesEstaduais
		{
			get
			{
				// The list is loaded once per company. It holds the active registrations of the
				// note's company and of that company's IdEmpresaPrincipal, ordered by number.
				if (inscricoesEstaduais.Any()) return inscricoesEstaduais;
				var empresa = Cache.EmpresaCache.Consulta(Nota.Empresa?.Id);
				var iesMatriz = CacheLocal.InscricoesEstaduais.Where(i => i.Ativa && (i.IdEmpresa == Nota.Empresa?.Id || (empresa != null && i.IdEmpresa == empresa.IdEmpresaPrincipal)));
				// With IRPF on, registrations linked to a main rural property are preferred. If
				// none has one, the unfiltered list is kept so the user still has a choice.
				if (IsIrpfAtivado) iesMatriz = iesMatriz.Any(i => i.IdImovelPrincipal.HasValue) ? iesMatriz.Where(i => i.IdImovelPrincipal.HasValue) : iesMatriz;
				iesMatriz = iesMatriz.OrderBy(i => i.Numero);
				inscricoesEstaduais.Replace(iesMatriz.ToList());
				return inscricoesEstaduais;
			}
		}

		public ExtendedBindingList<LookupItem> UnidadesDeNegocio
		{
			get
			{
				if (unidadesDeNegocio != null) return unidadesDeNegocio;
				var l = new LookupItemsFactory().Cria(Cache.UnidadeDeNegocioCache.UnidadesMaes);
				unidadesDeNegocio = new ExtendedBindingList<LookupItem>(l);
				return unidadesDeNegocio;
			}
		}

		public List<string> OpcoesDaTag1
		{
			get
			{
				// Returns null when no tag is associated. Otherwise the first option is an empty
				// string, which lets the user leave the tag blank.
				if (!IsTag1Visivel) return null;
				var associacao = Cache.TagCache.ConsultaTagAssociada("Notas fiscais de fornecedores - Tag 1");
				var opcoes = new List<string> {string.Empty};
				opcoes.AddRange(associacao.Valores.Select(v => v.Valor));
				return opcoes;
			}
		}

		public List<TipoDeEntradaVO> TiposDeEntradas
		{
			get
			{
				var tiposHabilitados = Cache.ParametroDeSistemaCache.ValorDeParametroAsIntList("TIPOS_DE_ENTRADAS");
				// Only entry types whose id is listed in the TIPOS_DE_ENTRADAS parameter are
				// offered, in the order of TipoDeEntradaVO.Tipos.
				return TipoDeEntradaVO.Tipos.Where(t => tiposHabilitados.Contains(t.Id)).ToList();
			}
		}

		public List<DocumentoFiscalIcmsVO> DocumentosFiscaisIcms => DocumentoFiscalIcmsVO.Documentos();

		public ExtendedBindingList<LookupItem> Remetentes
		{
			get
			{
				var l = new ExtendedBindingList<LookupItem>();
				foreach (var fornecedor in Cache.ClienteFornecedorCache.ClientesFornecedoresAtivos)
				{
					var item = new LookupItem(fornecedor.Id, fornecedor.Nome + " - CNPJ/CPF: " + fornecedor.CpfCnpjFormatado + " - IE: " + fornecedor.InscricaoEstadual);
					l.AddItem(item);
				}
				return l;
			}
		}

		public List<ModalidadeFreteVO> ModalidadesDeFretes => ModalidadeFreteVO.Modalidades();

		public List<TipoDeCobrancaDeFreteVO> TiposDeCobrancaDeFretes => TipoDeCobrancaDeFreteVO.Tipos();

		public List<string> PadroesParaDataDeEntrada => Constants.Constants.PadroesParaDataDeEntrada.Valores;
		/// <summary>
		/// This user preference chooses which supplier field becomes the search text in the two
		/// fleet-order imports. It defaults to "Razão Social do Fornecedor".
		/// </summary>
		private string opcaoDeBuscaDeOrdensDeCompra => Login.GetPreferencia("OrdensDeCompraDORNEVOOpcaoDeBusca", "Razão Social do Fornecedor");
		/// <summary>
		/// These flags are recomputed on every read from the login permissions and cached system
		/// parameters. IsModoConsulta is the exception: the constructor fixes it.
		/// </summary>
		public bool IsDiferencaDePesoPermitida => Login.PodeAcessar(674);
		public bool IsDiferencaDePrecoPermitida => Login.PodeAcessar(714);
		public bool IsModoConsulta { get; }
		public bool IsVerificacaoDeOrdemDeCompraHabilitada => Login.PodeAcessar(122);
		public bool IsContabilizacaoPermitida => Login.PodeAcessar(223);
		public bool IsNotaDeDebitoVisivel => Nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveis;
		/// <summary>
		/// The supplier is locked once the note has integrations with accounts payable. The company
		/// is locked once ValorIntegrado is nonzero, which SalvaNota sets to the net value after
		/// posting.
		/// </summary>
		public bool IsFornecedorHabilitado => !IsModoConsulta && !Nota.IsPossuiIntegracoesComContasAPagar;
		public bool IsEmpresaHabilitada => !IsModoConsulta && Nota.ValorIntegrado == 0;
		public bool IsAnoAgricolaVisivel => Cache.ParametroDeSistemaCache.IsVerticalAgricola;
		public bool IsNaturezaDaOperacaoVisivel => !string.IsNullOrEmpty(Nota.NaturezaDaOperacao);
		/// <summary>
		/// The access key is shown when one is already stored, when the document is CT-e 57, or
		/// when the system runs in the services vertical.
		/// </summary>
		public bool IsChaveDeAcessoVisivel => !string.IsNullOrEmpty(Nota.ChaveDeAcesso) || Nota.CodigoDocumentoFiscalIcms == DocumentoFiscalIcmsVO.ConhecimentoDeTransporteEletronicoCTe57.Codigo || Cache.ParametroDeSistemaCache.IsVerticalServicos;
		/// <summary>
		/// In the agricultural vertical the key is read-only unless the document is CT-e 57.
		/// </summary>
		public bool IsChaveDeAcessoReadOnly => Nota.CodigoDocumentoFiscalIcms != DocumentoFiscalIcmsVO.ConhecimentoDeTransporteEletronicoCTe57.Codigo && Cache.ParametroDeSistemaCache.IsVerticalAgricola;
		public bool IsUnidadeDeNegocioVisivel => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("CLASSIFICAR_TITULOS_POR_UNIDADE_DE_NEGOCIO");
		public bool IsPesagemVisivel => CacheLocal.Balancas.Any();
		public bool IsCustomizacaoFrotas => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS");
		public string Vertical => Cache.ParametroDeSistemaCache.ValorDeParametro("VERTICAL");

		public string PadraoParaDataDeEntrada
		{
			// This is the user's preference, defaulting to the system parameter. The DataDeEmissao
			// setter compares it with "Data de emissão" to decide whether the entry date follows
			// the issue date.
			get => Login.GetPreferencia("NotasFiscaisDeFornecedoresPadraoParaDataDeEntrada", Cache.ParametroDeSistemaCache.PadraoParaDataDeEntrada);

			set
			{
				if (string.Equals(PadraoParaDataDeEntrada, value, StringComparison.Ordinal)) return;
				Login.SetPreferencia("NotasFiscaisDeFornecedoresPadraoParaDataDeEntrada", value);
				NotifyPropertyChanged(nameof(PadraoParaDataDeEntrada));
			}
		}

		public bool IsTag1Visivel => Cache.TagCache.ConsultaAssociacao("Notas fiscais de fornecedores - Tag 1") != null;
		/// <summary>
		/// The property pattern is true only when an association exists and is marked Obrigatorio.
		/// A missing association counts as not mandatory.
		/// </summary>
		public bool IsTag1Obrigatoria => Cache.TagCache.ConsultaAssociacao("Notas fiscais de fornecedores - Tag 1") is {Obrigatorio: true};
		public bool IsPermitidoVincularNFaFornecedorDeOSDiferente => Login.PodeAcessar(734);
		public bool IsRebateVisivel => IsCustomizacaoFrotas;
		public bool IsReembolsoVisivel => Nota.TipoDeEntrada != null && (Nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas || Nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveis);
		public bool IsDestinoVisivel => Nota.TipoDeEntrada == TipoDeEntradaVO.Compra || Nota.TipoDeEntrada == TipoDeEntradaVO.OutrasEntradas || Nota.TipoDeEntrada == TipoDeEntradaVO.Bonificacao ||
		                                Nota.TipoDeEntrada == TipoDeEntradaVO.DevolucaoDeVenda || Nota.TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferencia ||
		                                Nota.TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferenciaContabilizavel;
		public bool IsNumeroDoPedidoVisivel => Nota.TipoDeEntrada == TipoDeEntradaVO.CompraGestaoDeFrotas || Nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas;
		/// <summary>
		/// The order-id field is shown exactly when the order-number field is hidden, so one of the
		/// two is always visible.
		/// </summary>
		public bool IsIdOrdemDeCompraVisivel => !IsNumeroDoPedidoVisivel;
		public bool IsBloquearFornecedoresSemCnpjCpf => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("BLOQUEAR_FORNECEDORES_SEM_CNPJ_CPF");
		public bool IsNFsReferenciadasVisiveis => Nota.TipoDeEntrada == TipoDeEntradaVO.DevolucaoDeVenda;
		public bool IsDocumentoFiscalIcmsVisivel => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("SPED_FISCAL_ICMS_IPI_ATIVADO");
		public bool IsRemetenteVisivel => Nota.CodigoDocumentoFiscalIcms == DocumentoFiscalIcmsVO.ConhecimentoDeTransporteEletronicoCTe57.Codigo;

		public bool IsModalidadeFreteVisivel
		{
			get
			{
				// The freight modality field needs the SPED parameter on and one of these
				// goods-invoice codes. A code in neither this list nor the one in
				// IsTipoDeCobrancaDeFreteVisivel shows neither freight field.
				var documentosComModalidadeDeFrete = new List<string> {
					DocumentoFiscalIcmsVO.NotaFiscal01.Codigo,
					DocumentoFiscalIcmsVO.NotaFiscalAvulsa1B.Codigo,
					DocumentoFiscalIcmsVO.NotaFiscalDeProdutor04.Codigo,
					DocumentoFiscalIcmsVO.NotaFiscalEletronicaNFe55.Codigo,
					DocumentoFiscalIcmsVO.NotaFiscalEletronicaParaConsumidorFinalNFCe65.Codigo
				};
				return Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("SPED_FISCAL_ICMS_IPI_ATIVADO") && documentosComModalidadeDeFrete.Contains(CodigoDocumentoFiscalIcms);
			}
		}

		public bool IsTipoDeCobrancaDeFreteVisivel
		{
			get
			{
				// The freight charge type field needs the SPED parameter on and one of these
				// transport-document codes. CT-e 57 is in this list, so choosing it also shows the
				// sender.
				var documentosComTipoDeFrete = new List<string> {
					DocumentoFiscalIcmsVO.NotaFiscalDeServicoDeTransporte07.Codigo,
					DocumentoFiscalIcmsVO.ConhecimentoDeTransporteRodoviarioDeCargas08.Codigo,
					DocumentoFiscalIcmsVO.ConhecimentoDeTransporteDeCargasAvulso8B.Codigo,
					DocumentoFiscalIcmsVO.ConhecimentoDeTransporteAquaviarioDeCargas09.Codigo,
					DocumentoFiscalIcmsVO.ConhecimentoAereo10.Codigo,
					DocumentoFiscalIcmsVO.ConhecimentoDeTransporteFerroviarioDeCargas11.Codigo,
					DocumentoFiscalIcmsVO.ConhecimentoDeTransporteMultimodalDeCargas26.Codigo,
					DocumentoFiscalIcmsVO.NotaFiscalDeTransporteFerroviarioDeCargas27.Codigo,
					DocumentoFiscalIcmsVO.ConhecimentoDeTransporteEletronicoCTe57.Codigo,
					DocumentoFiscalIcmsVO.ConhecimentoDeTransporteEletronicoCTeOs67.Codigo,
					DocumentoFiscalIcmsVO.BilheteDePassagemEletronicoBPe63.Codigo
				};
				return Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("SPED_FISCAL_ICMS_IPI_ATIVADO") && documentosComTipoDeFrete.Contains(CodigoDocumentoFiscalIcms);
			}
		}

		public bool IsIrpfAtivado => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("IRPF_ATIVADO");
		public bool IsPermitirDestinatarioDaNfDiferenteDaOc => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("PERMITIR_DESTINATARIO_DA_NF_DIFERENTE_DA_OC");
		public bool IsCuponsFiscaisReferenciadosVisivel => Nota.TipoDeEntrada == TipoDeEntradaVO.AcobertamentoDeCF;
		public bool IsAprovacaoDeCompraSemOrdemVisivel => Nota.AprovacaoDeCompraSemOrdem != null;
		public bool IsPermitidoAlterarDataDeEntrada => Login.PodeAcessar(1271);
		public bool IsPermitidoDefinirPreferenciaDeDataDeEntrada => Login.PodeAcessar(1272);

		public ClienteFornecedorDTO Fornecedor
		{
			get
			{
				// A lookup that returns null is not cached, so each read queries the cache again
				// until the supplier is found.
				if (fornecedor != null) return fornecedor;
				fornecedor = Cache.ClienteFornecedorCache.Consulta(Nota.IdFornecedor);
				return fornecedor;
			}
		}

		public InscricaoEstadualDTO InscricaoEstadual
		{
			get
			{
				try
				{
					if (inscricaoEstadual != null) return inscricaoEstadual;
					view.showWaitCursor();
					// Only active registrations match, so a note whose registration was
					// deactivated gets null here. Any exception is shown, and the last cached
					// value is returned; the finally block always restores the default cursor.
					inscricaoEstadual = CacheLocal.InscricoesEstaduais.FirstOrDefault(i => i.Id == Nota.IdInscricaoEstadual && i.Ativa);
					return inscricaoEstadual;
				}
				catch (Exception ex)
				{
					view.showMessage(ex);
					return inscricaoEstadual;
				}
				finally
				{
					view.showDefaultCursor();
				}
			}
		}

		public ClienteFornecedorDTO Remetente
		{
			get
			{
				if (remetente != null) return remetente;
				remetente = Cache.ClienteFornecedorCache.Consulta(Nota.IdRemetente);
				return remetente;
			}
		}

		public PesagemDTO Pesagem
		{
			get
			{
				try
				{
					// A cached weighing is returned without a service call. A note without a
					// weighing id returns null before the wait cursor is shown.
					if (pesagem != null) return pesagem;
					if (!Nota.IdPesagem.HasValue)
					{
						pesagem = null;
						return pesagem;
					}
					view.showWaitCursor();
					// A failed service call shows the error and leaves pesagem null, so the
					// IdPesagem setter then clears the description.
					pesagem = Services.Estoques2.ConsultaPesagem(Login.SessionId, Nota.IdPesagem.Value);

					return pesagem;
				}
				catch (Exception ex)
				{
					view.showMessage(ex);
					pesagem = null;
					return pesagem;
				}
				finally
				{
					view.showDefaultCursor();
				}
			}
		}

		public NotaFiscalDeCompraViewModel(INotaFiscalDeCompraView view, NotaFiscalDeCompraDTO nota, bool isModoConsulta)
		{
			this.view = view;
			// The note must be assigned first, because the year logic below reads Nota.
			Nota = nota;
			IsModoConsulta = isModoConsulta;
			AnoAgricola = new AnoAgricolaDTO();
			// In the "Agrícola" vertical, a note with no year gets the user's last year (the
			// ID_ANO_AGRICOLA preference, saved by SalvaNota) if that year is still active.
			// Otherwise it gets the current year. If neither exists, construction fails with an
			// exception.
			if (Vertical == "Agrícola" && Nota.IdAnoAgricola == 0)
			{
				var idAnoAgricola = Login.GetPreferenciaAsInt("ID_ANO_AGRICOLA", 0);
				var ano = Cache.AnoAgricolaCache.AnosAgricolasAtivos.FirstOrDefault(a => a.Id == idAnoAgricola) ?? Cache.AnoAgricolaCache.AnoAgricolaAtual;
				if (ano == null) throw new Exception("Ano atual não definido. Utilize a tela de parâmetros do sistema para definir!");
				Nota.IdAnoAgricola = ano.Id;
				Nota.NomeDoAnoAgricola = ano.AnoFormatado;
				NotifyPropertyChanged(nameof(NomeDoAnoAgricola));
			}

			// Only unsaved notes (Id 0) are recalculated on opening. Saved notes keep the totals
			// they were loaded with.
			if (Nota.Id == 0) Calcula();
		}

		/// <summary>
		/// Posts the note as an integration request, without the validations that SalvaNota runs
		/// and without copying an id or timestamp back. On success the view closes with true; on
		/// failure the error is shown and the view stays open.
		/// </summary>
		public void SalvaNotaIntegracao()
		{
			try
			{
				// Dates are sent as UTC through ToUtc. InformacoesAdicionaisFisco is always sent
				// as null.
				var nota = new NotaFiscalDeEntradaIntegracaoRequestDTO {
					ChaveDeAcesso = Nota.ChaveDeAcesso,
					CodigoDocumentoFiscalIcms = Nota.CodigoDocumentoFiscalIcms,
					DataDeEmissao = Nota.DataDeEmissao.ToUtc(),
					DataDeEntrada = Nota.DataDeEntrada.ToUtc(),
					DataDeVencimento = Nota.DataDeVencimento?.ToUtc(),
					IdAnoAgricola = Nota.IdAnoAgricola,
					IdEmpresa = Nota.Empresa.Id,
					IdFornecedor = Nota.IdFornecedor,
					IdInscricaoEstadual = Nota.IdInscricaoEstadual,
					IdNota = Nota.Id,
					IdPesagem = Nota.IdPesagem,
					IdTipoDeEntrada = Nota.IdTipoDeEntrada,
					IdUnidadeDeNegocio = Nota.IdUnidadeDeNegocio,
					InformacoesAdicionaisFisco = null,
					InformacoesComplementares = Nota.InformacoesComplementares,
					ModalidadeFrete = Nota.ModalidadeFrete,
					NaturezaDaOperacao = Nota.NaturezaDaOperacao,
					NumeroNotaFiscal = Nota.NumeroNotaFiscal,
					Observacao = Nota.Observacao,
					SerieNotaFiscal = Nota.SerieNotaFiscal,
					ValorDoDesconto = Nota.ValorDoDesconto,
					ValorLiquido = Nota.ValorLiquido,
					ValorTotalDosProdutos = Nota.ValorTotalDosProdutos,
				};

				nota.Itens = new List<NotaFiscalDeEntradaIntegracaoRequestDTO.ItemDTO>();
				foreach (var item in Nota.Itens)
				{
					// Each tax block (ICMS, ICMS-ST, PIS, PIS-ST, COFINS, COFINS-ST, IPI) is sent
					// only when its value is nonzero; only the value is sent for IPI. The
					// purchase-order and fixed-asset blocks are sent only when the item has those
					// links. QuantidadeLiquida is the quantity minus the discounted quantity, so
					// 100 with 2.5 discounted sends 97.5.
					var itemInt = new NotaFiscalDeEntradaIntegracaoRequestDTO.ItemDTO {
						IdItem = item.Id,
						Destino = item.Destino,
						IdLocalDeArmazenagem = item.IdLocalDeArmazenagem,
						ProdutoOuServico = new NotaFiscalDeEntradaIntegracaoRequestDTO.ProdutoDTO {
							IdLote = item.Lote?.Id,
							Quantidade = item.Quantidade,
							Valor = item.Valor,
							IdItemDeEstoque = item.IdItem,
							IdUnidade = item.IdUnidade,
							CodigoNcmDoProduto = item.CodigoNcmDoProduto,
							Cest = item.Cest,
							GTINDoProduto = item.GTINDoProduto,
							ValorFrete = item.ValorFrete,
							CodigoExcecaoIpiDoProduto = item.CodigoExcecaoIpiDoProduto,
							Discriminacao = item.Especificacoes,
							ValorSeguro = item.ValorSeguro,
							ValorOutrasDespesas = item.ValorOutrasDespesas,
							ValorFinalLiquido = item.ValorFinalLiquido,
							ValorRateioFrete = item.ValorRateioFrete,
							QuantidadeDescontos = item.QuantidadeDescontos,
							ValorDesconto = item.ValorDesconto,
							IdLaudoDeQualidade = item.IdClassificacaoDeProduto,
							OrigemMercadoria = item.OrigemMercadoria,
							ValorLiquido = item.ValorLiquido,
							ValorAcrescimosEDescontos = item.ValorAcrescimosEDescontos,
							CodigoDoProdutoDoFornecedor = item.CodigoDoProduto,
							MesDeReferencia = item.MesDeReferencia != null
								? new NotaFiscalDeEntradaIntegracaoRequestDTO.MesDeReferenciaDTO {
									Ano = item.MesDeReferencia.Ano,
									Mes = item.MesDeReferencia.Mes
								}
								: null,
							QuantidadeLiquida = item.Quantidade - item.QuantidadeDescontos,
							ValorUnitario = item.ValorUnitario,
						},
						OrdemDeCompra = item.IdItemDeOrdemDeCompra != null
							? new NotaFiscalDeEntradaIntegracaoRequestDTO.OrdemDeCompraDTO {
								NumeroDoPedido = item.NumeroDoPedido,
								IdUnidadeDeMedida = item.IdUnidadeDeMedidaDaOrdemDeCompra ?? 0,
								IdMoeda = item.IdMoedaDaOrdemDeCompra ?? 0,
								IdItemDaOrdem = item.IdItemDeOrdemDeCompra ?? 0,
								ValorUnitarioMedio = item.ValorUnitarioMedioDaOrdemDeCompra
							}
							: null,
						Icms = item.ValorIcms != 0
							? new NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO {
								Cst = item.CstIcmsOrigem,
								Aliquota = item.AliquotaIcms,
								ValorDoTributo = item.ValorIcms,
								ValorBaseDeCalculo = item.ValorBcIcms
							}
							: null,
						IcmsSt = item.ValorIcmsSt != 0
							? new NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO {
								Aliquota = item.AliquotaIcmsSt,
								ValorBaseDeCalculo = item.ValorBcIcmsSt,
								ValorDoTributo = item.ValorIcmsSt
							}
							: null,
						Pis = item.ValorPis != 0
							? new NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO {
								Cst = item.CstPis,
								Aliquota = item.AliquotaPis,
								ValorDoTributo = item.ValorPis,
								ValorBaseDeCalculo = item.ValorBcPis
							}
							: null,
						PisSt = item.ValorPisSt != 0
							? new NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO {
								Aliquota = item.AliquotaPisSt,
								ValorBaseDeCalculo = item.ValorBcPisSt,
								ValorDoTributo = item.ValorPisSt
							}
							: null,
						Cofins = item.ValorCofins != 0
							? new NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO {
								Cst = item.CstCofins,
								Aliquota = item.AliquotaCofins,
								ValorDoTributo = item.ValorCofins,
								ValorBaseDeCalculo = item.ValorBcCofins
							}
							: null,
						CofinsSt = item.ValorCofinsSt != 0
							? new NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO {
								Aliquota = item.AliquotaCofinsSt,
								ValorBaseDeCalculo = item.ValorBcCofinsSt,
								ValorDoTributo = item.ValorCofinsSt
							}
							: null,
						Ipi = item.ValorIpi != 0
							? new NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO {
								ValorDoTributo = item.ValorIpi
							}
							: null,
						ManutencaoDeImobilizado = item.ItemDeImobilizado != null
							? new NotaFiscalDeEntradaIntegracaoRequestDTO.ManutencaoDeImobilizadoDTO {
								Especialidade = item.ItemDeImobilizado.Especialidade,
								IdItemDeImobilizado = item.ItemDeImobilizado.Id,
								LeituraHorimetro = item.ItemDeImobilizado.LeituraHorimetro
							}
							: null
					};

					// Each classification line becomes one debit entry. An item without a
					// classification, or with no lines, is sent with Debitos left null.
					if (item.ClassificacaoContabil != null && item.ClassificacaoContabil.Itens.Any())
					{
						itemInt.Debitos = new List<NotaFiscalDeEntradaIntegracaoRequestDTO.PartidaContabilDTO>();
						foreach (var classificacao in item.ClassificacaoContabil.Itens)
						{
							var part = new NotaFiscalDeEntradaIntegracaoRequestDTO.PartidaContabilDTO {
								Valor = classificacao.Valor,
								IdCentroDeCustos = classificacao.IdCentroDeCustos,
								IdClienteFornecedor = classificacao.IdClienteFornecedor,
								IdContaContabil = classificacao.IdContaContabil,
								IdImovelRural = classificacao.IdImovelRural,
								IdUnidadeDeNegocio = classificacao.IdUnidadeDeNegocio
							};
							itemInt.Debitos.Add(part);
						}
					}

					nota.Itens.Add(itemInt);
				}

				// Withholdings with a zero value are skipped. Every sent withholding carries the
				// note-wide base of calculation, not a base of its own.
				nota.Retencoes = new List<NotaFiscalDeEntradaIntegracaoRequestDTO.RetencaoDTO>();
				if (Nota.Retencoes != null && Nota.Retencoes.Itens.Any())
				{
					foreach (var item in Nota.Retencoes.Itens)
					{
						if (item.Valor == 0) continue;
						var ret = new NotaFiscalDeEntradaIntegracaoRequestDTO.RetencaoDTO {
							Percentagem = item.Percentagem,
							NomeDoImposto = item.NomeDoImposto,
							ValorDaBaseDeCalculo = Nota.Retencoes.ValorDaBaseDeCalculo,
							ValorDaRetencao = item.Valor
						};
						nota.Retencoes.Add(ret);
					}
				}

				// The coupon id list is always sent, and it is empty when nothing is covered.
				nota.IdsCuponsFiscaisAcobertados = new List<int>();
				if (Nota.CuponsFiscaisAcobertados != null && Nota.CuponsFiscaisAcobertados.Any())
				{
					foreach (var cf in Nota.CuponsFiscaisAcobertados)
					{
						nota.IdsCuponsFiscaisAcobertados.Add(cf.Id);
					}
				}

				view.showWaitCursor();
				// The returned identifier is not read. Any exception from the post skips Fecha and
				// shows the error instead.
				RestClient.Post<IdentificadorDTO>("IntegracaoAPI/NotasFiscaisDeEntrada/SalvaNota", nota);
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

		public void SalvaNota()
		{
			try
			{
				// The validations stop at the first one that returns false. The three void
				// validators after them throw instead, and the catch turns that into a message.
				// verificaOrdemDeCompra may attach a pending approval protocol to the note, so it
				// must run before the post.
				if (!verificaOrdemDeCompra()) return;
				if (!validaDatas()) return;
				if (!validaPeso()) return;
				if (!validaPrecosContraOrdemDeCompra()) return;
				validaChaveDeAcesso();
				validaTag1();
				validaCuponsFiscaisAcobertados();
				// A discount needs a credit classification. If the user cancels that dialog,
				// classificaDesconto returns null and the save stops.
				if (Nota.ValorDoDesconto > 0)
				{
					Nota.ClassificacaoContabilDoDesconto = classificaDesconto();
					if (Nota.ClassificacaoContabilDoDesconto == null) return;
				}
				// A bonus entry needs its own credit classification, and cancelling that dialog
				// also aborts the save.
				if (Nota.TipoDeEntrada == TipoDeEntradaVO.Bonificacao)
				{
					Nota.ClassificacaoContabilDoCredito = classificaBonificacao();
					if (Nota.ClassificacaoContabilDoCredito == null) return;
				}
				// The note is marked "Sim" only when the classified value equals the net value
				// exactly. A difference of even one cent gives "Não".
				Nota.Contabilizada = Nota.ValorClassificado == Nota.ValorLiquido ? "Sim" : "Não";
				view.showWaitCursor();
				var notaSalva = RestClient.Post<NotaFiscalDeCompraDTO>("ComprasAPI/NotasFiscaisDeEntrada/SalvaNota", Nota);
				// The saved Id and TimeStamp are copied back, so a later save of this same note
				// targets the stored record.
				Nota.Id = notaSalva.Id;
				Nota.TimeStamp = notaSalva.TimeStamp;
				Nota.ValorIntegrado = Nota.ValorLiquido;
				// A driver name and plate combination not yet in the local driver list is added to
				// it, so later lookups can find it.
				if (Nota.ConhecimentoDeTransporte != null)
				{
					var motorista = CacheLocal.Motoristas.Where(m => m.Nome == Nota.ConhecimentoDeTransporte.NomeDoMotorista && m.Placa1 == Nota.ConhecimentoDeTransporte.PlacaDoVeiculo1 && m.Placa2 == Nota.ConhecimentoDeTransporte.PlacaDoVeiculo2).SingleOrDefault();
					if (motorista == null)
					{
						motorista = new MotoristaDTO {
							Nome = Nota.ConhecimentoDeTransporte.NomeDoMotorista,
							Placa1 = Nota.ConhecimentoDeTransporte.PlacaDoVeiculo1,
							Placa2 = Nota.ConhecimentoDeTransporte.PlacaDoVeiculo2
						};
						CacheLocal.Motoristas.Add(motorista);
					}
				}

				// These preferences store the last issue date, supplier, company, entry type and
				// agricultural year, for the next note and for the constructor's year choice.
				Login.SetPreferencia("NotasFiscaisDeFornecedoresDataDeEmissao", Nota.DataDeEmissao.Date);
				Login.SetPreferencia("ID_FORNECEDOR", Nota.IdFornecedor);
				Login.SetPreferencia("ID_EMPRESA", Nota.Empresa?.Id);
				Login.SetPreferencia("NotasFiscaisDeFornecedoresIdTipoDeEntrada", Nota.IdTipoDeEntrada);
				if (Nota.IdAnoAgricola != 0) Login.SetPreferencia("ID_ANO_AGRICOLA", Nota.IdAnoAgricola);
				// The freight account and cost center are remembered only when the freight is
				// classified and at least one item does not go to stock. Both are taken from the
				// freight's first classification line, which criaConhecimento reuses later.
				if (Nota.ConhecimentoDeTransporte != null && Nota.ConhecimentoDeTransporte.ValorClassificado > 0)
				{
					if (Nota.Itens.Any(i => i.Destino != "Estoque"))
					{
						var classificacao = Nota.ConhecimentoDeTransporte.ClassificacaoContabil.Itens[0];
						Login.SetPreferencia("FreteDeCompraIdContaContabil", classificacao.IdContaContabil);
						Login.SetPreferencia("FreteDeCompraIdCentroDeCusto", classificacao.IdCentroDeCustos);
					}
				}
				view.Fecha(true);
			}
			catch (Exception ex)
			{
				// An error whose message contains "DEADLOCK", in any letter case, shows a retry
				// message instead of the raw exception.
				if (ex.Message.ToUpper().Contains("DEADLOCK"))
					view.showMessage("Não foi possível completar a transação porque o sistema está recalculando os custos médios do estoque. Por favor, aguardo alguns segundos e tente novamente!");
				else
					view.showMessage(ex);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}

		public void CarregaPesagens()
		{
			try
			{
				view.showWaitCursor();
				// Fetches the reception weighings that still have a balance to link and rebuilds
				// the Pesagens lookup from them. On failure the previous items stay in place.
				sumariosDePesagens = Services.Estoques2.ListaPesagensDeRecepcaoComSaldoAVincular(Login.SessionId);
				var l = new LookupItemsFactory().Cria(sumariosDePesagens, false);
				Pesagens.Replace(l);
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

		public void SelecionaCuponsFiscais()
		{
			try
			{
				// Queries coupons not yet covered, passing the company id (0 when there is none),
				// the supplier, the entry date and this note's id. The selection dialog opens with
				// the currently linked ids already checked, and a null result means the user
				// cancelled, so nothing changes.
				var cupons = RestClient.Get<NotasFiscaisDeEntradaDTO>("ComprasAPI/NotasFiscaisDeEntrada/CuponsFiscaisNaoAcobertados", Nota.Empresa?.Id ?? 0, Nota.IdFornecedor, Nota.DataDeEntrada, Nota.Id);
				cupons.Denormaliza();
				var idsCuponsSelecionados = Nota.CuponsFiscaisAcobertados == null ? new List<int>() : Nota.CuponsFiscaisAcobertados.Select(c => c.Id).ToList();
				var cuponsSelecionados = view.SelecionaNotasFiscaisDeEntrada(cupons, idsCuponsSelecionados);
				if (cuponsSelecionados == null) return;
				if (Nota.CuponsFiscaisAcobertados == null) Nota.CuponsFiscaisAcobertados = new List<NotaFiscalDeCompraDTO.CupomFiscalAcobertadoDTO>();
				// Linked coupons that the user unchecked are removed before the new ones are
				// added.
				Nota.CuponsFiscaisAcobertados.RemoveAll(c => cuponsSelecionados.All(s => s.Id != c.Id));
				foreach (var cupomSelecionado in cuponsSelecionados)
				{
					// Coupons already linked are skipped, so selecting again only adds new ones.
					// Coupons deselected in the dialog were removed above.
					if (Nota.CuponsFiscaisAcobertados.Any(c => c.Id == cupomSelecionado.Id)) continue;
					// Each new coupon records the note's current Id, which is still 0 for a note
					// that has never been saved.
					var cupom = new NotaFiscalDeCompraDTO.CupomFiscalAcobertadoDTO {
						Id = cupomSelecionado.Id,
						IdNotaMae = Nota.Id,
						Numero = cupomSelecionado.NumeroNotaFiscal,
						Valor = cupomSelecionado.ValorLiquido
					};
					Nota.CuponsFiscaisAcobertados.Add(cupom);
				}
				NotifyPropertyChanged(nameof(ValorTotalDosCuponsFiscaisAcobertados));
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

		public void IncluiItem()
		{
			try
			{
				if (IsModoConsulta) return;
				// A new item's destination comes from the user's last choice (defaulting to
				// "Estoque"), but only when the entry type shows the destination field. The last
				// storage location is applied only when that destination is "Estoque".
				var destino = IsDestinoVisivel ? Login.GetPreferencia("DESTINO_DE_COMPRA", "Estoque") : null;
				var id = Login.GetPreferenciaAsInt("ID_LOCAL_DE_ARMAZENAGEM", (int?) null);
				var local = destino == "Estoque" ? Cache.LocalDeArmazenagemCache.Consulta(id) : null;
				var item = new NotaFiscalDeCompraDTO.ItemDTO {
					ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(Nota.Empresa?.Id ?? 0, IsIrpfAtivado ? InscricaoEstadual?.IdImovelPrincipal : null),
					Destino = destino,
					IdLocalDeArmazenagem = local?.Id,
					NomeDoLocalDeArmazenagem = local?.Nome
				};
				// The item joins the note only if the edit dialog returns true. Its location and
				// destination are then saved as defaults for the next new item.
				if (!view.EditaItem(Nota, item, false)) return;
				Nota.Itens.Add(item);
				Calcula();
				NotifyPropertyChanged(nameof(IsNotaDeDebitoVisivel));
				Login.SetPreferencia("ID_LOCAL_DE_ARMAZENAGEM", item.IdLocalDeArmazenagem);
				Login.SetPreferencia("DESTINO_DE_COMPRA", item.Destino);
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void AlteraItem(IEnumerable<int> indices)
		{
			try
			{
				if (IsModoConsulta) return;
				ValidadorDeIndices.Valida(indices, true);
				// Only the first selected index is edited. The dialog works on a clone, which is
				// copied back only on confirmation, so cancelling leaves the original untouched.
				// An out-of-range index ends the action silently through the
				// ArgumentOutOfRangeException catch.
				var itemOriginal = Nota.Itens[indices.First()];
				var itemClonado = itemOriginal.Clona();
				if (!view.EditaItem(Nota, itemClonado, false)) return;
				NotaFiscalDeCompraDTO.ItemDTO.Copia(itemClonado, itemOriginal);
				// After an edit that sets a location, every stock-bound item still without a
				// location gets the same one. For example, three stock items imported without a
				// location all take the location chosen for the first.
				if (itemOriginal.IdLocalDeArmazenagem.HasValue)
					foreach (var item in Nota.Itens.Where(i => i.Destino == "Estoque" && !i.IdLocalDeArmazenagem.HasValue).ToList())
					{
						item.IdLocalDeArmazenagem = itemOriginal.IdLocalDeArmazenagem;
						item.NomeDoLocalDeArmazenagem = itemOriginal.NomeDoLocalDeArmazenagem;
					}
				Calcula();
				NotifyPropertyChanged(nameof(IsNotaDeDebitoVisivel));
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void ExcluiItem(IEnumerable<int> indices)
		{
			try
			{
				if (IsModoConsulta) return;
				ValidadorDeIndices.Valida(indices, true);
				// Only the first selected index is removed, even when several rows are selected.
				var itemARemover = Nota.Itens[indices.First()];
				Nota.Itens.RemoveItem(itemARemover);
				Calcula();
				NotifyPropertyChanged(nameof(IsNotaDeDebitoVisivel));
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void ConsultaItem(IEnumerable<int> indices)
		{
			try
			{
				ValidadorDeIndices.Valida(indices, true);
				var itemOriginal = Nota.Itens[indices.First()];
				// Opens the original item read-only, so no clone is needed.
				view.EditaItem(Nota, itemOriginal, true);
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void ImportaOrdemDeCompra()
		{
			if (Nota.TipoDeEntrada == null)
			{
				view.showInfo("Para esta operação, informe primeiro o tipo de entrada!");
				return;
			}
			// Fleet purchases and fleet reimbursable expenses share one import, non-reimbursable
			// fleet expenses use their own, and every other entry type imports regular
			// purchase-order items. ValorReembolsavel is notified afterwards even when the user
			// cancelled.
			if (Nota.TipoDeEntrada == TipoDeEntradaVO.CompraGestaoDeFrotas)
				importaOrdemDeCompraGestaoDeFrotas();
			else if (Nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
				importaOrdemDeCompraGestaoDeFrotas();
			else if (Nota.TipoDeEntrada == TipoDeEntradaVO.DespesasNaoReembolsaveisGestaoDeFrotas)
				importaDespesasNaoReembolsaveisGestaoDeFrotas();
			else
				importaOrdemDeCompra();
			NotifyPropertyChanged(nameof(ValorReembolsavel));
		}

		public void VinculaOrdemDeCompra(IEnumerable<int> indices)
		{
			// The fleet-customization parameter, not the entry type, decides which linking routine
			// runs.
			if (IsCustomizacaoFrotas)
				vinculaOrdemDeCompraFrotas(indices);
			else
				vinculaOrdemDeCompra(indices);
			NotifyPropertyChanged(nameof(ValorReembolsavel));
		}

		public void DesvinculaOrdemDeCompra(IEnumerable<int> indices)
		{
			try
			{
				if (IsModoConsulta) return;
				ValidadorDeIndices.Valida(indices);
				// Unlike linking, unlinking applies to every selected item. Once IdOrdemDeCompra
				// is null, validaPrecosContraOrdemDeCompra skips the item. ResetBindings refreshes
				// the grid because the item fields change without notifications.
				foreach (var item in indices.Select(i => Nota.Itens[i]))
				{
					item.IdItemDeOrdemDeCompra = null;
					item.IdOrdemDeCompra = null;
					item.IdUnidadeDeMedidaDaOrdemDeCompra = null;
					item.IdMoedaDaOrdemDeCompra = null;
					item.NumeroDoPedido = null;
					item.ValorUnitarioMedioDaOrdemDeCompra = 0;
				}
				Nota.Itens.ResetBindings();
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void VinculaImovel(IEnumerable<int> indices)
		{
			vinculaImovel(indices);
		}

		public void VinculaLocalDeArmazenagem(IEnumerable<int> indices)
		{
			try
			{
				if (IsModoConsulta) return;
				ValidadorDeIndices.Valida(indices);
				var locaisPermitidos = new ExtendedSelectableListFactory().Create(Cache.LocalDeArmazenagemCache.LocaisPermitidos, null);
				var local = view.SelecionaItem("Seleção de local de armazenagem", locaisPermitidos);
				if (local == null) return;
				// Every selected item is sent to stock at the chosen location and loses any
				// fixed-asset link. atribuiContaDebito then calls SuprimeItens on its
				// classification, because stock items are not classified by hand.
				foreach (var item in indices.Select(i => Nota.Itens[i]))
				{
					item.Destino = "Estoque";
					item.IdLocalDeArmazenagem = local.Id;
					item.NomeDoLocalDeArmazenagem = local.Caption;
					item.ItemDeImobilizado = null;
					atribuiContaDebito(item);
				}
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void VinculaItemDoImobilizado(IEnumerable<int> indices)
		{
			try
			{
				if (IsModoConsulta) return;
				ValidadorDeIndices.Valida(indices);
				var vinculoDeItemDoImobilizado = new VinculoDeItemDoImobilizadoDTO {Destino = "Manutenção corretiva de ativo fixo"};
				if (!view.VinculaItemDoImobilizado(vinculoDeItemDoImobilizado)) return;
				// Every selected item moves to the fixed-asset destination returned by the dialog
				// and loses its storage location. If the dialog is cancelled, nothing changes.
				foreach (var item in indices.Select(i => Nota.Itens[i]))
				{
					item.IdLocalDeArmazenagem = null;
					item.NomeDoLocalDeArmazenagem = string.Empty;
					item.Destino = vinculoDeItemDoImobilizado.Destino;
					item.ItemDeImobilizado = new NotaFiscalDeCompraDTO.ItemDeImobilizadoDTO {
						CodigoDeFrota = vinculoDeItemDoImobilizado.CodigoDeFrota,
						Descricao = vinculoDeItemDoImobilizado.Descricao,
						Especialidade = vinculoDeItemDoImobilizado.Especialidade,
						Id = vinculoDeItemDoImobilizado.IdItemDeImobilizado,
						LeituraHorimetro = vinculoDeItemDoImobilizado.LeituraHorimetro,
						UnidadeDeTrabalho = vinculoDeItemDoImobilizado.UnidadeDeTrabalho
					};
					atribuiContaDebito(item);
				}
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public int? ObtemImovelRural()
		{
			try
			{
				view.showWaitCursor();
				// Lists the rural properties enabled for postings for the note's company. Returns
				// null when the user cancels or when the call fails; in the second case the error
				// is shown first.
				var listaItensImoveisRurais = Services.Imobilizado.ListaImoveisHabilitadosParaLancamentos(Login.SessionId, Nota.Empresa?.Id ?? 0);
				var imoveisRurais = new ExtendedSelectableListFactory().Create(listaItensImoveisRurais.Itens, null);
				var imovel = view.SelecionaItem("Selecione o imóvel", imoveisRurais);
				return imovel?.Id;
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
				return null;
			}
			finally
			{
				view.showDefaultCursor();
			}
		}

		public void Classifica(IEnumerable<int> indices)
		{
			try
			{
				if (IsModoConsulta) return;
				ValidadorDeIndices.Valida(indices);
				var itens = Nota.ExtraiItens(indices);
				// Stock-bound items get their accounts elsewhere, so the action refuses if any
				// selected item has the "Estoque" destination.
				if (itens.Any(i => i.Destino == "Estoque"))
				{
					view.showInfo("Não é necessário classificar as compras destinadas ao estoque!");
					return;
				}
				// The dialog starts with a single line worth the sum of the selected nets. For
				// example, items of 300 and 700 open a classification of 1000.
				var valorTotal = itens.Sum(i => i.ValorLiquido);
				var classificacao = new ClassificacaoContabilDTO {
					IdEmpresa = Nota.Empresa?.Id ?? 0,
					Itens = new List<ClassificacaoContabilDTO.Item> {
						new ClassificacaoContabilDTO.Item {
							Valor = valorTotal, IdImovelRural = IsIrpfAtivado ? InscricaoEstadual?.IdImovelPrincipal : null
						}
					}
				};
				if (!view.EditaClassificacaoContabil(false, classificacao)) return;
				var factory = new ClassificacaoContabilFactory();
				// After confirmation, each selected item gets a classification built from the
				// edited one and its own net value, through ClassificacaoContabilFactory.Cria.
				foreach (var item in Nota.ExtraiItens(indices))
					item.ClassificacaoContabil = factory.Cria(classificacao, item.ValorLiquido);
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void AlteraFrete()
		{
			try
			{
				// A freight document whose payment is already authorized opens read-only through
				// ConsultaFrete instead of being edited.
				if (Nota.ConhecimentoDeTransporte is {IdAutorizacaoDePagamento: { }})
				{
					ConsultaFrete();
					return;
				}
				// A clone, or a new document from criaConhecimento, is edited and assigned only on
				// confirmation. Calcula then spreads the new freight across the items.
				var conhecimentoDeTransporte = Nota.ConhecimentoDeTransporte == null ? criaConhecimento() : Nota.ConhecimentoDeTransporte.Clona();
				if (!view.EditaConhecimentoDeTransporte(conhecimentoDeTransporte, false)) return;
				Nota.ConhecimentoDeTransporte = conhecimentoDeTransporte;
				Calcula();
				NotifyPropertyChanged(nameof(ValorTotalFrete));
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

		public void ExcluiFrete()
		{
			try
			{
				// An authorized freight cannot be removed. After removal, Calcula resets every
				// item's freight share to 0.
				if (Nota.ConhecimentoDeTransporte is {IdAutorizacaoDePagamento: { }}) throw new Exception("Operação não permitida para frete com pagamento já autorizado!");
				Nota.ConhecimentoDeTransporte = null;
				Calcula();
				NotifyPropertyChanged(nameof(ValorTotalFrete));
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void ConsultaFrete()
		{
			try
			{
				if (Nota.ConhecimentoDeTransporte == null)
				{
					view.showInfo("Não há frete relacionado a esta nota!");
					return;
				}
				// A missing classification is created for the note's company before display, so
				// the read-only dialog always has one to show.
				if (Nota.ConhecimentoDeTransporte.ClassificacaoContabil == null)
					Nota.ConhecimentoDeTransporte.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(Nota.Empresa?.Id ?? 0);
				view.EditaConhecimentoDeTransporte(Nota.ConhecimentoDeTransporte, true);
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

		public void VinculaCfopsDeEntrada()
		{
			// Runs only when TipoDeOperacao is "SAÍDA". The distinct output CFOP ids of the items
			// are fetched in one service call.
			if (Nota.TipoDeOperacao != "SAÍDA") return;
			var cfopIds = Nota.Itens
				.Where(i => i.CfopSaida != null)
				.Select(i => i.CfopSaida ?? 0)
				.Distinct()
				.ToArray();
			var cfops = Services.ContabilidadeGerencial2.ListaCfopsPorId(Login.SessionId, cfopIds);
			foreach (var item in Nota.Itens)
			{
				var cfop = cfops.Where(c => c.Id == item.CfopSaida).FirstOrDefault();
				if (cfop != null)
				{
					// The procedência pairs the supplier's state, set by IdFornecedor, with the
					// company's head-office state, set by IdEmpresa. Each item with a matching
					// CFOP takes the entry CFOP for the company's main activity and that
					// procedência, together with its three credit flags. A missing correspondent
					// clears the CFOP and sets all three flags to false, and items without a match
					// are left untouched.
					var procedencia = Constants.Constants.Procedencias.Procedencia(Nota.SiglaDoEstadoDeOrigem, Nota.SiglaDoEstadoDeDestino);
					var empresa = Cache.EmpresaCache.Consulta(Nota.Empresa?.Id);
					var cfopCorrespondente = cfop.CorrespondenteCfop(empresa?.AtividadePrincipal, procedencia);
					item.CfopEntrada = cfopCorrespondente?.Id;
					item.GeraCreditoIcms = cfopCorrespondente != null && cfopCorrespondente.GeraCreditoIcms;
					item.GeraCreditoIcmsSt = cfopCorrespondente != null && cfopCorrespondente.GeraCreditoIcmsSt;
					item.GeraCreditoIpi = cfopCorrespondente != null && cfopCorrespondente.GeraCreditoIpi;
				}
			}
		}

		public void VinculaNotaDeDebito()
		{
			try
			{
				view.showWaitCursor();
				// Lists the debit notes still to be billed for the company. The chosen note's id
				// and client name become the description shown on the form.
				var notas = Services.Servicos2.ListaNotasDeDebitoAFaturar(Login.SessionId, Nota.Empresa?.Id ?? 0);
				var nota = view.SelecionaNotaDeDebito(notas, Nota.Empresa?.Id ?? 0);
				if (nota == null) return;
				Nota.IdNotaDeDebito = nota.Id;
				Nota.DescricaoDaNotaDeDebito = $"{nota.Id} - {nota.NomeDoCliente}";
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

		public void AlteraRetencoesDeImpostos()
		{
			try
			{
				// A clone is edited and copied back only on confirmation. The suggested base is
				// the products total minus the discounts, so 1000 in products with 50 in discounts
				// suggests 950. Calcula then subtracts the new total from the net value.
				var retencoes = Nota.Retencoes.Clona();
				var provavelValorDaBaseDeCalculo = Nota.ValorTotalDosProdutos - Nota.ValorTotalDosDescontos;
				if (!view.EditaRetencoesDeImpostos(retencoes, provavelValorDaBaseDeCalculo, false)) return;
				NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO.Copia(retencoes, Nota.Retencoes);
				NotifyPropertyChanged(nameof(ValorTotalDasRetencoes));
				Calcula();
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void ConsultaRetencoesDeImpostos()
		{
			try
			{
				// Read-only display of the note's own withholdings, with a suggested base of 0.
				view.EditaRetencoesDeImpostos(Nota.Retencoes, 0, true);
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void IncluiFornecedor()
		{
			try
			{
				var contaContabilFornecedores = Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_FORNECEDORES");
				// A new supplier starts active, as a legal entity in Brazil, with the
				// parameterized supplier account and the municipality the cache returns for id 0.
				// If that municipality is missing, the action stops with an error.
				var municipio = Cache.MunicipioCache.Consulta(0) ?? throw new Exception("Município inexistente!");
				var fornecedor = new ClienteFornecedorDTO {
					Ativo = true,
					ContaContabilFornecedor = contaContabilFornecedores,
					ContasCorrentes = new List<ClienteFornecedorDTO.ContaCorrenteDTO>(),
					DadosPix = new ClienteFornecedorDTO.DadosPixDTO(),
					FormaDeCobranca = "Não especificado",
					IdContaFornecedor = contaContabilFornecedores?.Id,
					IdsCategorias = new List<int>(),
					IsFornecedor = true,
					Juridica = true,
					Municipio = municipio,
					Pais = new ClienteFornecedorDTO.PaisDTO {
						CodigoIso = PaisVO.Brasil.CodigoIso,
						CodigoRfb = PaisVO.Brasil.CodigoRfb,
						Nome = PaisVO.Brasil.Nome,
					},
				};
				view.showDefaultCursor();
				if (!view.EditaClienteFornecedor(fornecedor, false)) return;
				Fornecedores.AddItem(new LookupItem(fornecedor.Id, fornecedor.Nome + " - " + fornecedor.CpfCnpjFormatado));
				// The saved supplier is added to the cache before IdFornecedor is set, so the
				// setter's lookup finds it and copies its data onto the note.
				Cache.ClienteFornecedorCache.Adiciona(fornecedor);
				NotifyPropertyChanged(nameof(Fornecedores));
				IdFornecedor = fornecedor.Id;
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

		public void RemoveInscricaoEstadual()
		{
			// Setting 0 stores null and clears the registration number and the rural-property
			// links on the classification lines.
			IdInscricaoEstadual = 0;
		}

		public void SelecionaNotasFiscaisReferenciadas()
		{
			try
			{
				// Entry date, supplier and destination registration are required. The search then
				// covers the sales notes of that registration and client from six months before
				// the entry date up to the entry date.
				if (Nota.DataDeEntrada <= DateTime.MinValue) throw new Exception("Para esta operação é necessário informar a data de entrada!");
				if (Nota.IdFornecedor == 0) throw new Exception("Para esta operação é necessário informar o fornecedor!");
				if (Nota.IdInscricaoEstadual == null) throw new Exception("Para esta operação é necessário informar a inscrição estadual do destinatário!");
				view.showWaitCursor();
				var notas = Services.Vendas.ListaNotasFiscaisDaInscricaoClienteEPeriodo(Login.SessionId,
					Nota.IdInscricaoEstadual.Value,
					Nota.IdFornecedor,
					new PeriodoDTO(Nota.DataDeEntrada.AddMonths(-6), Nota.DataDeEntrada));
				notas.Denormaliza();
				view.showDefaultCursor();
				var idsNotasSelecionadas = Nota.NotasReferenciadas.Where(n => n.IdNotaDeSaidaReferenciada != null).Select(n => n.IdNotaDeSaidaReferenciada.Value).ToList();
				var idsNotasRetornadas = view.SelecionaNotasFiscaisDeSaida(notas, idsNotasSelecionadas);
				if (idsNotasRetornadas == null) return;
				var notasRetornadas = notas.Notas.Where(n => idsNotasRetornadas.Contains(n.Id));
				// The list is replaced, not merged: only the returned sales notes remain
				// referenced, and any supplier-note references are dropped.
				Nota.NotasReferenciadas = new List<NotaFiscalDeCompraDTO.NotaReferenciadaDTO>();
				foreach (var n in notasRetornadas)
				{
					var nref = new NotaFiscalDeCompraDTO.NotaReferenciadaDTO
					           {
						           IdNota = Nota.Id,
						           IdNotaDeSaidaReferenciada = n.Id,
						           NumeroNotaDeSaidaReferenciada = n.NumeroNotaFiscal
					           };
					Nota.NotasReferenciadas.Add(nref);
				}
				NotifyPropertyChanged(nameof(NumerosDasNotasFiscaisReferenciadas));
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

		public void SelecionaDocumentoFiscalIcms()
		{
			try
			{
				if (IsModoConsulta) return;
				var documentosFiscaisIcms = new ExtendedSelectableList();
				foreach (var documento in DocumentosFiscaisIcms)
				{
					var si = new SelectableItem {Caption = documento.Nome, Objeto = documento};
					documentosFiscaisIcms.AddItem(si);
				}
				var selecionado = view.SelecionaItem("Selecione o modêlo de documento fiscal ICMS", null, documentosFiscaisIcms, false, false);
				if (selecionado == null) return;
				// The code is assigned through the property setter, so the sender is cleared and
				// the visibility flags are refreshed.
				CodigoDocumentoFiscalIcms = (selecionado.Objeto as DocumentoFiscalIcmsVO).Codigo;
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void RateiaDesconto()
		{
			try
			{
				// Both guards come first because a zero products total would otherwise be used as
				// a divisor.
				if (Nota.ValorDoDesconto == 0)
				{
					view.showInfo("Para esta operação é necessário informar o valor do desconto!");
					return;
				}
				if (Nota.ValorTotalDosProdutos == 0)
				{
					view.showInfo("Para esta operação informe primeiro o valores dos itens da nota!");
					return;
				}
				var valorRateado = 0m;
				foreach (var item in Nota.Itens)
				{
					// Each item's share of the discount is its gross over the products' gross. The
					// rounding remainder goes to the first item's discount, and its net with it.
					var participacao = item.Valor / Nota.ValorTotalDosProdutos; // Participação percentual do item
					var descontoIndividual = decimal.Round(Nota.ValorDoDesconto * participacao, 2);
					valorRateado += descontoIndividual;
					item.ValorDesconto = item.ValorDesconto + decimal.Round(Nota.ValorDoDesconto * participacao, 2);
					item.ValorLiquido = item.ValorLiquido - descontoIndividual;
				}
				// For example, a discount of 1.00 over three items of 1.00 gives 0.33 each, or
				// 0.99 in all. The remaining 0.01 goes to the first item, so the discounts become
				// 0.34, 0.33 and 0.33.
				var sobraOuFalta = Nota.ValorDoDesconto - valorRateado;
				if (sobraOuFalta != 0) Nota.Itens.First().ValorDesconto += sobraOuFalta; // O sobra/falta cai na conta do primeiro item
				if (sobraOuFalta != 0) Nota.Itens.First().ValorLiquido -= sobraOuFalta;
				Nota.Itens.ResetBindings();
				// The header discount is zeroed because it now sits in the items' discounts.
				// Keeping it would make Calcula subtract it a second time.
				Nota.ValorDoDesconto = 0;
				Calcula();
				NotifyPropertyChanged(nameof(ValorLiquidoDosItens));
				NotifyPropertyChanged(nameof(ValorTotalDasRetencoes));
				NotifyPropertyChanged(nameof(ValorLiquido));
				NotifyPropertyChanged(nameof(ValorDoDesconto));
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

		public void Calcula()
		{
			// The items' net is the sum of value plus IPI, ICMS-ST, freight, insurance and other
			// expenses, minus the item discount. The note's net is the items' net minus the header
			// discount and the withholdings. For example, one item of 100 with IPI 10 and a
			// discount of 5, a header discount of 2 and withholdings of 3, gives an items' net of
			// 105 and a note net of 100.
			Nota.ValorTotalDosProdutos = Nota.Itens.Sum(i => i.Valor);
			ValorLiquidoDosItens = Nota.Itens.Sum(i => i.Valor + i.ValorIpi + i.ValorIcmsSt + i.ValorFrete + i.ValorSeguro + i.ValorOutrasDespesas - i.ValorDesconto);
			ValorLiquido = ValorLiquidoDosItens - ValorDoDesconto - ValorTotalDasRetencoes;
			foreach (var item in Nota.Itens)
			{
				// A zero net zeroes every item's taxes, charges, nets and freight share. The item
				// value and discount are kept.
				if (ValorLiquido == 0)
				{
					item.ValorIcms = 0;
					item.ValorIcmsSt = 0;
					item.ValorIpi = 0;
					item.ValorFrete = 0;
					item.ValorSeguro = 0;
					item.ValorOutrasDespesas = 0;
					item.ValorLiquido = 0;
					item.ValorFinalLiquido = 0;
					item.ValorRateioFrete = 0;
				}
				else
				{
					item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
					item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
					if (Nota.ConhecimentoDeTransporte == null)
					{
						item.ValorRateioFrete = 0;
						item.ValorFinalLiquido = item.ValorLiquido;
					}
					else
					{
						// Each item's freight share is its net over the items' net. For example, a
						// freight of 100 over items of 30 and 70 gives 30 and 70.
						var proporcao = item.ValorLiquido / ValorLiquidoDosItens;
						item.ValorRateioFrete = Math.Round(Nota.ConhecimentoDeTransporte.ValorTotalLiquido * proporcao, 2);
						item.ValorFinalLiquido = item.ValorLiquido + item.ValorRateioFrete;
					}
				}
			}
			// Corrige diferenças de arredondamentos de frete
			if (Nota.Itens.Any() && Nota.ConhecimentoDeTransporte != null)
			{
				// For example, a freight of 10.00 over three equal items gives 3.33 each, or 9.99
				// in all. The last item receives the remaining 0.01 in its freight share, its
				// charges and its final net.
				var totalDosRateiosCalculados = Nota.Itens.Select(item => item.ValorRateioFrete).Sum();
				var diferenca = Nota.ConhecimentoDeTransporte.ValorTotalLiquido - totalDosRateiosCalculados;
				var itemASerCorrigido = Nota.Itens.Last();
				if (diferenca != 0)
				{
					itemASerCorrigido.ValorRateioFrete += diferenca;
					itemASerCorrigido.ValorAcrescimosEDescontos += diferenca;
					itemASerCorrigido.ValorFinalLiquido += diferenca;
				}
			}
		}

		private bool verificaOrdemDeCompra()
		{
			try
			{
				// Returns true when the entry type does not use orders, when the
				// VALIDA_NOTA_CONTRA_ORDEM parameter is off, or when every item is linked; a note
				// with no items also passes. A user with the permission checked here can confirm
				// and continue without an order.
				if (!Nota.TipoDeEntrada.IsCompativelComOrdemDeCompra) return true;
				if (!Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("VALIDA_NOTA_CONTRA_ORDEM")) return true;
				if (Nota.Itens.All(i => i.IdItemDeOrdemDeCompra != null)) return true;
				if (Login.PodeAcessar(122))
					return view.Confirma("Ordem de compra não informada. Continuar assim mesmo?");
				// With the approval parameter on, a pending request blocks the save. Otherwise a
				// justification of at least 15 characters marks the note pending and attaches a
				// protocol listing its items, and the save goes on. Cancelling the justification,
				// or having the parameter off, ends with a message and false.
				if (Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("APROVACAO_NF_SEM_OC"))
				{
					if (Nota.SituacaoDeCompraSemOrdem == Constants.VO.SituacaoDeAprovacaoVO.Pendente.Codigo)
						throw new Exception("Há uma solicitação pendente para esta nota. É necessário aguardar a aprovação!");
					var justificativa = new JustificativaDTO {IsAceitarReturn = true, ComprimentoMinimo = 15, IsTextoObrigatorio = true, Titulo = "Compra sem ordem"};
					if (view.EditaJustificativa(justificativa))
					{
						Nota.SituacaoDeCompraSemOrdem = Constants.VO.SituacaoDeAprovacaoVO.Pendente.Codigo;
						Nota.ProtocoloDeCompraSemOrdem = new ProtocoloDeCompraSemOrdemDTO {
							DataDeEmissao = Nota.DataDeEmissao,
							IdNota = Nota.Id,
							NomeDoFornecedor = Nota.NomeDoFornecedor,
							NumeroDaNota = Nota.NumeroNotaFiscal,
							ValorTotalLiquido = Nota.ValorLiquido,
							Justificativa = justificativa.Texto,
							Itens = new List<ProtocoloDeCompraSemOrdemDTO.ItemDeNotaDTO>()
						};
						foreach (var item in Nota.Itens)
						{
							var itemDeProtocolo = new ProtocoloDeCompraSemOrdemDTO.ItemDeNotaDTO {
								Destino = item.Destino,
								Discriminacao = item.Especificacoes,
								Quantidade = item.Quantidade,
								UnidadeDeMedida = item.AbreviaturaDaUnidade,
								ValorTotal = item.ValorLiquido
							};
							Nota.ProtocoloDeCompraSemOrdem.Itens.Add(itemDeProtocolo);
						}
						return true;
					}
				}
				view.showMessage("Ordem de compra não informada!");
				return false;
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
				return false;
			}
		}

		private void validaChaveDeAcesso()
		{
			// An empty key passes. A stored key must be 44 or 50 characters long and made only of
			// ASCII letters and digits; the setter has already removed the spaces.
			if (string.IsNullOrEmpty(Nota.ChaveDeAcesso)) return;
			if (Nota.ChaveDeAcesso.Length != 44 && Nota.ChaveDeAcesso.Length != 50) throw new Exception("Chave de acesso inválida.");
			if (!Regex.IsMatch(Nota.ChaveDeAcesso, "^[a-zA-Z0-9]+$")) throw new Exception("Chave de acesso contém caracteres inválidos.");
		}

		private bool validaDatas()
		{
			// Unset dates (DateTime.MinValue) skip the check. A date more than two years before
			// today asks for confirmation, and a refusal stops the save.
			var dataDeEmissaoValida = Nota.DataDeEmissao > DateTime.MinValue;
			var dataDeEntradaValida = Nota.DataDeEntrada > DateTime.MinValue;
			var dataLimite = DateTime.Today.AddYears(-2);
			if (dataDeEmissaoValida && Nota.DataDeEmissao < dataLimite && !view.Confirma($"Confirma data de emissão em {Nota.DataDeEmissao:dd/MM/yyyy}?")) return false;
			if (dataDeEntradaValida && Nota.DataDeEntrada < dataLimite && !view.Confirma($"Confirma data de entrada em {Nota.DataDeEntrada:dd/MM/yyyy}?")) return false;
			return true;
		}

		private bool validaPrecosContraOrdemDeCompra()
		{
			// Nota de reembolso. Não tem como comparar com preço da ordem. Preço é sempre o mais alto.
			// Nota de serviços recorrentes. Não tem como comparar com preço da ordem, pois o serviço é relacionado ao frete. Pode ser sempre feito a maior.
			if (IsCustomizacaoFrotas || Nota.IdTipoDeEntrada == TipoDeEntradaVO.ServicosRecorrentes.Id) return true;

			// Converts the item's quantity into the order's unit through each unit's Multiplo,
			// rounding to two places at each step. For example, 2 units with Multiplo 50 against
			// an order unit with Multiplo 1 gives 100.
			decimal calculaQuantidadeEquivalente(NotaFiscalDeCompraDTO.ItemDTO itemDeNota, UnidadeDeMedidaDTO unidadeDeMedidaDaNota, UnidadeDeMedidaDTO unidadeDeMedidaAlvo)
			{
				return Math.Round(Math.Round(itemDeNota.Quantidade*unidadeDeMedidaDaNota.Multiplo, 2)/unidadeDeMedidaAlvo.Multiplo, 2);
			}

			var sb = new StringBuilder();
			var percentualLimiteDePrecoParaCompra = Cache.ParametroDeSistemaCache.ValorDeParametroAsDecimal("LIMITE_VARIACAO_PRECOS_DE_COMPRA");
			// When the freight document is itself tied to an order, each item's freight share is
			// removed from its final net before the unit price is compared.
			var passaFrete = Nota.ConhecimentoDeTransporte?.OrdemDeCompra != null;
			foreach (var itemDeNota in Nota.Itens)
			{
				// Items without an order, items whose order currency id is not 1, and orders whose
				// unit is missing or has a zero Multiplo are skipped.
				if (!itemDeNota.IdOrdemDeCompra.HasValue) continue;
				if (itemDeNota.IdMoedaDaOrdemDeCompra != 1)  continue;
				var unidadeDeMedidaDoItemDeNota = Cache.UnidadeDeMedidaCache.Consulta(itemDeNota.IdUnidade.Value);
				var unidadeDeMedidaDaOrdemDeCompra = Cache.UnidadeDeMedidaCache.Consulta(itemDeNota.IdUnidadeDeMedidaDaOrdemDeCompra);
				if (unidadeDeMedidaDaOrdemDeCompra == null || unidadeDeMedidaDaOrdemDeCompra.Multiplo == 0) continue;
				var quantidadeEquivalente = calculaQuantidadeEquivalente(itemDeNota, unidadeDeMedidaDoItemDeNota, unidadeDeMedidaDaOrdemDeCompra);
				var valorTotalDoFrete = passaFrete ? itemDeNota.ValorRateioFrete : 0;
				// The unit price is the final net, minus any freight share, divided by the
				// equivalent quantity and rounded to six places. A zero quantity gives 0, which
				// never exceeds the limit.
				var valorUnitarioFinalLiquido = quantidadeEquivalente > 0 ? decimal.Round((itemDeNota.ValorFinalLiquido - valorTotalDoFrete)/quantidadeEquivalente, 6) : 0;
				var valorUnitarioMedioDaOrdemDeCompra = decimal.Round(itemDeNota.ValorUnitarioMedioDaOrdemDeCompra, 6);
				// The limit parameter is a percentage of the order's unit price. Only prices above
				// the order's count; cheaper prices never trigger the check.
				if (valorUnitarioFinalLiquido - valorUnitarioMedioDaOrdemDeCompra > valorUnitarioMedioDaOrdemDeCompra * percentualLimiteDePrecoParaCompra / 100)
					sb.AppendLine($"{itemDeNota.Especificacoes}: Ordem R$ {itemDeNota.ValorUnitarioMedioDaOrdemDeCompra:#,##0.00####}/{unidadeDeMedidaDaOrdemDeCompra.Abreviatura}. Nota R$ {valorUnitarioFinalLiquido:#,##0.00####}/{unidadeDeMedidaDaOrdemDeCompra.Abreviatura}");
			}
			// For example, an order price of 10.00 with a 5% limit flags any note price above
			// 10.50, so exactly 10.50 passes. Without the price-difference permission the listed
			// items block the save; with it, the user may confirm and continue.
			if (sb.Length == 0) return true;
			if (!IsDiferencaDePrecoPermitida)
			{
				view.showMessage($"Há diferenças de preços em relação à ordem de compra nos seguintes itens:\n {sb}");
				return false;
			}
			var prosseguir = $"Há diferenças de preços em relação à ordem de compra nos seguintes itens:\n {sb} \nContinua?";
			return view.Confirma(prosseguir);
		}

		private bool validaPeso()
		{
			if (Nota.IdPesagem == null) return true;
			// The items' weight in kg must equal the ticket's net weight exactly. Any difference
			// either blocks the save or needs a confirmation, depending on permission.
			var pesoDoItemDeNota = Nota.Itens.Sum(i => i.PesoEmKg);
			var pesoDoTicket = Pesagem.PesoLiquido;
			if (pesoDoItemDeNota == pesoDoTicket) return true;
			if (IsDiferencaDePesoPermitida) return view.Confirma("O peso informado é diferente do peso líquido registrado na balança. Continuar?");
			view.showMessage("O peso informado é diferente do peso líquido registrado na balança!");
			return false;
		}

		private void validaTag1()
		{
			// The error message uses the label without its colon and asterisk, so "Lote: *"
			// becomes "Lote".
			if (IsTag1Obrigatoria && string.IsNullOrEmpty(Tag1)) throw new Exception(RotuloDaTag1.Replace(":", "").Replace("*", "") + " não informado(a)!");
		}

		private void validaCuponsFiscaisAcobertados()
		{
			if (Nota.TipoDeEntrada != TipoDeEntradaVO.AcobertamentoDeCF) return;
			if (Nota.CuponsFiscaisAcobertados == null || !Nota.CuponsFiscaisAcobertados.Any()) throw new Exception("Nenhum cupom fiscal vinculado!");
			// The covered coupons must add up exactly to the note's net value.
			if (Nota.CuponsFiscaisAcobertados.Sum(c => c.Valor) != Nota.ValorLiquido) throw new Exception("O valor dos cupons não corresponde ao valor da nota!");
		}

		private void vinculaOrdemDeCompra(IEnumerable<int> indices)
		{
			try
			{
				if (IsModoConsulta) return;
				ValidadorDeIndices.Valida(indices, true);
				if (Nota.IdFornecedor == 0) throw new Exception("Para esta operação selecione primeiro o fornecedor!");
				// Only the first selected item is linked. The company filter is dropped when the
				// system allows the invoice recipient to differ from the order's.
				var itemDeNota = Nota.Itens[indices.First()];
				var idEmpresa = IsPermitirDestinatarioDaNfDiferenteDaOc ? null : Nota.Empresa?.Id;
				var itemDeOrdemDeCompra = view.SelecionaItemDeOrdemDeCompraParaVinculacao(Nota.IdFornecedor, itemDeNota.IdItem, idEmpresa);
				if (itemDeOrdemDeCompra == null) return;
				if (itemDeOrdemDeCompra.IdItemDeEstoque != null) // Itens livres não exigem cadastro na tabela de itens (exemplo: mão-de-obra ou serviços)
					if (itemDeNota.IdItem == null)
					{
						itemDeNota.IdItem = itemDeOrdemDeCompra.IdItemDeEstoque;
						itemDeNota.NomeDoItemDeEstoque = itemDeOrdemDeCompra.NomeDoItem;
					}
				itemDeNota.IdItemDeOrdemDeCompra = itemDeOrdemDeCompra.IdItemDeOrdem;
				itemDeNota.IdOrdemDeCompra = itemDeOrdemDeCompra.IdOrdem;
				itemDeNota.IdUnidadeDeMedidaDaOrdemDeCompra = itemDeOrdemDeCompra.IdUnidadeDeMedida;
				itemDeNota.IdMoedaDaOrdemDeCompra = itemDeOrdemDeCompra.IdMoeda;
				itemDeNota.NumeroDoPedido = itemDeOrdemDeCompra.NumeroDoPedido;
				itemDeNota.ValorUnitarioMedioDaOrdemDeCompra = itemDeOrdemDeCompra.ValorUnitarioMedio;
				// The classification is rebuilt from the order origins that have a debit account.
				// Each share is the origin's quantity over the total quantity, times the item's
				// net, rounded. For example, origins of 1 and 2 on a net of 100 give 33.33 and
				// 66.67. With no such origins, the existing classification is kept.
				var origens = itemDeOrdemDeCompra.Origens?.Where(o => o.IdContaDebito != null).ToList();
				if (origens == null || !origens.Any()) return;
				itemDeNota.ClassificacaoContabil = new ClassificacaoContabilDTO {IdEmpresa = Nota.Empresa?.Id ?? 0, Itens = new List<ClassificacaoContabilDTO.Item>()};
				var quantidadeTotalDaOrigem = origens.Sum(o => o.Quantidade);
				var inscricaoEstadual = CacheLocal.InscricoesEstaduais.FirstOrDefault(i => i.Id == Nota.IdInscricaoEstadual);
				foreach (var origem in origens)
				{
					var proporcao = quantidadeTotalDaOrigem == 0 ? 0 : origem.Quantidade/quantidadeTotalDaOrigem;
					var centroDeCusto = origem.IdCentroDeCusto == null ? null : CacheLocal.CentrosDeCustos.FirstOrDefault(c => c.Id == origem.IdCentroDeCusto);
					var itemClassificacaoContabil = new ClassificacaoContabilDTO.Item {
						Valor = decimal.Round(itemDeNota.ValorLiquido*proporcao, 2),
						IdCentroDeCustos = origem.IdCentroDeCusto,
						IdContaContabil = origem.IdContaDebito,
						IdImovelRural = inscricaoEstadual?.IdImovelPrincipal,
						IdUnidadeDeNegocio = centroDeCusto?.IdUnidade
					};
					itemDeNota.ClassificacaoContabil.Itens.Add(itemClassificacaoContabil);
				}
				itemDeNota.ClassificacaoContabil.CorrigeDiferencaDeArredondamento(itemDeNota.ValorLiquido);
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		private void vinculaOrdemDeCompraFrotas(IEnumerable<int> indices)
		{
			try
			{
				if (IsModoConsulta) return;
				if (!indices.Any())
				{
					view.showInfo("Nenhum item selecionado!");
					return;
				}
				if (Nota.IdFornecedor == 0)
				{
					view.showMessage("Fornecedor não informado!");
					return;
				}
				var ordem = view.SelecionaOrdemDeCompraFrotas(Nota.NomeDoFornecedor);
				if (ordem == null) return;
				// The supplier mismatch check applies only under fleet customization. Without the
				// matching permission a mismatch aborts the action; with it, the user may confirm
				// and continue.
				if (ordem.IdFornecedor != Nota.IdFornecedor && IsCustomizacaoFrotas)
				{
					var fornecedor1 = Nota.CnpjCpfFormatadoDoFornecedor + " - " + Nota.NomeDoFornecedor;
					var dto = Cache.ClienteFornecedorCache.Consulta(ordem.IdFornecedor);
					var fornecedor2 = dto.CpfCnpjFormatado + " - " + dto.Nome;
					var msg = "O fornecedor não é o mesmo informado na nota!\nNota: " + fornecedor1 + "\nOrdem: " + fornecedor2 + ".";
					if (!IsPermitidoVincularNFaFornecedorDeOSDiferente)
					{
						view.showMessage(msg);
						return;
					}
					if (!view.Confirma(msg + "\n\nContinuar?")) return;
				}
				var fornecedor = Cache.ClienteFornecedorCache.Consulta(ordem.IdFornecedor);
				if (fornecedor == null) throw new Exception("Fornecedor não encontrado!");
				foreach (var item in indices.Select(i => Nota.Itens[i]))
				{
					item.IdCliente = ordem.IdCliente;
					item.IdItem = ordem.IdItemDeEstoque;
					item.IdItemDeOrdemDeCompra = ordem.IdItemDeOrdem;
					item.IdOrdemDeCompra = ordem.IdOrdem;
					item.IdMoedaDaOrdemDeCompra = 1;
					item.NumeroDoPedido = ordem.NumeroDaOS.ToString();
					item.ValorUnitarioMedioDaOrdemDeCompra = 0;
					// No discount is set when the supplier's rebates are posted by billing
					// (Faturamento). Otherwise the discount is the order's percentage of the item
					// value, so 200 at 2.5% gives 5.00.
					item.ValorDesconto = fornecedor.FormaDeLancamentoDosRebates == FormasDeLancamentoDeRebates.Faturamento ? 0 : decimal.Round(item.Valor * (ordem.PercentagemDeDesconto / 100), 2);
					item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
					item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
					Calcula();
				}
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		private void vinculaImovel(IEnumerable<int> indices)
		{
			try
			{
				if (IsModoConsulta) return;
				if (!indices.Any())
				{
					view.showInfo("Nenhum item selecionado!");
					return;
				}
				var idImovelRural = ObtemImovelRural();
				// Only the first classification line of each item gets the property. The dialog
				// runs before the loop, and cancelling it leaves the items as they are.
				if (idImovelRural == null) return;
				foreach (var i in indices) Nota.Itens[i].ClassificacaoContabil.Itens[0].IdImovelRural = idImovelRural;
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		private void importaOrdemDeCompra()
		{
			try
			{
				if (IsModoConsulta) return;
				if (Nota.IdFornecedor == 0) throw new Exception("Para esta operação selecione primeiro o fornecedor!");
				var idEmpresa = IsPermitirDestinatarioDaNfDiferenteDaOc ? null : Nota.Empresa?.Id;
				var itensDeOrdemDeCompra = view.SelecionaItensDeOrdensDeCompra(Nota.IdFornecedor, Nota.NomeDoFornecedor, idEmpresa);
				if (itensDeOrdemDeCompra == null) return;
				// Order items are imported in Id order. Each one takes the order's remaining
				// balance as its quantity and "Consumo" when the order has no destination.
				itensDeOrdemDeCompra = itensDeOrdemDeCompra.OrderBy(i => i.Id).ToList();
				foreach (var itemDeOrdem in itensDeOrdemDeCompra)
				{
					// A duplicate order item aborts the rest of the batch. Items added before it
					// stay on the note, and the catch below recalculates the totals with them.
					if (Nota.Itens.Any(i => i.IdItemDeOrdemDeCompra == itemDeOrdem.Id)) throw new Exception("Item(ns) já consta(m) na nota!");
					var itemDeEstoque = Cache.ItemDeEstoqueCache.Consulta(itemDeOrdem.IdItemDeEstoque);
					var unidadeDeMedida = Cache.UnidadeDeMedidaCache.Consulta(itemDeOrdem.IdUnidadeDeMedida);
					if (unidadeDeMedida == null) throw new Exception("Unidade de medida não encontrada!");
					var idImovelRural = IsIrpfAtivado ? InscricaoEstadual?.IdImovelPrincipal : null;
					var notaDeItem = new NotaFiscalDeCompraDTO.ItemDTO {
						IdItem = itemDeEstoque?.Id,
						NomeDoItemDeEstoque = itemDeEstoque?.Nome,
						IdContaEstoque = itemDeEstoque?.Grupo?.IdContaContabil,
						IdContaCustoDespesa = itemDeEstoque?.Grupo?.IdCustoDespesa,
						IdNota = Nota.Id,
						IdMoedaDaOrdemDeCompra = itemDeOrdem.IdMoeda,
						IdUnidadeDeMedidaDaOrdemDeCompra = itemDeOrdem.IdUnidadeDeMedida,
						ValorUnitarioMedioDaOrdemDeCompra = itemDeOrdem.ValorUnitarioMedio,
						IdUnidade = unidadeDeMedida.Id,
						AbreviaturaDaUnidade = unidadeDeMedida.Abreviatura,
						FatorDeConversaoParaKg = unidadeDeMedida.FatorDeConversaoParaKg,
						Especificacoes = itemDeOrdem.NomeDoItem,
						Quantidade = itemDeOrdem.SaldoAReceber,
						IdItemDeOrdemDeCompra = itemDeOrdem.Id,
						IdOrdemDeCompra = itemDeOrdem.IdOrdem,
						Destino = string.IsNullOrEmpty(itemDeOrdem.Destino) ? "Consumo" : itemDeOrdem.Destino,
						NumeroDoPedido = itemDeOrdem.NumeroDoPedido,
						ItemDeImobilizado = itemDeOrdem.IdItemDeImobilizado != null
							? new NotaFiscalDeCompraDTO.ItemDeImobilizadoDTO {
								CodigoDeFrota = itemDeOrdem.CodigoDeFrota, Descricao = itemDeOrdem.DescricaoDeItemDeImobilizado, Id = itemDeOrdem.IdItemDeImobilizado.Value, UnidadeDeTrabalho = itemDeOrdem.UnidadeDeTrabalho
							}
							: null
					};
					// For a currency id other than 1, values are left at zero and only an empty
					// classification is created, so the user must fill them in. Otherwise the
					// discount is prorated to the received quantity: a discount of 30 on 100
					// ordered gives 12.00 when receiving 40.
					if (itemDeOrdem.IdMoeda != 1)
						notaDeItem.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(Nota.Empresa?.Id ?? 0);
					else
					{
						notaDeItem.ValorUnitario = itemDeOrdem.PrecoUnitario.GetValueOrDefault();
						notaDeItem.ValorDesconto = itemDeOrdem.Quantidade > 0 ? Math.Round(itemDeOrdem.ValorDoDesconto/itemDeOrdem.Quantidade*notaDeItem.Quantidade, 2) : 0;
						notaDeItem.Valor = Math.Round(notaDeItem.Quantidade*notaDeItem.ValorUnitario, 2);
						notaDeItem.ValorLiquido = notaDeItem.Valor - notaDeItem.ValorDesconto;
						notaDeItem.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(Nota.Empresa?.Id ?? 0, idImovelRural, notaDeItem.ValorLiquido);
						atribuiContaDebito(notaDeItem);
					}
					Nota.Itens.Add(notaDeItem);
				}
				Calcula();
			}
			catch (Exception ex)
			{
				Calcula();
				view.showMessage(ex);
			}
		}

		private void importaOrdemDeCompraGestaoDeFrotas()
		{
			try
			{
				if (IsModoConsulta) return;
				var executaPela = string.Empty;
				// An unrecognized search preference leaves the search text empty.
				switch (opcaoDeBuscaDeOrdensDeCompra)
				{
					case "Razão Social do Fornecedor":
						executaPela = Nota.NomeDoFornecedor;
						break;
					case "Nome Fantasia do Fornecedor":
						executaPela = Nota.NomeFantasiaDoFornecedor;
						break;
					case "CNPJ do Fornecedor":
						executaPela = Nota.CnpjCpfDoFornecedor;
						break;
				}
				var ordem = view.SelecionaOrdemDeCompraFrotas(executaPela);
				if (ordem == null) return;
				if (ordem.IdFornecedor != Nota.IdFornecedor && IsCustomizacaoFrotas)
				{
					var fornecedor1 = Nota.CnpjCpfFormatadoDoFornecedor + " - " + Nota.NomeDoFornecedor;
					var dto = Cache.ClienteFornecedorCache.Consulta(ordem.IdFornecedor);
					var fornecedor2 = dto.CpfCnpjFormatado + " - " + dto.Nome;
					var msg = "O fornecedor não é o mesmo informado na nota!\nNota: " + fornecedor1 + "\nOrdem: " + fornecedor2 + ".";
					if (!IsPermitidoVincularNFaFornecedorDeOSDiferente)
					{
						view.showMessage(msg);
						return;
					}
					if (!view.Confirma(msg + "\n\nContinuar?")) return;
				}
				if (Nota.Itens.Any(i => i.IdItemDeOrdemDeCompra == ordem.IdItemDeOrdem))
				{
					view.showMessage("Item já consta na nota!");
					return;
				}
				var itemDeEstoque = Cache.ItemDeEstoqueCache.Consulta(ordem.IdItemDeEstoque);
				if (itemDeEstoque == null) throw new Exception("Item de estoque não encontrado!");
				// A fleet order becomes a single item with quantity 1 and destination "Consumo".
				// Its net is the gross value minus the discounts, and that same figure is stored
				// as the order's unit price.
				var notaDeItem = new NotaFiscalDeCompraDTO.ItemDTO {
					IdCliente = ordem.IdCliente,
					IdItem = itemDeEstoque.Id,
					NomeDoItemDeEstoque = itemDeEstoque.Nome,
					IdContaEstoque = itemDeEstoque.Grupo?.IdContaContabil,
					IdContaCustoDespesa = itemDeEstoque.Grupo?.IdCustoDespesa,
					IdNota = Nota.Id,
					IdMoedaDaOrdemDeCompra = 1,
					IdUnidade = itemDeEstoque.Unidade.Id,
					AbreviaturaDaUnidade = itemDeEstoque.Unidade.Abreviatura,
					FatorDeConversaoParaKg = itemDeEstoque.Unidade.FatorDeConversaoParaKg,
					Especificacoes = itemDeEstoque.Nome,
					Quantidade = 1,
					IdItemDeOrdemDeCompra = ordem.IdItemDeOrdem,
					IdOrdemDeCompra = ordem.IdOrdem,
					Destino = "Consumo",
					NumeroDoPedido = ordem.NumeroDaOS.ToString(),
					ValorUnitario = ordem.ValorBruto,
					ValorDesconto = ordem.ValorDosDescontos,
					Valor = ordem.ValorBruto,
					ValorLiquido = ordem.ValorBruto - ordem.ValorDosDescontos,
					ValorUnitarioMedioDaOrdemDeCompra = ordem.ValorBruto - ordem.ValorDosDescontos,
					ClassificacaoContabil = new ClassificacaoContabilFactory().CriaClassificacao(Nota.Empresa?.Id ?? 0, ordem.ValorBruto - ordem.ValorDosDescontos)
				};
				atribuiContaDebito(notaDeItem);
				Nota.Itens.Add(notaDeItem);
				Calcula();
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		private void importaDespesasNaoReembolsaveisGestaoDeFrotas()
		{
			try
			{
				if (IsModoConsulta) return;
				var executaPela = string.Empty;
				switch (opcaoDeBuscaDeOrdensDeCompra)
				{
					case "Razão Social do Fornecedor":
						executaPela = Nota.NomeDoFornecedor;
						break;
					case "Nome Fantasia do Fornecedor":
						executaPela = Nota.NomeFantasiaDoFornecedor;
						break;
					case "CNPJ do Fornecedor":
						executaPela = Nota.CnpjCpfDoFornecedor;
						break;
				}
				var ordem = view.SelecionaOrdemDeCompraComPrejuizoFrotas(executaPela);
				if (ordem == null) return;
				if (ordem.IdFornecedor != Nota.IdFornecedor && IsCustomizacaoFrotas)
				{
					var fornecedor1 = Nota.CnpjCpfFormatadoDoFornecedor + " - " + Nota.NomeDoFornecedor;
					var dto = Cache.ClienteFornecedorCache.Consulta(ordem.IdFornecedor);
					var fornecedor2 = dto.CpfCnpjFormatado + " - " + dto.Nome;
					var msg = "O fornecedor não é o mesmo informado na nota!\nNota: " + fornecedor1 + "\nOrdem: " + fornecedor2 + ".";
					if (!IsPermitidoVincularNFaFornecedorDeOSDiferente)
					{
						view.showMessage(msg);
						return;
					}
					if (!view.Confirma(msg + "\n\nContinuar?")) return;
				}
				if (Nota.Itens.Any(i => i.IdItemDeOrdemDeCompra == ordem.IdItemDeOrdem))
				{
					view.showMessage("Item já consta na nota!");
					return;
				}
				var itemDeEstoque = Cache.ItemDeEstoqueCache.Consulta(ordem.IdItemDeEstoque);
				if (itemDeEstoque == null) throw new Exception("Item de estoque não encontrado!");
				// Same as the fleet purchase import, but the item carries only the
				// non-reimbursable value, with no discount. Its description is prefixed so it can
				// be told apart from the purchase item.
				var notaDeItem = new NotaFiscalDeCompraDTO.ItemDTO {
					IdCliente = ordem.IdCliente,
					IdItem = itemDeEstoque.Id,
					NomeDoItemDeEstoque = itemDeEstoque.Nome,
					IdNota = Nota.Id,
					IdMoedaDaOrdemDeCompra = 1,
					IdUnidade = itemDeEstoque.Unidade.Id,
					AbreviaturaDaUnidade = itemDeEstoque.Unidade.Abreviatura,
					FatorDeConversaoParaKg = itemDeEstoque.Unidade.FatorDeConversaoParaKg,
					Especificacoes = "DESPESAS NÃO REEMBOLSÁVEIS " + itemDeEstoque.Nome,
					Quantidade = 1,
					IdItemDeOrdemDeCompra = ordem.IdItemDeOrdem,
					IdOrdemDeCompra = ordem.IdOrdem,
					Destino = "Consumo",
					NumeroDoPedido = ordem.NumeroDaOS.ToString(),
					ValorUnitario = ordem.ValorNaoReembolsavel,
					Valor = ordem.ValorNaoReembolsavel,
					ValorLiquido = ordem.ValorNaoReembolsavel,
					ValorUnitarioMedioDaOrdemDeCompra = ordem.ValorNaoReembolsavel,
					ClassificacaoContabil = new ClassificacaoContabilFactory().CriaClassificacao(Nota.Empresa?.Id ?? 0, ordem.ValorNaoReembolsavel)
				};
				atribuiContaDebito(notaDeItem);
				Nota.Itens.Add(notaDeItem);
				Calcula();
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		private void atribuiContaDebito(NotaFiscalDeCompraDTO.ItemDTO item)
		{
			// Items going to fixed assets keep their classification unchanged.
			if (item.Destino == "Imobilizado") return;
			// The && binds before the ||, so SuprimeItens is called for automatic-debit entry
			// types and for any item going to stock.
			if (Nota.TipoDeEntrada != null && Nota.TipoDeEntrada.IsDebitoAutomatico || item.Destino == "Estoque")
			{
				if (item.ClassificacaoContabil != null) item.ClassificacaoContabil.SuprimeItens();
			}
			else if (!IsCustomizacaoFrotas)
			{
				// Outside fleet customization, the first classification line takes the
				// cost/expense account of the stock item's group and the item's full net. An item
				// not found in the stock cache is left unchanged.
				var itemDeEstoque = Cache.ItemDeEstoqueCache.Consulta(item.IdItem);
				if (itemDeEstoque == null) return;
				if (!item.ClassificacaoContabil.Itens.Any()) item.ClassificacaoContabil.Itens.Add(new ClassificacaoContabilDTO.Item());
				item.ClassificacaoContabil.Itens.First().IdContaContabil = itemDeEstoque.Grupo?.IdCustoDespesa;
				item.ClassificacaoContabil.Itens.First().Valor = item.ValorLiquido;
			}
		}

		private ClassificacaoContabilDTO classificaDesconto()
		{
			ClassificacaoContabilDTO classificacao;
			// A classification from an earlier save is reused and redistributed over the current
			// discount. Otherwise one is built from the CONTA_CONTABIL_DESCONTOS_OBTIDOS account,
			// with the remembered business unit and cost center filled in when that account
			// requires them.
			if (Nota.ClassificacaoContabilDoDesconto != null)
			{
				classificacao = Nota.ClassificacaoContabilDoDesconto.Clona();
				classificacao.RedistribuiValores(Nota.ValorDoDesconto);
			}
			else
			{
				var conta = Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_DESCONTOS_OBTIDOS");
				classificacao = conta == null ? new ClassificacaoContabilFactory().CriaClassificacao(Nota.Empresa?.Id ?? 0, Nota.ValorDoDesconto) : new ClassificacaoContabilFactory().Cria(Nota.Empresa?.Id ?? 0, conta.Id, Nota.ValorDoDesconto);
				if (conta != null)
				{
					if (conta.ExigeUnidadeDeNegocios) classificacao.Itens[0].IdUnidadeDeNegocio = Login.GetPreferenciaAsInt("NotasFiscaisDeFornecedoresIdUnidadeDeNegocioDescontos", (int?) null);
					if (conta.ExigeCentroDeCustos) classificacao.Itens[0].IdCentroDeCustos = Login.GetPreferenciaAsInt("NotasFiscaisDeFornecedoresIdCentroDeCustoDescontos", (int?) null);
				}
			}
			// Returns null when the user cancels, which aborts SalvaNota. The chosen unit and cost
			// center are saved for the next discount.
			if (!view.EditaClassificacaoContabil("Crédito do desconto", false, classificacao)) return null;
			if (classificacao.Itens[0].IdUnidadeDeNegocio != null) Login.SetPreferencia("NotasFiscaisDeFornecedoresIdUnidadeDeNegocioDescontos", classificacao.Itens[0].IdUnidadeDeNegocio);
			if (classificacao.Itens[0].IdCentroDeCustos != null) Login.SetPreferencia("NotasFiscaisDeFornecedoresIdCentroDeCustoDescontos", classificacao.Itens[0].IdCentroDeCustos);
			return classificacao;
		}

		private ClassificacaoContabilDTO classificaBonificacao()
		{
			ClassificacaoContabilDTO classificacao;
			// Mirrors classificaDesconto, but over the note's net value, using the bonus account
			// parameter and preference keys.
			if (Nota.ClassificacaoContabilDoCredito != null)
			{
				classificacao = Nota.ClassificacaoContabilDoCredito.Clona();
				classificacao.RedistribuiValores(Nota.ValorLiquido);
			}
			else
			{
				var conta = Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_BONIFICACOES_RECEBIDAS");
				classificacao = conta == null ? new ClassificacaoContabilFactory().CriaClassificacao(Nota.Empresa?.Id ?? 0, Nota.ValorLiquido) : new ClassificacaoContabilFactory().Cria(Nota.Empresa?.Id ?? 0, conta.Id, Nota.ValorLiquido);
				if (conta != null)
				{
					if (conta.ExigeUnidadeDeNegocios) classificacao.Itens[0].IdUnidadeDeNegocio = Login.GetPreferenciaAsInt("NotasFiscaisDeFornecedoresIdUnidadeDeNegocioBonificacoes", (int?) null);
					if (conta.ExigeCentroDeCustos) classificacao.Itens[0].IdCentroDeCustos = Login.GetPreferenciaAsInt("NotasFiscaisDeFornecedoresIdCentroDeCustoBonificacoes", (int?) null);
				}
			}
			if (!view.EditaClassificacaoContabil("Crédito da bonificação", false, classificacao)) return null;
			if (classificacao.Itens[0].IdUnidadeDeNegocio != null) Login.SetPreferencia("NotasFiscaisDeFornecedoresIdUnidadeDeNegocioBonificacoes", classificacao.Itens[0].IdUnidadeDeNegocio);
			if (classificacao.Itens[0].IdCentroDeCustos != null) Login.SetPreferencia("NotasFiscaisDeFornecedoresIdCentroDeCustoBonificacoes", classificacao.Itens[0].IdCentroDeCustos);
			return classificacao;
		}

		private ConhecimentoDeTransporteDTO criaConhecimento()
		{
			var idUltimaConta = Login.GetPreferenciaAsInt("FreteDeCompraIdContaContabil", (int?) null);
			var conta = Cache.ContaContabilCache.ConsultaContaPorId(idUltimaConta);
			// The freight's single classification line depends on the first item. With no items,
			// it takes the last freight account from preferences. A stock item lends its stock
			// account and rural property. Any other item lends its property, plus its cost center
			// and business unit when the remembered account requires them.
			var itemDeNota = Nota.Itens.FirstOrDefault();
			var item = new ClassificacaoContabilDTO.Item();
			if (itemDeNota == null)
			{
				item.IdContaContabil = conta?.Id;
			}
			else if (itemDeNota.Destino == "Estoque")
			{
				item.IdContaContabil = itemDeNota.IdContaEstoque;
				item.IdImovelRural = itemDeNota.ClassificacaoContabil?.Itens?.FirstOrDefault()?.IdImovelRural;
			}
			else
			{
				item.IdContaContabil = conta?.Id;
				item.IdImovelRural = itemDeNota.ClassificacaoContabil.Itens.FirstOrDefault()?.IdImovelRural;
				if (conta != null && conta.ExigeCentroDeCustos)
				{
					item.IdCentroDeCustos = itemDeNota.ClassificacaoContabil.Itens.FirstOrDefault()?.IdCentroDeCustos;
					item.IdUnidadeDeNegocio = itemDeNota.ClassificacaoContabil.Itens.FirstOrDefault()?.IdUnidadeDeNegocio;
				}
			}
			// The new freight document copies the note's company, dates and agricultural year, and
			// takes the note's net weight as both its gross and net weight.
			var conhecimentoDeTransporte = new ConhecimentoDeTransporteDTO {
				IdEmpresa = Nota.Empresa?.Id ?? 0,
				DataDeEmissao = Nota.DataDeEmissao,
				DataDeEntrada = Nota.DataDeEntrada,
				IdAnoAgricola = Nota.IdAnoAgricola,
				NomeDoAnoAgricola = Nota.NomeDoAnoAgricola,
				IdOrigem = Nota.Id,
				Origem = "Nota Fiscal de Fornecedor",
				PesoBruto = Nota.PesoLiquido,
				PesoLiquido = Nota.PesoLiquido,
				ClassificacaoContabil = new ClassificacaoContabilDTO {IdEmpresa = Nota.Empresa?.Id ?? 0, Itens = new List<ClassificacaoContabilDTO.Item> {item}}
			};
			return conhecimentoDeTransporte;
		}
	}
}
