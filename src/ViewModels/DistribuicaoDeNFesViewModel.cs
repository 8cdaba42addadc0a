/*
 * Lists NFe summaries for one company and receipt period, and runs the actions on them:
 * downloading new distributions from the Sefaz, importing an XML into the purchase-notes view
 * model, showing a DANFE, sending recipient manifestations, uploading XML files as a zip and
 * listing missing NSUs. Data moves in two steps that must run in this order: recuperaResumos posts
 * Filtro to the API and stores the raw list in resumos, then carregaResumos wraps each item in a
 * ResumoVM, hands the rows to filterManager and shows only the rows that pass. Filtro is the live,
 * editable filter. It is loaded lazily from a saved preference, and cloneDoFiltro holds the last
 * applied copy, which CancelaFiltros restores. Public actions catch their exceptions, report them
 * through the view and reset the cursor in finally.
 */
using Constants.VO;
using DataTransfer.DTO;
using Domain.service;
using Facilities.Caches;
using Facilities.classes;
using GRBase.viewModel;
using ValnoVia.Interfaces;
using GRNFe.Conector;
using Infra.NFe.Conector;
using Infra.Type;
using Infra.TypeExtension;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using Domain.selectable;
using WebserviceClients.Rest;
using Color = System.Drawing.Color;

namespace ValnoVia.ViewModels
{
	public class DistribuicaoDeNFesViewModel : VmBase
	{
		#region class ResumoVM

		/// <summary>
		/// Wraps one ResumoNFeDTO as a grid row; the display properties read through to Resumo and
		/// turn stored codes into names through the VO lookups.
		/// </summary>
		public class ResumoVM : VmBase
		{
			public bool IsNotaDeEntrada { get { return Resumo.TipoDeOperacao == TipoDeOperacaoNFeVO.Entrada.Codigo; } }
			/// <summary>
			/// True when no active company's unformatted CNPJ/CPF equals the recipient's; with no
			/// active companies at all, All returns true.
			/// </summary>
			public bool IsDestinatarioTerceiro { get { return Cache.EmpresaCache.EmpresasAtivas.All(e => e.CnpjCpf.DesformataCnpjCpf() != Resumo.CnpjCpfDestinatario); } }

			public ResumoNFeDTO Resumo { get; }
			public DateTime DataDoRecebimento { get { return Resumo.DataDoRecebimento; } }
			public DateTime? DataDeEntrada { get { return Resumo.DataDeEntrada; } }
			public string ChaveDeAcesso { get { return Resumo.ChaveDeAcesso; } }
			/// <summary>
			/// Cnpj wins when present; Cpf is formatted only when Cnpj is null.
			/// </summary>
			public string CnpjCpf { get { return Resumo.Cnpj != null ? Resumo.Cnpj.FormataCnpjCpf() : Resumo.Cpf.FormataCnpjCpf(); } }
			public string RazaoSocial { get { return Resumo.RazaoSocial; } }
			public string TipoDeOperacao { get { return TipoDeOperacaoNFeVO.Tipo(Resumo.TipoDeOperacao).Nome; } }
			public string SituacaoNFe { get { return SituacaoNFeVO.Situacao(Resumo.SituacaoNFe).Nome; } }
			public string Manifestacao { get { return TipoDeManifestacaoDoDestinatarioVO.Tipo(Resumo.CodigoManifestacao).Nome; } }
			public decimal Valor { get { return Resumo.Valor; } }
			public string NaturezaDaOperacao { get { return Resumo.NaturezaDaOperacao; } }
			/// <summary>
			/// For example, number "123" and series "1" give "123/1"; a summary with no note number
			/// shows null instead of "/".
			/// </summary>
			public string NumeroESerieNotaFiscal
			{
				get
				{
					return Resumo.NumeroNotaFiscal != null
						? Resumo.NumeroNotaFiscal + "/" + Resumo.SerieNotaFiscal
						: null;
				}
			}
			public string InscricaoEstadualDestinatario { get { return Resumo.InscricaoEstadualDestinatario; } }
			/// <summary>
			/// The checks run in order and the first match wins: a cancelled note with no entry
			/// date is Silver, not Firebrick, and an entry note or third-party recipient is
			/// LightSkyBlue whether or not it has an entry date.
			/// </summary>
			public Color Cor
			{
				get
				{
					if (Resumo.SituacaoNFe == SituacaoNFeVO.Cancelada.Codigo || Resumo.SituacaoNFe == SituacaoNFeVO.Denegada.Codigo)
					{
						return Color.Silver;
					}
					if (IsNotaDeEntrada || IsDestinatarioTerceiro)
					{
						return Color.LightSkyBlue;
					}
					if (!Resumo.DataDeEntrada.HasValue)
					{
						return Color.Firebrick;
					}
					return Color.Black;
				}
			}

