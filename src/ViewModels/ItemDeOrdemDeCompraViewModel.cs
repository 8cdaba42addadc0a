/*
 * Wraps one purchase-order item for an edit screen. Each property reads from and writes straight
 * into the shared item object, and raises change notifications for the screen. Changes to
 * quantity, unit price, gross value or discount recompute the derived money values in a fixed
 * order. Selection commands ask the view to show a picker, copy the chosen record's fields into
 * the item and notify the affected properties. Salva only validates and closes. Every public
 * method catches exceptions and passes them to view.showMessage.
 */
using DataTransfer.DTO;
using Facilities.Caches;
using GRBase.viewModel;
using ValnoVia.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using static Constants.Constants;

namespace ValnoVia.ViewModels
{
	public class ItemDeOrdemDeCompraViewModel : VmBase
	{
		/// <summary>
		/// The item is edited in place and this class keeps no copy of it, so every accepted change
		/// is already in the caller's DTO before Salva runs.
		/// </summary>
		public ItemDeOrdemDeCompraViewModel(IItemDeOrdemDeCompraView view, OrdemDeCompraDTO ordem, OrdemDeCompraDTO.Item item, bool isModoConsulta)
		{
			this.view = view;
			this.ordem = ordem;
			this.item = item;
			IsModoConsulta = isModoConsulta;
		}

		#region Propriedades

		public bool IsModoConsulta { get; }
		/// <summary>
		/// This is read from the system parameter cache on every access rather than stored, and the
		/// visibility flags below follow from it.
		/// </summary>
		public bool IsCustomizacaoDORNEVO => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS");

		public bool IsPrioridadeVisivel => !IsCustomizacaoDORNEVO;
		public bool IsValorUnitarioMedioVisivel => !IsCustomizacaoDORNEVO;
		public bool IsValorNaoReembolsavelVisivel => IsCustomizacaoDORNEVO;
		/// <summary>
		/// The two destination strings must match the ones tested in the Destino setter, or the
		/// asset fields could be hidden while still holding values.
		/// </summary>
		public bool IsImobilizadoVisivel => !IsCustomizacaoDORNEVO && (item.Destino == "Manutenção preventiva de ativo fixo" || item.Destino == "Manutenção corretiva de ativo fixo");
		
		/// <summary>
		/// A null Origens list yields null from the ?. call, which is not equal to true, so the
		/// result is false.
		/// </summary>
		public bool IsVinculadaARequisicao => item.Origens?.Any() == true;
		
		public bool IsPermitidaAlteracaoDeOrdemVinculadaARequisicao => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("PERMITIR_ALTERACAO_ORDEM_DE_COMPRA_VINCULADA_A_REQUISICAO");

		public bool IsItemDeEstoqueHabilitado => !IsVinculadaARequisicao;
		public bool IsDadosDaRequisicaoHabilitados => !IsVinculadaARequisicao || IsPermitidaAlteracaoDeOrdemVinculadaARequisicao;
		public bool IsPermitirOrdensSemCodigoItem => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("PERMITIR_ORDENS_DE_COMPRA_SEM_CODIGO_ITEM");
		/// <summary>
		/// Once SelecionaItemDeEstoque sets IdItemDeEstoque, this becomes false and the name is
		/// fixed to the stock item, which is why that method notifies this property.
		/// </summary>
		public bool IsNomeDoItemHabilitado => IsPermitirOrdensSemCodigoItem && !item.IsDestinoEstoque && item.IdItemDeEstoque is null;
		public bool IsQuantidadeHabilitada => !IsVinculadaARequisicao;

		public bool IsEdicaoDeOrigensVisivel => IsVinculadaARequisicao;

		/// <summary>
		/// The "Serviços agrícolas" order type swaps stock-item selection for an operation and a
		/// culture, which SelecionaOperacaoAgricola and SelecionaCultura combine into the item
		/// name.
		/// </summary>
		public bool IsOperacaoAgricolaVisivel => ordem.TipoDeOrdem == "Serviços agrícolas";
		public bool IsCulturaVisivel => ordem.TipoDeOrdem == "Serviços agrícolas";
		public bool IsItemDeEstoqueVisivel => ordem.TipoDeOrdem != "Serviços agrícolas";

