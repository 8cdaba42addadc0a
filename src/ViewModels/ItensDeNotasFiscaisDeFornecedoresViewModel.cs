/*
 * Backs a screen that lists supplier invoice items for a date period. It fetches the rows from the
 * purchasing web service, fills their display names from local caches, and keeps a separate totals
 * row as the last element of Itens. CarregaItens loads the list, FiltraItens narrows it through a
 * FilterManager, and changes to TextoParaBusca run a search through the propertyChanged handler.
 * Each of these ends in calculaTotais, which relies on the totals row being last whenever Total is
 * not null. AcessaNota opens one invoice through the view and then refreshes or removes that
 * invoice's rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.selectable;
using Domain.service;
using Facilities.Caches;
using Facilities.classes;
using GRBase.viewModel;
using ValnoVia.Interfaces;
using Infra.Type;
using Services = WebserviceClients.Services;

namespace ValnoVia.ViewModels {
	public class ItensDeNotasFiscaisDeFornecedoresViewModel : VmBase {
		private readonly IItensDeNotaFiscalDeFornecedoresView view;
		private readonly PeriodoDTO periodo = new PeriodoDTO();
		/// <summary>
		/// Stays null until the first CarregaItens, which is why FiltroAtivado checks it.
		/// </summary>
		private FilterManager<ItemDeNotaFiscalDeFornecedorProxy> filterManager;
		private string textoDeBusca;
		private ExtendedBindingList<ItemDeNotaFiscalDeFornecedorProxy> itens;
		/// <summary>
		/// While not null, this is the last element of Itens, and calculaTotais removes it before
		/// summing.
		/// </summary>
		private ItemDeNotaFiscalDeFornecedorProxy total;

		public ItensDeNotasFiscaisDeFornecedoresViewModel(IItensDeNotaFiscalDeFornecedoresView view) {
			this.view = view;
			Cache.Atualiza(new List<CacheBase> { Cache.EmpresaCache, Cache.ItemDeEstoqueCache, Cache.AnoAgricolaCache, Cache.ItemDeImobilizadoCache });
			// Runs before the handler is attached. The date setters also write the read values
			// back to the preferences.
			inicializaPeriodo();
			Itens = new ExtendedBindingList<ItemDeNotaFiscalDeFornecedorProxy>();
			PropertyChanged += propertyChanged;
		}

		public string TextoParaBusca {
			get { return textoDeBusca; }
			set {
				// Setting the same text raises no notification, so no search runs and the totals
				// are not recalculated.
				if (string.Equals(textoDeBusca, value, StringComparison.Ordinal)) {
					return;
				}
				textoDeBusca = value;
				notify("TextoParaBusca");
			}
		}

		public ExtendedBindingList<ItemDeNotaFiscalDeFornecedorProxy> Itens {
			get { return itens; }
			set {
				if (Equals(itens, value)) {
					return;
				}
				itens = value;
				notify("Itens");
			}
		}

		public ItemDeNotaFiscalDeFornecedorProxy Total {
			get { return total; }
			set {
				if (Equals(total, value)) {
					return;
				}
				total = value;
				notify("Total");
			}
		}

		public DateTime DataInicial {
			get { return periodo.DataInicial; }
			set {
				if (Equals(DataInicial, value)) {
					return;
				}
				periodo.DataInicial = value;
				// Saved under the key that inicializaPeriodo reads back. DescricaoDoPeriodo is
				// notified as well because it is derived from periodo.
				Login.SetPreferencia("ItensDeNotasFiscaisDeFornecedoresDataInicial", value);
				notify("DescricaoDoPeriodo");
				notify("DataInicial");
			}
		}

		public DateTime DataFinal {
			get { return periodo.DataFinal; }
			set {
				if (Equals(DataFinal, value)) {
					return;
				}
				periodo.DataFinal = value;
				Login.SetPreferencia("ItensDeNotasFiscaisDeFornecedoresDataFinal", value);
				notify("DescricaoDoPeriodo");
				notify("DataFinal");
			}
		}

		public string DescricaoDoPeriodo {
			get { return periodo.Descricao; }
		}

		public bool UnidadeDeNegocioVisivel
		{
			get { return Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("CLASSIFICAR_TITULOS_POR_UNIDADE_DE_NEGOCIO"); }
		}

		public void SelecionaPeriodo() {
			// The view edits a copy, so a cancelled dialog leaves the current period and the
			// loaded list untouched.
			var novoPeriodo = periodo.Clone();
			if (view.EditaPeriodo(novoPeriodo, 730) == false) {
				return;
			}
			DataInicial = novoPeriodo.DataInicial;
			DataFinal = novoPeriodo.DataFinal;
			CarregaItens();
		}

		public void CarregaItens() {
			try {
				view.showWaitCursor();
				// Detached so that clearing TextoParaBusca below cannot reach calculaTotais. After
				// Replace, the last element is a data row, and calculaTotais would remove it while
				// the old Total is still set.
				PropertyChanged -= propertyChanged;
				var itens = Services.Compras.ListaItensDeNotasFiscaisDeFornecedores(Login.SessionId, DataInicial, DataFinal).ToList();
				// Built once per load so each item's cost centre is a dictionary lookup. A
				// duplicate Id makes ToDictionary throw, and the catch below reports it.
				var centros = CacheLocal.CentrosDeCustos.ToDictionary(c => c.Id);
				foreach (var item in itens) {
					item.NomeDaEmpresa = Cache.EmpresaCache.Consulta(item.IdEmpresa)?.RazaoSocial;
					// Items without a stock item get null item and group names. Any id missing
					// from a cache likewise leaves the matching name null.
					var itemDeEstoqueDoItem = item.IdItemDeEstoque.HasValue ? Cache.ItemDeEstoqueCache.Consulta(item.IdItemDeEstoque.Value) : null;
					item.NomeDoItemDeEstoque = itemDeEstoqueDoItem?.Nome;
					item.NomeDoGrupoDeEstoque = Cache.GrupoDeEstoqueCache.Consulta(itemDeEstoqueDoItem?.IdGrupo)?.Nome;
					item.AbreviaturaDaUnidadeDeMedida = Cache.UnidadeDeMedidaCache.Consulta(item.IdUnidadeDeMedida)?.Abreviatura;
					var fornecedor = Cache.ClienteFornecedorCache.Consulta(item.IdFornecedor);
					item.NomeDoFornecedor = fornecedor?.Nome;
					item.SiglaDoEstadoDeOrigem = fornecedor?.Municipio?.SiglaDoEstado;
					item.NomeDoLocalDeArmazenagem = Cache.LocalDeArmazenagemCache.Consulta(item.IdLocalDeArmazenagem)?.Nome;
					item.NomeDaUnidadeDeNegocio = Cache.UnidadeDeNegocioCache.Consulta(item.IdUnidadeDeNegocio)?.Nome;
					var imobilizado = Cache.ItemDeImobilizadoCache.Consulta(item.IdItemDeImobilizado);
					item.CodigoDeFrota = imobilizado?.CodigoDeFrota;
					item.DescricaoDoImobilizado = imobilizado?.Descricao;
					var contaContabil = Cache.ContaContabilCache.ConsultaContaPorId(item.IdContaDebito);
					// Shown as "Classificacao - Nome (CodigoReduzido)", or null when the account
					// is not found.
					item.NomeDaContaDeDebito = contaContabil == null ? null : $"{contaContabil.Classificacao} - {contaContabil.Nome} ({contaContabil.CodigoReduzido})";
					item.NomeDoCentroDeCusto = item.IdCentroDeCusto.HasValue && centros.ContainsKey(item.IdCentroDeCusto.Value) ? centros[item.IdCentroDeCusto.Value].Nome : null;
				}
				// Events are suppressed during Replace and then replaced by a single
				// ResetBindings, so the view redraws once instead of per item.
				Itens.RaiseListChangedEvents = false;
				Itens.Replace(itens);
				Itens.RaiseListChangedEvents = true;
				Itens.ResetBindings();
				TextoParaBusca = string.Empty;
				// Built before calculaTotais runs, so the filter source holds only the loaded rows
				// and never the totals row.
				filterManager = new FilterManager<ItemDeNotaFiscalDeFornecedorProxy>(Itens.ToList());
				// Cleared so calculaTotais appends a fresh totals row instead of removing Last,
				// which is now a data row.
				Total = null;
				calculaTotais();
			} catch (Exception e) {
				view.showMessage(e);
			} finally {
				PropertyChanged += propertyChanged;
				view.showDefaultCursor();
			}
		}

		public void OrdenaItens(string nomeDaPropriedade) {
			Itens.Sort(nomeDaPropriedade);
		}

		public void FiltraItens(string nomeDaPropriedade) {
			try {
				var options = filterManager.GetOptions(nomeDaPropriedade);
				// The dialog edits a copy. The options owned by filterManager change only when the
				// user confirms, by copying the copy back at the next step.
				var clone = CloneObject<SelectableList>.Clone(options);
				if (!view.SelecionaOpcoesDeAutoFiltro(clone)) {
					return;
				}
				CloneObject<SelectableList>.Clone(clone, ref options);
				filterManager.ApplyFilters();
				// The search is cleared while the totals row is still last, before Replace drops it.
				TextoParaBusca = string.Empty;
				// FilteredData comes from the rows given to filterManager, so it has no totals
				// row. Total is reset so calculaTotais only appends.
				Itens.Replace(filterManager.FilteredData.ToList());
				Total = null;
				calculaTotais();
			} catch (Exception e) {
				view.showMessage(e);
			} finally {
				view.showDefaultCursor();
			}
		}

		public bool FiltroAtivado(string nomeDaPropriedade) {
			return filterManager != null && filterManager.IsFiltered(nomeDaPropriedade);
		}

		public void AcessaNota(int indice) {
			try {
				// The last row is the totals row and belongs to no invoice. With no selection, an
				// index outside the list ends in the ArgumentOutOfRangeException handler below.
				if (indice == Itens.Count - 1) {
					return;
				}
				var itemSelecionado = Itens[indice];
				var nota = carregaNota(itemSelecionado.IdNota);
				var acessoAosLocais = acessoPermitidoAosLocaisDeArmazenagem(nota);
				// A different permission code is checked when the invoice has an integrated value
				// above zero. The invoice opens read-only if either this check or the
				// storage-location check fails.
				var acessoDeEdicao = nota.ValorIntegrado > 0m ? Login.PodeAcessar(229) : Login.PodeAcessar(69);
				var somenteLeitura = !acessoAosLocais || !acessoDeEdicao;
				if (!view.ApresentaNota(nota, somenteLeitura)) {
					return;
				}
				// Copied with ToList because rows are removed inside the loop. Rows are only
				// updated or removed, never added, even if the edited invoice gained items.
				foreach (var item in Itens.Where(i => i.IdNota == nota.Id).ToList()) {
					var itemDaNota = nota.Itens.Where(i => i.Id == item.IdItem).FirstOrDefault();
					if (itemDaNota == null) {
						Itens.Remove(item);
					} else {
						adapta(nota, itemDaNota, item);
					}
				}
				// The totals row stayed last through the removals, so calculaTotais can drop it
				// and sum again.
				calculaTotais();
			} catch(ArgumentOutOfRangeException) {
				view.showInfo("Nenhum item selecionado!");
			}
			catch (Exception e) {
				view.showMessage(e);
			}
			finally {
				view.showDefaultCursor();
			}
		}

		private void inicializaPeriodo() {
			// Defaults to one month before today through today when no preference is stored.
			DataInicial = Login.GetPreferenciaAsDateTime("ItensDeNotasFiscaisDeFornecedoresDataInicial", DateTime.Today.AddMonths(-1));
			DataFinal = Login.GetPreferenciaAsDateTime("ItensDeNotasFiscaisDeFornecedoresDataFinal", DateTime.Today);
		}

		private bool acessoPermitidoAosLocaisDeArmazenagem(NotaFiscalDeCompraDTO nota) {
			var idsLocaisDaNota = nota.Itens.Where(item => item.IdLocalDeArmazenagem.HasValue).Select(item => item.IdLocalDeArmazenagem).Distinct();
			if (!idsLocaisDaNota.Any()) {
				return true;
			}
			// Example: the invoice uses locations 3 and 5 and only 3 is permitted, so the count is
			// 1 against 2 and access is denied.
			return Cache.LocalDeArmazenagemCache.LocaisPermitidos.Where(local => idsLocaisDaNota.Contains(local.Id)).Count() == idsLocaisDaNota.Count();
		}

		private NotaFiscalDeCompraDTO carregaNota(int idNota) {
			// The cursor is not restored if the call throws. AcessaNota's finally does that.
			view.showWaitCursor();
			var nota = Services.Compras.ConsultaNotaFiscalDeCompra(Login.SessionId, idNota);
			view.showDefaultCursor();
			return nota;
		}

		private void calculaTotais() {
			// Example: data rows with ValorBruto 100 and 50 give a total of 150. The old totals
			// row is removed first, so it is never summed into itself.
			if (Total == null) {
				Total = new ItemDeNotaFiscalDeFornecedorProxy();
			} else {
				Itens.RemoveItem(Itens.Last());
			}
			Total.ValorBruto = Itens.Sum(i => i.ValorBruto);
			Total.ValorAcrescimosEDescontos = Itens.Sum(i => i.ValorAcrescimosEDescontos);
			Total.ValorRateioFrete = Itens.Sum(i => i.ValorRateioFrete);
			Total.ValorFinalLiquido = Itens.Sum(i => i.ValorFinalLiquido);
			Itens.AddItem(Total);
		}

		private void adapta(NotaFiscalDeCompraDTO nota, NotaFiscalDeCompraDTO.ItemDTO item, ItemDeNotaFiscalDeFornecedorProxy proxy) {
			proxy.IdNota = nota.Id;
			// Falls back to 0 when the invoice has no company. Names come from the invoice DTO
			// rather than the caches. Fields not set here, such as group, account and cost-centre
			// names, keep their loaded values.
			proxy.IdEmpresa = nota.Empresa?.Id ?? 0;
			proxy.IdFornecedor = nota.IdFornecedor;
			proxy.IdItemDeEstoque = item.IdItem;
			proxy.IdUnidadeDeMedida = item.IdUnidade;
			proxy.IdLocalDeArmazenagem = item.IdLocalDeArmazenagem;
			proxy.IdUnidadeDeNegocio = nota.IdUnidadeDeNegocio;
			proxy.IdItemDeImobilizado = item.ItemDeImobilizado?.Id;
			proxy.DataDeEmissao = nota.DataDeEmissao;
			proxy.DataDeEntrada = nota.DataDeEntrada;
			proxy.NumeroNotaFiscal = nota.NumeroNotaFiscal;
			proxy.Destino = item.Destino;
			proxy.Especificacoes = item.Especificacoes;
			proxy.Quantidade = item.Quantidade;
			proxy.ValorUnitario = item.ValorUnitario;
			proxy.ValorBruto = item.Valor;
			proxy.ValorAcrescimosEDescontos = item.ValorAcrescimosEDescontos;
			proxy.ValorRateioFrete = item.ValorRateioFrete;
			proxy.ValorFinalLiquido = item.ValorFinalLiquido;
			proxy.NomeDaEmpresa = nota.Empresa?.RazaoSocial;
			proxy.NomeDoFornecedor = nota.NomeDoFornecedor;
			proxy.AbreviaturaDaUnidadeDeMedida = item.AbreviaturaDaUnidade;
			proxy.NomeDoItemDeEstoque = item.NomeDoItemDeEstoque;
			proxy.NomeDoLocalDeArmazenagem = item.NomeDoLocalDeArmazenagem;
			proxy.IdOrdemDeCompra = item.IdOrdemDeCompra;
			proxy.NomeDaUnidadeDeNegocio = nota.NomeDaUnidadeDeNegocio;
			proxy.CodigoDeFrota = item.ItemDeImobilizado?.CodigoDeFrota;
			proxy.DescricaoDoImobilizado = item.ItemDeImobilizado?.Descricao;
		}

		private void propertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			// Only search changes are handled. The totals are rebuilt afterwards over whatever
			// rows Itens now exposes.
			if (e.PropertyName == "TextoParaBusca") {
				Itens.Search(TextoParaBusca);
				calculaTotais();
			}
		}
	}
}