			public ResumoVM() { }

			public ResumoVM(ResumoNFeDTO resumo)
			{
				Resumo = resumo;
			}
		}

		#endregion class ResumoVM

		#region Campos

		private readonly IDistribuicaoDeNFesView view;
		private readonly NotasFiscaisDeComprasViewModel notasFiscaisDeComprasViewModel;
		/// <summary>
		/// Raw list from the last recuperaResumos; a failed request leaves the earlier list in
		/// place.
		/// </summary>
		private List<ResumoNFeDTO> resumos;
		private FiltroResumosNFesDTO filtro;
		/// <summary>
		/// Snapshot of the last applied filter, taken on first load of Filtro, in AplicaFiltros and
		/// after BaixaDistribuicao; CancelaFiltros copies it back into Filtro.
		/// </summary>
		private FiltroResumosNFesDTO cloneDoFiltro;
		private string argumentoBusca;
		private bool isBotoesDoFiltroVisiveis;
		/// <summary>
		/// Holds every loaded row plus the per-column option lists behind the column auto-filters,
		/// so the rows hidden by a filter can be shown again.
		/// </summary>
		private readonly FilterManager<ResumoVM> filterManager = new FilterManager<ResumoVM>();

		#endregion Campos

		#region Propriedades

		public ExtendedBindingList<ResumoVM> Resumos { get; } = new ExtendedBindingList<ResumoVM>();
		/// <summary>
		/// Each flag gates one action; the action checks the flag again itself before doing
		/// anything.
		/// </summary>
		public bool IsDownloadDeDistribuicoesHabilitado { get { return Login.PodeAcessar(1000); } }
		public bool IsImportacaoDeXmlHabilitada { get { return Login.PodeAcessar(460); } }
		public bool IsManifestarConfirmacaoHabilitado { get { return Login.PodeAcessar(1001); } }
		public bool IsManifestarCienciaHabilitado { get { return Login.PodeAcessar(1002); } }
		public bool IsManifestarDesconhecimentoHabilitado { get { return Login.PodeAcessar(1003); } }
		public bool IsManifestarOperacaoNaoRealizadaHabilitado { get { return Login.PodeAcessar(1004); } }
		/// <summary>
		/// These two return true, so the permission checks in ArmazenaXmls and RecuperaDocumentos
		/// never throw.
		/// </summary>
		public bool IsEnvioDeXmlsHabilitado { get { return true; } }
		public bool IsRecuperacaoDeDocumentosHabilitada { get { return true; } }
		/// <summary>
		/// Raises a change only when the value differs; any edit to company or dates sets it, and
		/// applying or cancelling clears it.
		/// </summary>
		public bool IsBotoesDoFiltroVisiveis
		{
			get
			{
				return isBotoesDoFiltroVisiveis;
			}
			private set
			{
				if (isBotoesDoFiltroVisiveis == value) { return; }
				isBotoesDoFiltroVisiveis = value;
				notify();
			}
		}
		public FiltroResumosNFesDTO Filtro
		{
			get
			{
				if (filtro != null) { return filtro; }
				// With no saved preference the default is the alphabetically first active company
				// and the period from one month ago up to today.
				var textoFiltro = Login.GetPreferencia("FiltroResumosNFes");
				if (textoFiltro == null)
				{
					filtro = new FiltroResumosNFesDTO
					{
						IdEmpresa = Empresas.First().Id,
						PeriodoDeRecebimento = new BasicPeriodoDTO(DateTime.Today.AddMonths(-1), DateTime.Today)
					};
				}
				else
				{
					filtro = JsonConvert.DeserializeObject<FiltroResumosNFesDTO>(textoFiltro);
					// Filtro here already returns the deserialized object, since filtro is no
					// longer null; a saved company id of 0 or a missing period falls back to the
					// same defaults as above.
					filtro.IdEmpresa = Filtro.IdEmpresa == 0 ? Empresas.First().Id : Filtro.IdEmpresa;
					filtro.PeriodoDeRecebimento = Filtro.PeriodoDeRecebimento ?? new BasicPeriodoDTO(DateTime.Today.AddMonths(-1), DateTime.Today);
				}
				// Snapshot taken on first load, so cancelling before any apply goes back to the
				// loaded values.
				cloneDoFiltro = filtro.Clona();
				return filtro;
			}
		}
		public int IdEmpresa
		{
			get
			{
				return Filtro.IdEmpresa;
			}
			set
			{
				if (IdEmpresa == value) { return; }
				Filtro.IdEmpresa = value;
				IsBotoesDoFiltroVisiveis = true;
				notify();
			}
		}
		public string DataInicial
		{
			get
			{
				// DateTime.MinValue shows as an empty box; other dates show as dd/MM/yyyy.
				return Filtro.PeriodoDeRecebimento.DataInicial != DateTime.MinValue
					? Filtro.PeriodoDeRecebimento.DataInicial.ToString("dd/MM/yyyy")
					: string.Empty;
			}
			set
			{
				if (string.Equals(DataInicial, value)) { return; }
				// The text is turned into a date by FormatAndParse; whether the period is usable
				// is checked only in AplicaFiltros.
				Filtro.PeriodoDeRecebimento.DataInicial = value.FormatAndParse();
				IsBotoesDoFiltroVisiveis = true;
				notify();
			}
		}
		public string DataFinal
		{
			get
			{
				return Filtro.PeriodoDeRecebimento.DataFinal != DateTime.MinValue
					? Filtro.PeriodoDeRecebimento.DataFinal.ToString("dd/MM/yyyy")
					: string.Empty;
			}
			set
			{
				if (string.Equals(DataFinal, value)) { return; }
				Filtro.PeriodoDeRecebimento.DataFinal = value.FormatAndParse();
				IsBotoesDoFiltroVisiveis = true;
				notify();
			}
		}
		public string ArgumentoBusca
		{
			get { return argumentoBusca; }
			set
			{
				if (string.Equals(argumentoBusca, value)) { return; }
				argumentoBusca = value;
				notify();
				// Each change to the search text searches the grid again right away.
				procuraResumos();
			}
		}
		public List<EmpresaDTO> Empresas
		{
			// Builds a new list sorted by name on each read; First() on it throws when there is no
			// active company.
			get { return Cache.EmpresaCache.EmpresasAtivas.OrderBy(e => e.Nome).ToList(); }
		}