		public bool IsDestinoHabilitado => IsDadosDaRequisicaoHabilitados;

		public string? Prioridade
		{
			get { return item.Prioridade; }
			set
			{
				// An ordinal comparison returns early on an unchanged value, so setting the same
				// text does not raise notifications. The other setters follow the same pattern.
				if (String.Equals(Prioridade, value, StringComparison.Ordinal))
					return;
				item.Prioridade = value;
				notify();
			}
		}

		public string? Destino
		{
			get { return item.Destino; }
			set
			{
				if (String.Equals(Destino, value, StringComparison.Ordinal)) return;
				item.Destino = value;

				// When the destination leaves the two fixed-asset maintenance values, the linked
				// asset is cleared because IsImobilizadoVisivel then hides those fields.
				if (item.Destino is not "Manutenção corretiva de ativo fixo" and not "Manutenção preventiva de ativo fixo")
				{
					item.IdItemDeImobilizado = null;
					item.CodigoDeFrota = null;
					item.DescricaoDeItemDeImobilizado = null;
					notify(nameof(CodigoDeFrota));
					notify(nameof(DescricaoDeItemDeImobilizado));
				}

				
				notify(nameof(IsImobilizadoVisivel));
				notify(nameof(IsNomeDoItemHabilitado));
				notify();
			}
		}

		public string? NomeDaOperacaoAgricola => item.NomeDaOperacaoAgricola;
		public string? NomeDaCultura => item.NomeDaCultura;

		public string NomeDoItem
		{
			// With a stock item the name is shown with the id padded to four digits. For example,
			// id 12 and name "Bolt" give "0012 - Bolt". Otherwise the raw name is shown, with null
			// shown as "".
			get { return item.IdItemDeEstoque is not null ? string.Format("{0:0000} - {1}", item.IdItemDeEstoque, item.NomeDoItem) : item.NomeDoItem ?? ""; }
			set
			{
				if (String.Equals(NomeDoItem, value, StringComparison.Ordinal)) return;
				item.NomeDoItem = value;
				notify();
			}
		}

		public decimal Quantidade
		{
			get { return item.Quantidade; }
			set
			{
				// The order matters because each step reads the previous result. For example,
				// quantity 3 at 2.50 gives gross 7.50. With discount 0.50 and apportioned discount
				// 0, the purchase value is 7.00 and the average is 7.00/3 = 2.3333.
				if (Decimal.Equals(Quantidade, value)) return;
				item.Quantidade = value;

				calculaValorBruto();
				calculaValorDaCompra();
				calculaValorUnitarioMedio();

				notify();
			}
		}

		public int IdUnidadeDeMedida
		{
			get { return item.IdUnidadeDeMedida; }
			set
			{
				if (IdUnidadeDeMedida == value) return;
				item.IdUnidadeDeMedida = value;
				notify();
			}
		}

		public string AbreviaturaDaUnidade
		{
			get { return item.AbreviaturaDaUnidade; }
			set
			{
				if (String.Equals(AbreviaturaDaUnidade, value, StringComparison.Ordinal)) return;
				item.AbreviaturaDaUnidade = value;
				notify();
			}
		}

		public decimal PrecoUnitario
		{
			get { return item.PrecoUnitario ?? 0; }
			set
			{
				if (Decimal.Equals(PrecoUnitario, value)) return;
				item.PrecoUnitario = value;

				calculaValorBruto();
				calculaValorDaCompra();
				calculaValorUnitarioMedio();

				notify();
			}
		}

		public decimal ValorBruto
		{
			get { return item.ValorBruto; }
			set
			{
				// This runs in the opposite direction: the unit price is derived from gross
				// divided by quantity and rounded to 4 places. For example, gross 10 and quantity
				// 3 give 3.3333. Gross is not recomputed, so it stays 10 rather than 9.9999.
				if (Decimal.Equals(ValorBruto, value)) return;
				item.ValorBruto = value;

				calculaPrecoUnitario();
				calculaValorDaCompra();
				calculaValorUnitarioMedio();

				notify();
			}
		}