		#endregion Propriedades

		#region Construtores

		public DistribuicaoDeNFesViewModel(IDistribuicaoDeNFesView view, NotasFiscaisDeComprasViewModel notasFiscaisDeComprasViewModel)
		{
			this.view = view;
			this.notasFiscaisDeComprasViewModel = notasFiscaisDeComprasViewModel;
			// Loads at construction, so the view must already be able to show cursors and
			// messages.
			recuperaResumos();
			carregaResumos();
		}

		#endregion Construtores

		#region Metodos

		/// <summary>
		/// Reloads with the live Filtro, so pending unapplied edits are used for the query but are
		/// not saved or snapshotted.
		/// </summary>
		public void Atualiza()
		{
			try
			{
				recuperaResumos();
				carregaResumos();
			}
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}
		public void AplicaFiltros()
		{
			// Gathers every problem into one message, so the user sees them all at once instead of
			// one per try.
			void valida()
			{
				var validacao = new StringBuilder();
				if (Filtro.IdEmpresa == 0) { validacao.AppendLine("Empresa não informada!"); }
				if (!Filtro.PeriodoDeRecebimento.IsDataInicialInformada) { validacao.AppendLine("Data inicial não informada!"); }
				if (!Filtro.PeriodoDeRecebimento.IsDataFinalInformada) { validacao.AppendLine("Data final não informada!"); }
				if (!Filtro.PeriodoDeRecebimento.IsDataInicialValida) { validacao.AppendLine("Data inicial inválida!"); }
				if (!Filtro.PeriodoDeRecebimento.IsDataFinalValida) { validacao.AppendLine("Data final inválida!"); }
				if (Filtro.PeriodoDeRecebimento.IsDataInicialPosteriorADataFinal) { validacao.AppendLine("Data inicial posterior à final!"); }
				if (validacao.Length > 0) { throw new Exception(validacao.ToString()); }
			}
			try
			{
				valida();
				// Runs only after validation passes: it hides the buttons, then saves the snapshot
				// and the preference before reloading.
				IsBotoesDoFiltroVisiveis = false;
				cloneDoFiltro = Filtro.Clona();
				Login.SetPreferencia("FiltroResumosNFes", JsonConvert.SerializeObject(Filtro));
				recuperaResumos();
				carregaResumos();
			}
			catch (Exception x)
			{
				view.showMessage(x);
			}
		}
		public void CancelaFiltros()
		{
			IsBotoesDoFiltroVisiveis = false;
			// Copies into the existing Filtro object instead of replacing it, then raises change
			// events so the three bound fields show the restored values.
			FiltroResumosNFesDTO.Copia(cloneDoFiltro, Filtro);
			notify("IdEmpresa");
			notify("DataInicial");
			notify("DataFinal");
		}
		public void BaixaDistribuicao()
		{
			try
			{
				if (!IsDownloadDeDistribuicoesHabilitado) { throw new Exception("Sem permissão!"); }
				var empresa = Cache.EmpresaCache.Consulta(Filtro.IdEmpresa);
				if (empresa == null) { throw new Exception("Empresa não encontrada!"); }
				if (empresa.EnderecoDaSede == null) { throw new Exception("Endereço sede da empresa não definido!"); }
				if (empresa.NomeCertificadoNFe == null) { throw new Exception("Empresa não possui um certificado digital vinculado!"); }
				view.showWaitCursor();
				var conector = new NFeConector();
				conector.InicializaComponente(empresa);
				// The last NSU stored on the server for this company is where the Sefaz query
				// resumes.
				var textoUltimoNSU = RestClient.Get<string>("ComprasAPI/DFes/ConsultaUltimoNsu", empresa.CnpjCpf.DesformataCnpjCpf());
				ResumosNFeDTO respostaNFe;
				try
				{
					// The first two digits of the IBGE municipality code are the state code, for
					// example "3550308" gives "35" and then 35.
					var codigoIbgeUf = empresa.EnderecoDaSede.CodigoIbgeDoMunicipio.Left(2).ToInt();
					respostaNFe = conector.ConsultaDistribuicaoDFes(empresa.CnpjCpf.DesformataCnpjCpf(), codigoIbgeUf, textoUltimoNSU.ToLong());
					// An empty result ends here; the outer finally still restores the cursor.
					if (!respostaNFe.Resumos.Any())
					{
						view.showInfo("Nenhuma NFe encontrada!");
						return;
					}
				}
				catch (Exception x)
				{
					// When the query fails, the last NSU is read from the exception text and
					// stored, so the next download starts from it. If the text has no "Último NSU:
					// n" part, the stored NSU is kept.
					var ultimoNSU = Regex.Match(x.Message, @"Último NSU:\s*(\d+)");
					textoUltimoNSU = ultimoNSU.Success ? ultimoNSU.Groups[1].Value : null;
					if (textoUltimoNSU != null) { RestClient.Post("ComprasAPI/DFes/SalvaUltimoNsu", new List<string> { empresa.CnpjCpf.DesformataCnpjCpf(), textoUltimoNSU }); }
					view.showMessage(x);
					return;
				}
				// The downloaded summaries are saved before the grid period changes or the list is
				// reloaded.
				RestClient.Post("ComprasAPI/DFes/SalvaResumos", respostaNFe);
				// Only widens the period. For example, a filter of 01/05 to 31/05 with downloads
				// received on 28/04 and 02/06 becomes 28/04 to 02/06, so every new summary falls
				// inside it.
				var dataMenor = respostaNFe.Resumos.Min(r => r.DataDoRecebimento);
				var dataMaior = respostaNFe.Resumos.Max(r => r.DataDoRecebimento);
				if (dataMenor < Filtro.PeriodoDeRecebimento.DataInicial) { Filtro.PeriodoDeRecebimento.DataInicial = dataMenor; }
				if (dataMaior > Filtro.PeriodoDeRecebimento.DataFinal) { Filtro.PeriodoDeRecebimento.DataFinal = dataMaior; }
				notify("DataInicial");
				notify("DataFinal");
				// The widened period becomes the applied filter and is saved, just as in
				// AplicaFiltros.
				cloneDoFiltro = Filtro.Clona();
				Login.SetPreferencia("FiltroResumosNFes", JsonConvert.SerializeObject(Filtro));
				recuperaResumos();
				carregaResumos();
			}
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}
		public void ImportaXml(IEnumerable<int> indices)
		{
			try
			{
				if (!IsImportacaoDeXmlHabilitada) { throw new Exception("Sem permissão!"); }
				// Checks the selection against the last row index; only the first index is used,
				// and any ArgumentOutOfRangeException in this block ends the action with no
				// message.
				ValidadorDeIndices.Valida(indices, Resumos.LastIndex, true);
				var resumoVM = Resumos[indices.First()];
				if (resumoVM.Resumo.SituacaoNFe == SituacaoNFeVO.Cancelada.Codigo) { throw new Exception("Nota fiscal cancelada!"); }
				if (resumoVM.Resumo.SituacaoNFe == SituacaoNFeVO.Denegada.Codigo) { throw new Exception("Nota fiscal denegada!"); }
				view.showWaitCursor();
				var idResumo = resumoVM.Resumo.Id;
				// With no note number the XML is fetched from the Sefaz by access key; otherwise
				// the stored XML is read from the API by summary id.
				var xml = resumoVM.Resumo.NumeroNotaFiscal == null
						? recuperaXmlDaSefaz(resumoVM)
						: recuperaXmlDoResumo(idResumo);
				view.showDefaultCursor();
				if (xml == null) { throw new Exception("Arquivo XML da NFe não encontrado!"); }
				notasFiscaisDeComprasViewModel.ImportaNota(xml.ToMemoryStream());
				// Refreshes the grid rows after the note is handed to the purchase-notes view
				// model.
				Resumos.ResetBindings();
			}
			catch (ArgumentOutOfRangeException) { }
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}
		/// <summary>
		/// Shares the import permission; unlike ImportaXml, denied notes are allowed here and only
		/// cancelled ones are refused.
		/// </summary>
		public void ConsultaDanfe(IEnumerable<int> indices)
		{
			try
			{
				if (!IsImportacaoDeXmlHabilitada) { throw new Exception("Sem permissão!"); }
				ValidadorDeIndices.Valida(indices, Resumos.LastIndex, true);
				var resumoVM = Resumos[indices.First()];
				if (resumoVM.Resumo.SituacaoNFe == SituacaoNFeVO.Cancelada.Codigo) { throw new Exception("Nota fiscal cancelada!"); }
				view.showWaitCursor();
				var idResumo = resumoVM.Resumo.Id;
				var xml = resumoVM.Resumo.NumeroNotaFiscal == null
					? recuperaXmlDaSefaz(resumoVM)
					: recuperaXmlDoResumo(idResumo);
				view.showDefaultCursor();
				if (xml == null) { throw new Exception("Arquivo XML da NFe não encontrado!"); }
				// The company is looked up again because the API path for the XML does not check
				// it; only its presence is checked before the DANFE is built.
				var empresa = Cache.EmpresaCache.Consulta(Filtro.IdEmpresa);
				if (empresa == null) { throw new Exception("Empresa não encontrada!"); }
				view.showWaitCursor();
				var conector = new NFeConector();
				conector.InicializaComponente(empresa);
				var danfe = conector.GeraDanfeEmPdf(xml);
				view.showDefaultCursor();
				view.ApresentaDocumentoPdf(danfe);
			}
			catch (ArgumentOutOfRangeException) { }
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}
		public void EnviaManifestacao(IEnumerable<int> indices, int codigoManifestacao)
		{
			try
			{
				// The code must be one of the four known kinds and its own permission must be
				// granted; any other code is refused as no permission.
				if (!(
					(codigoManifestacao == TipoDeManifestacaoDoDestinatarioVO.Confirmacao.Codigo && IsManifestarConfirmacaoHabilitado)
					|| (codigoManifestacao == TipoDeManifestacaoDoDestinatarioVO.Ciencia.Codigo && IsManifestarCienciaHabilitado)
					|| (codigoManifestacao == TipoDeManifestacaoDoDestinatarioVO.Desconhecimento.Codigo && IsManifestarDesconhecimentoHabilitado)
					|| (codigoManifestacao == TipoDeManifestacaoDoDestinatarioVO.OperacaoNaoRealizada.Codigo && IsManifestarOperacaoNaoRealizadaHabilitado)
				)) { throw new Exception("Sem permissão!"); }
				ValidadorDeIndices.Valida(indices, Resumos.LastIndex, true);
				var resumoVM = Resumos[indices.First()];
				if (resumoVM.Resumo.SituacaoNFe == SituacaoNFeVO.Cancelada.Codigo) { throw new Exception("Nota fiscal cancelada!"); }
				if (resumoVM.Resumo.SituacaoNFe == SituacaoNFeVO.Denegada.Codigo) { throw new Exception("Nota fiscal denegada!"); }
				string justificativa = null;
				// Only the operation-not-realized kind asks for a justification, and a null from
				// the dialog cancels the action with no message.
				if (codigoManifestacao == TipoDeManifestacaoDoDestinatarioVO.OperacaoNaoRealizada.Codigo)
				{
					justificativa = view.EditaJustificativa();
					if (justificativa == null) { return; }
				}
				var empresa = Cache.EmpresaCache.Consulta(Filtro.IdEmpresa);
				if (empresa == null) { throw new Exception("Empresa não encontrada!"); }
				if (empresa.EnderecoDaSede == null) { throw new Exception("Endereço sede da empresa não definido!"); }
				if (empresa.NomeCertificadoNFe == null) { throw new Exception("Empresa não possui um certificado digital vinculado!"); }
				view.showWaitCursor();
				var conector = new NFeConector();
				conector.InicializaComponente(empresa);
				var respostaNFe = conector.TransmiteManifestacaoDoDestinatario(codigoManifestacao, empresa.CnpjCpf.DesformataCnpjCpf(), justificativa, resumoVM.Resumo.ChaveDeAcesso);
				// A rejection for duplicity counts as success, so sending a manifestation the
				// Sefaz already has still records it on the server.
				if (respostaNFe.Evento.InfEvento.IsRejeicao && !respostaNFe.Evento.InfEvento.IsRejeicaoPorDuplicidade)
				{
					throw new Exception(string.Format("{0} - {1}", respostaNFe.Evento.InfEvento.CStat, respostaNFe.Evento.InfEvento.XMotivo));
				}
				var manifestacao = new RegistroDeManifestacaoDoDestinatarioDTO { CodigoManifestacao = codigoManifestacao, IdResumo = resumoVM.Resumo.Id };
				RestClient.Post("ComprasAPI/DFes/RegistraManifestacaoDoDestinatario", manifestacao);
				// Updates the in-memory summary so the Manifestacao column changes without a
				// reload.
				resumoVM.Resumo.CodigoManifestacao = codigoManifestacao;
				Resumos.ResetBindings();
			}
			catch (ArgumentOutOfRangeException) { }
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}
		public void CopiaChaveDeAcesso(IEnumerable<int> indices)
		{
			try
			{
				ValidadorDeIndices.Valida(indices, Resumos.LastIndex, true);
				// Copies the access key of the first selected row.
				Clipboard.SetDataObject(Resumos[indices.First()].ChaveDeAcesso);
			}
			catch (ArgumentOutOfRangeException) { }
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}
		public void OrdenaResumos(string nomeDaPropriedade)
		{
			try
			{
				view.showWaitCursor();
				// The view passes the property name of the column to sort by.
				Resumos.Sort(nomeDaPropriedade);
			}
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}
		public void FiltraResumos(string nomeDaPropriedade)
		{
			try
			{
				var selectableList = filterManager.GetOptions(nomeDaPropriedade);
				// The dialog edits a clone, so cancelling it leaves the current selections
				// untouched; on confirm the clone is copied back into the original list by ref.
				var selectableListClone = CloneObject<SelectableList>.Clone(selectableList);
				if (!view.SelecionaOpcoesDeAutoFiltro(selectableListClone)) { return; }
				CloneObject<SelectableList>.Clone(selectableListClone, ref selectableList);
				view.showWaitCursor();
				filterManager.ApplyFilters();
				Resumos.Replace(filterManager.FilteredData);
				// Replace shows the filtered rows again, so an active text search is run once more
				// over them.
				if (argumentoBusca != null) { procuraResumos(); }
			}
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}
		public bool FiltroAtivado(string nomeDaPropriedade)
		{
			// Answers, per property name, whether a column auto-filter is active.
			return filterManager != null && filterManager.IsFiltered(nomeDaPropriedade);
		}
		public void ArmazenaXmls(string[] fileNames)
		{
			try
			{
				if (!IsEnvioDeXmlsHabilitado) { throw new Exception("Sem permissão!"); }
				if (fileNames == null || fileNames.Length == 0) { throw new Exception("Nenhum arquivo informado!"); }
				view.showWaitCursor();
				var memoryStream = new MemoryStream();
				// leaveOpen is true, so memoryStream is still readable after zip.Dispose, which
				// must come before ToArray for the archive to be complete.
				var zip = new ZipArchive(memoryStream, ZipArchiveMode.Create, true);
				foreach (var fileName in fileNames)
				{
					FileStream fileStream = null;
					Stream zipFileStream = null;
					try
					{
						// Entries use only the file name, so two files with the same name in
						// different folders give two entries with the same name.
						var entryName = Path.GetFileName(fileName);
						zipFileStream = zip.CreateEntry(entryName, CompressionLevel.Optimal).Open();
						fileStream = File.OpenRead(fileName);
						fileStream.CopyTo(zipFileStream);
					}
					finally
					{
						// Both streams are closed even when the copy fails; the exception still
						// aborts the whole upload.
						fileStream?.Close();
						zipFileStream?.Close();
					}
				}
				zip.Dispose();
				var bytes = memoryStream.ToArray();
				var envelope = new EnvelopeDTO { DadosAsByteArray = bytes };
				RestClient.Post("ComprasAPI/DFes/ArmazenaXmls", envelope);
				view.showInfo("Arquivos enviados com sucesso!");
			}
			catch (ArgumentOutOfRangeException) { }
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}
		public void RecuperaDocumentos()
		{
			try
			{
				if (!IsRecuperacaoDeDocumentosHabilitada) { throw new Exception("Sem permissão!"); }
				view.showWaitCursor();
				// Asks the API for the missing NSUs of the current company; a null or empty answer
				// only shows a notice.
				var nsusAusentes = RestClient.Get<List<string>>("ComprasAPI/DFes/NsusAusentes", IdEmpresa);
				view.showDefaultCursor();
				if (nsusAusentes == null || !nsusAusentes.Any())
				{
					view.showInfo("Não há documentos a recuperar!");
					return;
				}
				// The view handles recovering the listed NSUs itself.
				view.RecuperaDocumentos(IdEmpresa, nsusAusentes);
			}
			catch (ArgumentOutOfRangeException) { }
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}

		#endregion Metodos

		#region Metodos privados

		/// <summary>
		/// On failure the message is shown and resumos keeps its earlier value, which
		/// carregaResumos then shows again.
		/// </summary>
		private void recuperaResumos()
		{
			try
			{
				view.showWaitCursor();
				resumos = RestClient.Post<List<ResumoNFeDTO>>("ComprasAPI/DFes/ListaResumos", Filtro);
			}
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}
		private void carregaResumos()
		{
			try
			{
				view.showWaitCursor();
				// List events are off while rows are added, so the grid is not redrawn once per
				// row; a single ResetBindings redraws it at the end.
				Resumos.ClearAll();
				Resumos.RaiseListChangedEvents = false;
				foreach (var resumo in resumos)
				{
					Resumos.AddItem(new ResumoVM(resumo));
				}
				// filterManager gets the full row set first, then the grid shows only rows that
				// pass the existing column filters; the text search is not applied here.
				filterManager.ReplaceOriginalData(Resumos);
				Resumos.Replace(filterManager.FilteredData.ToList());
				Resumos.RaiseListChangedEvents = true;
				Resumos.ResetBindings();
			}
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}
		private string recuperaXmlDaSefaz(ResumoVM resumoVM)
		{
			var empresa = Cache.EmpresaCache.Consulta(Filtro.IdEmpresa);
			if (empresa == null) { throw new Exception("Empresa não encontrada!"); }
			if (empresa.EnderecoDaSede == null) { throw new Exception("Endereço sede da empresa não definido!"); }
			if (empresa.NomeCertificadoNFe == null) { throw new Exception("Empresa não possui um certificado digital vinculado!"); }
			view.showWaitCursor();
			var conector = new NFeConector();
			conector.InicializaComponente(empresa);
			// A summary with no manifestation first gets a Ciência sent and recorded; a rejection
			// other than duplicity is only shown as a notice, and the download is still tried.
			if (resumoVM.Resumo.CodigoManifestacao == TipoDeManifestacaoDoDestinatarioVO.SemManifestacao.Codigo)
			{
				var resposta = conector.TransmiteManifestacaoDoDestinatario(TipoDeManifestacaoDoDestinatarioVO.Ciencia.Codigo, empresa.CnpjCpf.DesformataCnpjCpf(), null, resumoVM.Resumo.ChaveDeAcesso);
				if (resposta.Evento.InfEvento.IsRejeicao && !resposta.Evento.InfEvento.IsRejeicaoPorDuplicidade)
				{
					view.showInfo(string.Format("{0} - {1}", resposta.Evento.InfEvento.CStat, resposta.Evento.InfEvento.XMotivo));
				}
				else
				{
					resumoVM.Resumo.CodigoManifestacao = TipoDeManifestacaoDoDestinatarioVO.Ciencia.Codigo;
					var manifestacao = new RegistroDeManifestacaoDoDestinatarioDTO { CodigoManifestacao = TipoDeManifestacaoDoDestinatarioVO.Ciencia.Codigo, IdResumo = resumoVM.Resumo.Id };
					RestClient.Post("ComprasAPI/DFes/RegistraManifestacaoDoDestinatario", manifestacao);
				}
			}
			// Here the state code goes as the two-character string, not as a number as in
			// BaixaDistribuicao.
			var resultadoDaEntrega = conector.ConsultaDistribuicaoNFePelaChave(empresa.EnderecoDaSede.CodigoIbgeDoMunicipio.Left(2), empresa.CnpjCpf.DesformataCnpjCpf(), resumoVM.Resumo.ChaveDeAcesso);
			if (resultadoDaEntrega.IsRejeicao)
			{
				throw new Exception(string.Format("{0} - {1}", resultadoDaEntrega.CStat, resultadoDaEntrega.XMotivo));
			}
			// Returns the first document in the lot's zipped documents.
			return resultadoDaEntrega.Lote.DocsZip.First().Documento;
		}
		private string recuperaXmlDoResumo(int idResumo)
		{
			// Reads the stored summary by id; its ArquivoXml can be null, and callers report that
			// as XML not found.
			var dto = RestClient.Get<ResumoNFeDTO>("ComprasAPI/DFes/Resumo/", idResumo);
			return dto.ArquivoXml;
		}
		/// <summary>
		/// Runs the grid's own text search with argumentoBusca over the rows currently shown.
		/// </summary>
		private void procuraResumos()
		{
			try
			{
				view.showWaitCursor();
				Resumos.Search(argumentoBusca);
			}
			catch (Exception x)
			{
				view.showMessage(x);
			}
			finally
			{
				view.showDefaultCursor();
			}
		}

		#endregion Metodos privados
	}
}