		public decimal Desconto
		{
			get { return item.Desconto; }
			set
			{
				// A discount changes only the purchase value and the average, not gross or unit
				// price.
				if (Decimal.Equals(Desconto, value)) return;
				item.Desconto = value;

				calculaValorDaCompra();
				calculaValorUnitarioMedio();

				notify();
			}
		}

		/// <summary>
		/// These are read-only here. ValorDaCompra and ValorUnitarioMedio are set by the calc
		/// methods, while the apportioned discount and non-reimbursable value are only read.
		/// </summary>
		public decimal ValorRateioDesconto => item.ValorRateioDesconto;
		public decimal ValorDaCompra => item.ValorDaCompra;
		public decimal ValorUnitarioMedio => item.ValorUnitarioMedio;
		public decimal ValorNaoReembolsavel => item.ValorNaoReembolsavel;

		public string? Referencia
		{
			get { return item.Referencia; }
			set
			{
				if (String.Equals(Referencia, value, StringComparison.Ordinal)) return;
				item.Referencia = value;
				notify();
			}
		}

		public string? ReferenciaAlternativa
		{
			get { return item.ReferenciaAlternativa; }
			set
			{
				if (String.Equals(ReferenciaAlternativa, value, StringComparison.Ordinal)) return;
				item.ReferenciaAlternativa = value;
				notify();
			}
		}

		public string? Aplicacao
		{
			get { return item.Aplicacao; }
			set
			{
				if (String.Equals(Aplicacao, value, StringComparison.Ordinal)) return;
				item.Aplicacao = value;
				notify();
			}
		}

		public string? Especificacao
		{
			get { return item.Especificacao; }
			set
			{
				if (String.Equals(Especificacao, value, StringComparison.Ordinal)) return;
				item.Especificacao = value;
				notify();
			}
		}

		public int? IdItemDeImobilizado
		{
			get { return item.IdItemDeImobilizado; }
			set
			{
				if (Int32.Equals(IdItemDeImobilizado, value)) return;
				item.IdItemDeImobilizado = value;
				notify();
			}
		}

		public string? CodigoDeFrota
		{
			get { return item.CodigoDeFrota; }
			set
			{
				if (String.Equals(CodigoDeFrota, value, StringComparison.Ordinal)) return;
				item.CodigoDeFrota = value;

				// A typed fleet code is looked up by exact match in the local asset cache. On a
				// match the id and description are filled from the asset. With no match, the code
				// is stored and the id and description are left as they were.
				if (item.CodigoDeFrota is not null)
				{
					var itemDeImobilizado = CacheLocal.ItensDeImobilizado.FirstOrDefault(i => i.CodigoDeFrota == item.CodigoDeFrota);
					if (itemDeImobilizado is not null)
					{
						item.IdItemDeImobilizado = itemDeImobilizado.Id;
						item.CodigoDeFrota = itemDeImobilizado.CodigoDeFrota;
						item.DescricaoDeItemDeImobilizado = itemDeImobilizado.Descricao;
						notify(nameof(DescricaoDeItemDeImobilizado));
					}
				}
				notify();
			}
		}

		public string? DescricaoDeItemDeImobilizado
		{
			get { return item.DescricaoDeItemDeImobilizado; }
			set
			{
				if (String.Equals(DescricaoDeItemDeImobilizado, value, StringComparison.Ordinal)) return;
				item.DescricaoDeItemDeImobilizado = value;
				notify();
			}
		}

		public List<string> NiveisDePrioridade => NivelDePrioridade.Niveis;
		public List<string> Destinos => DestinosDeCompras.Destinos;

		#endregion

		#region Metodos

		public void SelecionaItemDeEstoque()
		{
			try
			{
				// This local variable shadows the field, hence the this.item writes below. Unidade
				// is dereferenced without a check, so a null unit throws and the message is shown.
				var item = view.SelecionaItemDeEstoque(Cache.GrupoDeEstoqueCache.GruposAtivos, Cache.ItemDeEstoqueCache.ItensAtivos);
				if (item is null) return;

				this.item.IdItemDeEstoque = item.Id;
				this.item.IdUnidadeDeMedida = item.IdUnidade;
				this.item.AbreviaturaDaUnidade = item.Unidade!.Abreviatura;
				this.item.Aplicacao = item.Aplicacao;
				this.item.NomeDoItem = item.Nome;
				this.item.Referencia = item.Codigo;
				this.item.ReferenciaAlternativa = item.ReferenciaAlternativa;

				notify(nameof(NomeDoItem));
				notify(nameof(IdUnidadeDeMedida));
				notify(nameof(AbreviaturaDaUnidade));
				notify(nameof(Referencia));
				notify(nameof(ReferenciaAlternativa));
				notify(nameof(Aplicacao));
				notify(nameof(IsNomeDoItemHabilitado));
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void SelecionaUnidadeDeMedida()
		{
			try
			{
				// With no stock item chosen, null is passed, so the unit list is not filtered by
				// an item.
				var itemDeEstoque = item.IdItemDeEstoque is not null ? Cache.ItemDeEstoqueCache.Consulta(item.IdItemDeEstoque.Value) : null;
				var unidadesDeMedida = Cache.UnidadeDeMedidaCache.UnidadesAtivasCompativeis(itemDeEstoque);

				var unidadeDeMedida = view.SelecionaUnidadeDeMedida(unidadesDeMedida);
				if (unidadeDeMedida is null)
					return;

				this.item.IdUnidadeDeMedida = unidadeDeMedida.Id;
				this.item.AbreviaturaDaUnidade = unidadeDeMedida.Abreviatura;

				notify(nameof(IdUnidadeDeMedida));
				notify(nameof(AbreviaturaDaUnidade));
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void SelecionaItemDoImobilizado()
		{
			try
			{
				var itemDeImobilizado = view.SelecionaItemDoImobilizado(CacheLocal.ItensDeImobilizado);
				if (itemDeImobilizado is null)
					return;

				item.IdItemDeImobilizado = itemDeImobilizado.Id;
				item.CodigoDeFrota = itemDeImobilizado.CodigoDeFrota;
				item.DescricaoDeItemDeImobilizado = itemDeImobilizado.Descricao;

				notify(nameof(CodigoDeFrota));
				notify(nameof(DescricaoDeItemDeImobilizado));
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void RemoveItemDoImobilizado()
		{
			try
			{
				item.IdItemDeImobilizado = null;
				item.CodigoDeFrota = null;
				item.DescricaoDeItemDeImobilizado = null;
				notify(nameof(CodigoDeFrota));
				notify(nameof(DescricaoDeItemDeImobilizado));
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void Salva()
		{
			try
			{
				valida();
				view.Fecha(true);
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void EditaOrigens()
		{
			try
			{
				// The dialog edits clones, so when it reports no change the item's original
				// origins stay untouched.
				List<OrdemDeCompraDTO.OrigemDeItem> requisicoes = item.Origens.Select(o => o.Clona()).ToList();
				var itemAlterado = view.EditaOrigens(item.NomeDoItem, item.AbreviaturaDaUnidade, requisicoes, IsModoConsulta);
				if (!itemAlterado) return;

				item.Origens = requisicoes;
				// Writing the DTO directly bypasses the Quantidade setter, so the notification and
				// recalculation are done by hand. For example, origins of 2 and 5 give a quantity
				// of 7.
				item.Quantidade = item.Origens.Sum(o => o.Quantidade);
				notify(nameof(Quantidade));

				calculaValorBruto();
				calculaValorDaCompra();
				calculaValorUnitarioMedio();
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
		}

		public void SelecionaOperacaoAgricola()
		{
			try
			{
				// Only active operations are offered, sorted by name.
				List<OperacaoAgricolaDTO> operacoes = CacheLocal.OperacoesAgricolas.Where(o => o.IsAtiva).OrderBy(o => o.Nome).ToList();
				var operacao = view.SelecionaOperacaoAgricola(operacoes);
				if (operacao is null) return;

				item.IdOperacaoAgricola = operacao.Id;
				item.NomeDaOperacaoAgricola = operacao.Nome;
				// The name combines operation and culture. Before a culture is picked, its null
				// interpolates as empty, giving "Operation - ".
				item.NomeDoItem = $"{item.NomeDaOperacaoAgricola} - {item.NomeDaCultura}";

				notify(nameof(NomeDaOperacaoAgricola));
				notify(nameof(NomeDoItem));
			}
			catch (Exception ex)
			{
				view.showMessage(ex);
			}
			finally
			{
				// The cursor is reset whether the pick succeeded, was cancelled or threw.
				view.showDefaultCursor();
			}
		}

		public void SelecionaCultura()
		{
			try
			{
				List<CulturaDTO> culturas = CacheLocal.Culturas.Where(o => o.Ativo).OrderBy(o => o.Nome).ToList();
				var cultura = view.SelecionaCultura(culturas);
				if (cultura is null) return;

				item.IdCultura = cultura.Id;
				item.NomeDaCultura = cultura.Nome;
				item.NomeDoItem = $"{item.NomeDaOperacaoAgricola} - {item.NomeDaCultura}";

				notify(nameof(NomeDaCultura));
				notify(nameof(NomeDoItem));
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

		private void calculaValorBruto()
		{
			// Decimal.Round with a number of places uses banker's rounding. For example, 2 ×
			// 0.1825 = 0.365 rounds to 0.36.
			item.ValorBruto = Decimal.Round(item.Quantidade * (item.PrecoUnitario ?? 0), 2);
			notify(nameof(ValorBruto));
		}

		private void calculaPrecoUnitario()
		{
			// A quantity of zero gives a price of zero instead of a division by zero.
			item.PrecoUnitario = item.Quantidade == Decimal.Zero ? Decimal.Zero : Decimal.Round(item.ValorBruto / item.Quantidade, 4);
			notify(nameof(PrecoUnitario));
		}

		private void calculaValorDaCompra()
		{
			// Gross value minus the typed discount minus the apportioned discount from the item.
			item.ValorDaCompra = item.ValorBruto - item.Desconto - item.ValorRateioDesconto;
			notify(nameof(ValorDaCompra));
		}

		private void calculaValorUnitarioMedio()
		{
			item.ValorUnitarioMedio = item.Quantidade == Decimal.Zero ? Decimal.Zero : Decimal.Round(item.ValorDaCompra / item.Quantidade, 4);
			notify(nameof(ValorUnitarioMedio));
		}

		/// <summary>
		/// All failures are collected into one message so the user sees every problem at once. The
		/// thrown exception is caught in Salva before view.Fecha runs, so the screen stays open.
		/// </summary>
		private void valida()
		{
			StringBuilder mensagem = new StringBuilder();
			if (String.IsNullOrWhiteSpace(item.NomeDoItem))
				mensagem.AppendLine("Produto não informado!");
			if (item.IsDestinoEstoque)
				if (item.IdItemDeEstoque is null)
					mensagem.AppendLine("Em compras para o estoque, o código do produto é obrigatório!");
			if (item.Quantidade <= 0)
				mensagem.AppendLine("Quantidade não informada!");
			if (item.IdUnidadeDeMedida == 0)
				mensagem.AppendLine("Unidade de medida não informada!");
			// A null price counts as zero and fails this check.
			if ((item.PrecoUnitario ?? 0) <= 0)
				mensagem.AppendLine("Preço unitário não informado!");

			if (mensagem.Length > 0)
				throw new Exception(mensagem.ToString());
		}

		#endregion

		#region Atributos

		private readonly IItemDeOrdemDeCompraView view;
		/// <summary>
		/// The order is only read here, for its TipoDeOrdem.
		/// </summary>
		private readonly OrdemDeCompraDTO ordem;
		private readonly OrdemDeCompraDTO.Item item;

		#endregion
	}
}
