/*
 * Edits one item line of a purchase invoice by wrapping a NotaFiscalDeCompraDTO.ItemDTO and
 * writing every edit straight into it. Setters ignore unchanged values, turn 0 ids into null,
 * round amounts, fill in display names from the global caches and recompute derived amounts; Valor
 * comes from quantity times unit price, and ValorLiquido adds the charges and subtracts the
 * discount. Several values are cached in fields and cleared when their key changes: the stock
 * item, the CFOP, the grain classification tables, the lookup lists and the accounting
 * classification view model. Public actions run dialogs through the view interface and show any
 * exception as a message instead of rethrowing it. The accounting classification view model is
 * created on first access and mirrors ValorLiquido after each amount edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.selectable;
using Facilities.Caches;
using GRBase.contabil.ViewModels;
using GRBase.viewModel;
using ValnoVia.Interfaces;
using GRGraos.Service;
using Infra.Type;
using Infra.TypeExtension;
using Presentation.Infra.Lookup;
using WebserviceClients.Services;
using static Facilities.classes.Login;

namespace ValnoVia.ViewModels;

public class ItemDeNotaFiscalDeCompraViewModel : VmBase
{
    /// <summary>
    /// The four lookup lists start empty and are filled on the first read of their matching
    /// property, then reused. Only unidadesDeMedida is cleared later, by the IdItemDeEstoque
    /// setter, so it can be rebuilt for the new item.
    /// </summary>
    private readonly ExtendedBindingList<LookupItem> itensDeEstoque = new ExtendedBindingList<LookupItem>();
    private readonly ExtendedBindingList<LookupItem> locaisDeArmazenagem = new ExtendedBindingList<LookupItem>();
    private readonly ExtendedBindingList<LookupItem> unidadesDeMedida = new ExtendedBindingList<LookupItem>();
    private readonly ExtendedBindingList<LookupItem> itensDeImobilizado = new ExtendedBindingList<LookupItem>();
    /// <summary>
    /// Every dialog, wait cursor and error message in this view model goes through this interface,
    /// including the ones shown by ClassificacaoContabilViewModel, which receives the same
    /// instance.
    /// </summary>
    private readonly IItemDeNotaFiscalDeCompraView view;

    /// <summary>
    /// Callers pass the invoice and the item being edited, and this view model changes both in
    /// place. Nothing is copied, so there is no separate cancel path here.
    /// </summary>
    public ItemDeNotaFiscalDeCompraViewModel(IItemDeNotaFiscalDeCompraView view, NotaFiscalDeCompraDTO nota,
        NotaFiscalDeCompraDTO.ItemDTO item, bool isModoConsulta)
    {
        this.view = view;

        Nota = nota;
        Item = item;
        // IsModoConsulta is set before atribuiContaDebito runs, because that call can create
        // ClassificacaoViewModel, which takes the mode as it is at that moment. The field starts
        // as false, so passing false changes nothing and sends no notifications.
        IsModoConsulta = isModoConsulta;

        // An item that already has a first classification entry with an account id keeps it. In
        // every other case, including a null classification or an empty entry list, the
        // constructor tries to prefill the debit account from the stock item's group.
        if (Item.ClassificacaoContabil != null && Item.ClassificacaoContabil.Itens != null &&
            Item.ClassificacaoContabil.Itens.Any() &&
            Item.ClassificacaoContabil.Itens.First().IdContaContabil.HasValue) return;

        atribuiContaDebito();
    }

    public NotaFiscalDeCompraDTO Nota { get; }
    public NotaFiscalDeCompraDTO.ItemDTO Item { get; }

    /// <summary>
    /// Choosing a stock item resets everything derived from it: name, stock and cost accounts,
    /// batch, specification text, classification tables, compatible units and the default debit
    /// account. The order is needed. The cached itemDeEstoque is cleared first, so each later read
    /// of ItemDeEstoque loads the new id from the cache, and the unit list is cleared before
    /// atribuiUnidadeDeMedida reads UnidadesDeMedida.
    /// </summary>
    public int? IdItemDeEstoque
    {
        get => Item.IdItem;
        set
        {
            if (IdItemDeEstoque == value) return;

            Item.IdItem = value == 0 ? null : value;
            itemDeEstoque = null;
            Item.NomeDoItemDeEstoque = ItemDeEstoque?.Nome;
            Item.IdContaEstoque = ItemDeEstoque?.Grupo?.IdContaContabil;
            Item.IdContaCustoDespesa = ItemDeEstoque?.Grupo?.IdCustoDespesa;
            // The batch survives only when the new item controls stock by batch and the
            // destination is Estoque. In that case a clone is kept, so the item does not share the
            // previous LoteDTO instance. Otherwise the batch is set to null.
            Item.Lote = ItemDeEstoque is not { ControlarEstoquePorLote: true } || !IsDestinoEstoque
                ? null
                : Item.Lote?.Clona();
            // The classification tables are dropped so that the next read of
            // TabelasDeClassificacao filters again by the new item's culture.
            Item.Especificacoes = especificacoes();
            tabelasDeClassificacao = null;

            unidadesDeMedida.ClearAll();
            atribuiUnidadeDeMedida(ItemDeEstoque);
            atribuiContaDebito();

            // Reading ClassificacaoViewModel here creates it if it does not exist yet, so its DTO
            // gets a default entry even when atribuiContaDebito returned early.
            ClassificacaoViewModel.Notifica();
            notify(nameof(NomeDoItemDeEstoque));
            notify(nameof(IsItemDeImobilizadoVisivel));
            notify(nameof(IsLeituraHorimetroVisivel));
            notify(nameof(TabelasDeClassificacao));
            notify(nameof(IsPanelDeDescontosVisivel));
            notify(nameof(IsVinculacaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsInclusaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsAlteracaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsDesvinculacaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsLoteVisivel));
            notify(nameof(DescricaoDoLote));
            return;

            // Picks the specification text. With no stock item the current text is kept, and blank
            // text is replaced by the item name. When Nota.ChaveDeAcesso is null the item name
            // also overwrites existing text. For example, with text "Adubo" and item name
            // "Fertilizante", a note with no access key gets "Fertilizante", while a note with a
            // key keeps "Adubo".
            string especificacoes()
            {
                if (ItemDeEstoque == null) return Item.Especificacoes;
                if (string.IsNullOrWhiteSpace(Item.Especificacoes)) return ItemDeEstoque.Nome;
                return Nota.ChaveDeAcesso == null ? ItemDeEstoque.Nome : Item.Especificacoes;
            }
        }
    }

    public string NomeDoItemDeEstoque => Item.NomeDoItemDeEstoque;

    /// <summary>
    /// Reads 0 when there is no reference period. Setting 0 while none exists matches the getter,
    /// so the setter returns without creating a MesDeReferenciaDTO. Any other value creates the DTO
    /// on demand.
    /// </summary>
    public int MesDeReferencia
    {
        get => Item.MesDeReferencia?.Mes ?? 0;
        set
        {
            if (MesDeReferencia == value) return;

            if (Item.MesDeReferencia == null) Item.MesDeReferencia = new NotaFiscalDeCompraDTO.MesDeReferenciaDTO();
            Item.MesDeReferencia.Mes = value;
        }
    }

    /// <summary>
    /// Uses the same lazily created MesDeReferenciaDTO as MesDeReferencia, so setting only the year
    /// still creates the DTO, and its month keeps whatever default the DTO has.
    /// </summary>
    public int AnoDeReferencia
    {
        get => Item.MesDeReferencia?.Ano ?? 0;
        set
        {
            if (AnoDeReferencia == value) return;

            if (Item.MesDeReferencia == null) Item.MesDeReferencia = new NotaFiscalDeCompraDTO.MesDeReferenciaDTO();
            Item.MesDeReferencia.Ano = value;
        }
    }

    /// <summary>
    /// Unlike the other id setters, this one stores 0 as it is. A null id, or a unit missing from
    /// the cache, leaves an empty abbreviation and a null kg conversion factor. Otherwise both are
    /// copied from the cached unit.
    /// </summary>
    public int? IdUnidadeDeMedida
    {
        get => Item.IdUnidade;
        set
        {
            if (IdUnidadeDeMedida == value) return;
            Item.IdUnidade = value;
            var unidadeDeMedida = !Item.IdUnidade.HasValue
                ? null
                : Cache.UnidadeDeMedidaCache.Consulta(Item.IdUnidade);
            Item.AbreviaturaDaUnidade = unidadeDeMedida == null ? string.Empty : unidadeDeMedida.Abreviatura;
            Item.FatorDeConversaoParaKg = unidadeDeMedida?.FatorDeConversaoParaKg;
            notify(nameof(AbreviaturaDaUnidade));
        }
    }

    public string AbreviaturaDaUnidade => Item.AbreviaturaDaUnidade;

    /// <summary>
    /// A 0 id is stored as null. The name becomes null when there is no id or the cache does not
    /// know it.
    /// </summary>
    public int? IdLocalDeArmazenagemDeOrigem
    {
        get => Item.IdLocalDeArmazenagemDeOrigem;
        set
        {
            if (IdLocalDeArmazenagemDeOrigem == value) return;

            Item.IdLocalDeArmazenagemDeOrigem = value == 0 ? null : value;
            var localDeArmazenagemDeOrigem = !Item.IdLocalDeArmazenagemDeOrigem.HasValue
                ? null
                : Cache.LocalDeArmazenagemCache.Consulta(Item.IdLocalDeArmazenagemDeOrigem);
            Item.NomeDoLocalDeArmazenagemDeOrigem = localDeArmazenagemDeOrigem?.Nome;
            notify(nameof(NomeDoLocalDeArmazenagemDeOrigem));
        }
    }

    public string NomeDoLocalDeArmazenagemDeOrigem => Item.NomeDoLocalDeArmazenagemDeOrigem;

    /// <summary>
    /// A 0 id is stored as null. When no location is found the name becomes an empty string, not
    /// null, unlike the origin location setter above.
    /// </summary>
    public int? IdLocalDeArmazenagem
    {
        get => Item.IdLocalDeArmazenagem;
        set
        {
            if (IdLocalDeArmazenagem == value) return;

            Item.IdLocalDeArmazenagem = value == 0 ? null : value;
            var localDeArmazenagem = !Item.IdLocalDeArmazenagem.HasValue
                ? null
                : Cache.LocalDeArmazenagemCache.Consulta(Item.IdLocalDeArmazenagem);
            Item.NomeDoLocalDeArmazenagem = localDeArmazenagem == null ? string.Empty : localDeArmazenagem.Nome;
            notify(nameof(NomeDoLocalDeArmazenagem));
        }
    }

    public string NomeDoLocalDeArmazenagem => Item.NomeDoLocalDeArmazenagem;

    /// <summary>
    /// Shows the batch number alone, or the number followed by the expiry date in two-digit
    /// day/month/year form when the batch has one. It is null with no batch.
    /// </summary>
    public string DescricaoDoLote
    {
        get
        {
            if (Item.Lote == null) return null;
            return Item.Lote.DataDeValidade.HasValue
                ? $"{Item.Lote.Numero} - Validade {Item.Lote.DataDeValidade:dd/MM/yy}"
                : Item.Lote.Numero;
        }
    }

    /// <summary>
    /// Clearing the id removes the asset. Any other id builds a new DTO that carries over
    /// Especialidade and LeituraHorimetro from the previous asset (horimeter 0 if there was none).
    /// The frota code, description and work unit are filled from the cache. If the cache lacks the
    /// id, those three stay null but the id is still stored.
    /// </summary>
    public int? IdItemDeImobilizado
    {
        get => Item.ItemDeImobilizado?.Id;
        set
        {
            if (IdItemDeImobilizado == value) return;

            if (!value.HasValue)
                Item.ItemDeImobilizado = null;
            else
            {
                var especialidade = Item.ItemDeImobilizado?.Especialidade;
                var horimetro = Item.ItemDeImobilizado?.LeituraHorimetro ?? 0;
                var itemDeImobilizado = Cache.ItemDeImobilizadoCache.Itens.FirstOrDefault(i => i.Id == value);
                Item.ItemDeImobilizado = new NotaFiscalDeCompraDTO.ItemDeImobilizadoDTO
                {
                    CodigoDeFrota = itemDeImobilizado?.CodigoDeFrota,
                    Descricao = itemDeImobilizado?.Descricao,
                    Especialidade = especialidade,
                    LeituraHorimetro = horimetro,
                    Id = value.Value,
                    UnidadeDeTrabalho = itemDeImobilizado?.UnidadeDeTrabalho
                };
            }

            notify(nameof(DescricaoDoItemDeImobilizado));
            notify(nameof(Especialidade));
            notify(nameof(LeituraHorimetro));
            notify(nameof(IsLeituraHorimetroVisivel));
        }
    }

    /// <summary>
    /// Formats the id with four digits and adds the frota code in parentheses when it is not blank.
    /// For example, id 7, "Trator" and code "F1" give "0007 - Trator (F1)".
    /// </summary>
    public string DescricaoDoItemDeImobilizado
    {
        get
        {
            if (Item.ItemDeImobilizado == null) return null;
            return !string.IsNullOrWhiteSpace(Item.ItemDeImobilizado.CodigoDeFrota)
                ? $"{Item.ItemDeImobilizado.Id:0000} - {Item.ItemDeImobilizado.Descricao} ({Item.ItemDeImobilizado.CodigoDeFrota})"
                : $"{Item.ItemDeImobilizado.Id:0000} - {Item.ItemDeImobilizado.Descricao}";
        }
    }

    /// <summary>
    /// Writes are dropped while no asset is selected, so a value typed before choosing an asset is
    /// lost.
    /// </summary>
    public string Especialidade
    {
        get => Item.ItemDeImobilizado?.Especialidade;
        set
        {
            if (string.Equals(Especialidade, value, StringComparison.Ordinal)) return;
            if (Item.ItemDeImobilizado == null) return;

            Item.ItemDeImobilizado.Especialidade = value;
        }
    }

    public string Especificacoes
    {
        get => Item.Especificacoes;
        set
        {
            if (string.Equals(Especificacoes, value, StringComparison.Ordinal)) return;
            Item.Especificacoes = value;
        }
    }

    /// <summary>
    /// The asterisk follows IsCfopDeEntradaObrigatorio, so the label changes whenever the SPED or
    /// CFOP parameters or the note's fiscal document code change.
    /// </summary>
    public string RotuloCfop => IsCfopDeEntradaObrigatorio ? "CFOP: *" : "CFOP:";

    /// <summary>
    /// A 0 CFOP is stored as null. avaliaCfopDeSaida then may overwrite CfopEntrada with the
    /// matching entry CFOP, which in turn recomputes the credit flags.
    /// </summary>
    public int? CfopSaida
    {
        get => Item.CfopSaida;
        set
        {
            if (CfopSaida == value) return;
            Item.CfopSaida = value == 0 ? null : value;
            avaliaCfopDeSaida();
        }
    }

    /// <summary>
    /// The cached cfop is cleared before Cfop is read, so the description comes from the new id.
    /// avaliaCfopDeEntrada then sets the ICMS, ICMS ST and IPI credit flags from it. This setter
    /// also runs from avaliaCfopDeSaida.
    /// </summary>
    public int? CfopEntrada
    {
        get => Item.CfopEntrada;
        set
        {
            if (CfopEntrada == value) return;
            cfop = null;
            Item.CfopEntrada = value == 0 ? null : value;
            Item.DescricaoCfopEntrada = Cfop?.Nome;
            notify(nameof(DescricaoCfopEntrada));
            avaliaCfopDeEntrada();
        }
    }

    public string DescricaoCfopEntrada => Item.DescricaoCfopEntrada;

    /// <summary>
    /// The quantity is rounded to 4 decimals. Valor is recomputed before ValorLiquido because the
    /// net amount adds charges onto Valor. The net value is then pushed into the accounting
    /// classification.
    /// </summary>
    public decimal Quantidade
    {
        get => Item.Quantidade;
        set
        {
            if (Quantidade == value) return;
            Item.Quantidade = decimal.Round(value, 4);
            calculaValor();
            calculaValorLiquido();
            ClassificacaoViewModel.Valor = Item.ValorLiquido;

            // With a linked product classification whose table is among TabelasDeClassificacao,
            // the discounts are recalculated on a whole-number base. decimal.Round rounds half to
            // even, so 1000.5 gives a base of 1000 and 1001.5 gives 1002. If the table is not
            // found, the net quantity is left unchanged.
            if (Item.ClassificacaoDoProduto != null)
            {
                var tabela =
                    TabelasDeClassificacao.FirstOrDefault(t => t.Id == Item.ClassificacaoDoProduto.IdTabela);
                if (tabela != null)
                {
                    Item.ClassificacaoDoProduto.QuantidadeBase = (int)decimal.Round(Item.Quantidade, 0);
                    new ClassificacaoDeProdutoService(tabela, Item.ClassificacaoDoProduto).CalculaDescontos();
                    Item.QuantidadeDescontos = Item.ClassificacaoDoProduto.QuantidadeDesconto ?? 0;
                    Item.QuantidadeLiquida = Item.Quantidade - Item.QuantidadeDescontos;
                    notify(nameof(QuantidadeDescontos));
                    notify(nameof(QuantidadeLiquida));
                }
            }
            else
            {
                // Without a classification the stored discount quantity is kept. For example,
                // quantity 100 with 2.5 already discounted gives a net quantity of 97.5.
                Item.QuantidadeLiquida = Item.Quantidade - Item.QuantidadeDescontos;
                notify(nameof(QuantidadeLiquida));
            }
        }
    }

    public decimal QuantidadeDescontos => Item.QuantidadeDescontos;
    public decimal QuantidadeLiquida => Item.QuantidadeLiquida;

    /// <summary>
    /// The unit price is stored with 2 decimals here, while calculaValorUnitario stores 4.
    /// Half-to-even rounding turns 1.235 into 1.24, and with quantity 3 Valor becomes 3.72.
    /// </summary>
    public decimal ValorUnitario
    {
        get => Item.ValorUnitario;
        set
        {
            if (ValorUnitario == value) return;
            Item.ValorUnitario = decimal.Round(value, 2);
            calculaValor();
            calculaValorLiquido();
            ClassificacaoViewModel.Valor = Item.ValorLiquido;
            notify(nameof(Valor));
            notify(nameof(ValorLiquido));
        }
    }

    /// <summary>
    /// Editing the total works backwards: the unit price becomes Valor divided by Quantidade to 4
    /// decimals. For example, Valor 10 over quantity 3 gives 3.3333, and a zero quantity gives 0.
    /// </summary>
    public decimal Valor
    {
        get => Item.Valor;
        set
        {
            if (Valor == value) return;
            Item.Valor = decimal.Round(value, 2);
            calculaValorUnitario();
            calculaValorLiquido();
            ClassificacaoViewModel.Valor = Item.ValorLiquido;
            notify(nameof(ValorUnitario));
            notify(nameof(ValorLiquido));
        }
    }

    /// <summary>
    /// The freight, insurance, other expenses, discount, ICMS ST and IPI setters share one pattern.
    /// Each rounds to 2 decimals, recomputes the net value and copies it into the classification.
    /// None of them changes Valor or the unit price.
    /// </summary>
    public decimal ValorFrete
    {
        get => Item.ValorFrete;
        set
        {
            if (ValorFrete == value) return;
            Item.ValorFrete = decimal.Round(value, 2);
            calculaValorLiquido();
            ClassificacaoViewModel.Valor = Item.ValorLiquido;
        }
    }

    public decimal ValorSeguro
    {
        get => Item.ValorSeguro;
        set
        {
            if (ValorSeguro == value) return;
            Item.ValorSeguro = decimal.Round(value, 2);
            calculaValorLiquido();
            ClassificacaoViewModel.Valor = Item.ValorLiquido;
        }
    }

    public decimal ValorOutrasDespesas
    {
        get => Item.ValorOutrasDespesas;
        set
        {
            if (ValorOutrasDespesas == value) return;
            Item.ValorOutrasDespesas = decimal.Round(value, 2);
            calculaValorLiquido();
            ClassificacaoViewModel.Valor = Item.ValorLiquido;
        }
    }

    /// <summary>
    /// The discount is the only component that calculaValorLiquido subtracts. A discount of 3 on
    /// Valor 100 lowers the net value to 97.
    /// </summary>
    public decimal ValorDesconto
    {
        get => Item.ValorDesconto;
        set
        {
            if (ValorDesconto == value) return;
            Item.ValorDesconto = decimal.Round(value, 2);
            calculaValorLiquido();
            ClassificacaoViewModel.Valor = Item.ValorLiquido;
        }
    }

    /// <summary>
    /// ValorIcmsStReadonly mirrors this same field for display.
    /// </summary>
    public decimal ValorIcmsSt
    {
        get => Item.ValorIcmsSt;
        set
        {
            if (ValorIcmsSt == value) return;
            Item.ValorIcmsSt = decimal.Round(value, 2);
            calculaValorLiquido();
            ClassificacaoViewModel.Valor = Item.ValorLiquido;
        }
    }

    /// <summary>
    /// IPI is added to the net value like freight, so a 5.00 IPI on Valor 100 gives a net value of
    /// 105 when the other components are zero.
    /// </summary>
    public decimal ValorIpi
    {
        get => Item.ValorIpi;
        set
        {
            if (ValorIpi == value) return;
            Item.ValorIpi = decimal.Round(value, 2);
            calculaValorLiquido();
            ClassificacaoViewModel.Valor = Item.ValorLiquido;
        }
    }

    /// <summary>
    /// A direct edit stores the rounded value only. It does not change the components and does not
    /// sync ClassificacaoViewModel, so the next component edit replaces it with the computed sum.
    /// </summary>
    public decimal ValorLiquido
    {
        get => Item.ValorLiquido;
        set
        {
            if (ValorLiquido == value) return;
            Item.ValorLiquido = decimal.Round(value, 2);
        }
    }

    /// <summary>
    /// Item.Destino is written first, so IsDestinoEstoque and the checks below see the new
    /// destination. The batch is kept only for Estoque. Assigning a property its current value is a
    /// no-op, so only the storage location (for non-Estoque destinations) and the asset (outside
    /// the two maintenance destinations) are actually cleared, and their setters update names and
    /// notifications.
    /// </summary>
    public string Destino
    {
        get => Item.Destino;
        set
        {
            if (string.Equals(Destino, value, StringComparison.Ordinal)) return;
            Item.Destino = value;
            Item.Lote = IsDestinoEstoque ? Item.Lote : null;
            IdLocalDeArmazenagem = Item.Destino == "Estoque"
                ? Item.IdLocalDeArmazenagem
                : null;
            IdItemDeImobilizado = Item.Destino is "Manutenção preventiva de ativo fixo" or "Manutenção corretiva de ativo fixo"
                ? Item.ItemDeImobilizado?.Id
                : null;

            // This runs after the dependent fields are cleared. It returns early for Estoque and
            // Imobilizado, so those destinations never get the group's cost account prefilled.
            atribuiContaDebito();

            notify(nameof(IsLocalDeArmazenagemVisivel));
            notify(nameof(IsItemDeImobilizadoVisivel));
            notify(nameof(IsEspecialidadeVisivel));
            notify(nameof(IsInclusaoDeItemDeImobilizadoVisivel));
            notify(nameof(IsLoteVisivel));
            notify(nameof(DescricaoDoLote));

            // For Estoque the accounting account, cost centre and business unit are cleared and
            // the extra classification entries are suppressed. This matches
            // IsContaContabilVisivel, which hides the account for that destination.
            if (Item.Destino == "Estoque")
            {
                ClassificacaoViewModel.IdContaContabil = null;
                ClassificacaoViewModel.IdCentroDeCustos = null;
                ClassificacaoViewModel.IdUnidadeDeNegocio = null;
                ClassificacaoViewModel.SuprimeItensAdicionais();
            }

            notify(nameof(IsContaContabilVisivel));
            notify(nameof(IsLeituraHorimetroVisivel));
            notify(nameof(IsImovelRuralVisivel));

            ClassificacaoViewModel.Notifica();
        }
    }

    /// <summary>
    /// Reads 0 with no asset, and writes are ignored until an asset is selected.
    /// </summary>
    public decimal LeituraHorimetro
    {
        get => Item.ItemDeImobilizado?.LeituraHorimetro ?? 0;
        set
        {
            if (LeituraHorimetro == value) return;
            if (Item.ItemDeImobilizado == null) return;

            Item.ItemDeImobilizado.LeituraHorimetro = value;
        }
    }

    /// <summary>
    /// The four CST setters compare ordinally, so a change in letter case counts as a new value.
    /// They store the code without any check against the CST lists.
    /// </summary>
    public string CstIcmsOrigem
    {
        get => Item.CstIcmsOrigem;
        set
        {
            if (string.Equals(CstIcmsOrigem, value, StringComparison.Ordinal)) return;
            Item.CstIcmsOrigem = value;
        }
    }

    public string CstIcmsDestino
    {
        get => Item.CstIcmsDestino;
        set
        {
            if (string.Equals(CstIcmsDestino, value, StringComparison.Ordinal)) return;
            Item.CstIcmsDestino = value;
        }
    }

    public string CstPis
    {
        get => Item.CstPis;
        set
        {
            if (string.Equals(CstPis, value, StringComparison.Ordinal)) return;
            Item.CstPis = value;
        }
    }

    public string CstCofins
    {
        get => Item.CstCofins;
        set
        {
            if (string.Equals(CstCofins, value, StringComparison.Ordinal)) return;
            Item.CstCofins = value;
        }
    }

    /// <summary>
    /// The tax bases, rates and the PIS and COFINS amounts below are stored exactly as given. Among
    /// the tax fields only ValorIcms and ValorIcmsSt are rounded to 2 decimals, and none of them
    /// affects ValorLiquido except ValorIcmsSt.
    /// </summary>
    public decimal ValorBcIcms
    {
        get => Item.ValorBcIcms;
        set
        {
            if (ValorBcIcms == value) return;
            Item.ValorBcIcms = value;
        }
    }

    public decimal ValorBcIcmsSt
    {
        get => Item.ValorBcIcmsSt;
        set
        {
            if (ValorBcIcmsSt == value) return;
            Item.ValorBcIcmsSt = value;
        }
    }

    public decimal ValorBcPis
    {
        get => Item.ValorBcPis;
        set
        {
            if (ValorBcPis == value) return;
            Item.ValorBcPis = value;
        }
    }

    public decimal ValorBcPisSt
    {
        get => Item.ValorBcPisSt;
        set
        {
            if (ValorBcPisSt == value) return;
            Item.ValorBcPisSt = value;
        }
    }

    public decimal ValorBcCofins
    {
        get => Item.ValorBcCofins;
        set
        {
            if (ValorBcCofins == value) return;
            Item.ValorBcCofins = value;
        }
    }

    public decimal ValorBcCofinsSt
    {
        get => Item.ValorBcCofinsSt;
        set
        {
            if (ValorBcCofinsSt == value) return;
            Item.ValorBcCofinsSt = value;
        }
    }

    public decimal AliquotaIcms
    {
        get => Item.AliquotaIcms;
        set
        {
            if (AliquotaIcms == value) return;
            Item.AliquotaIcms = value;
        }
    }

    public decimal AliquotaIcmsSt
    {
        get => Item.AliquotaIcmsSt;
        set
        {
            if (AliquotaIcmsSt == value) return;
            Item.AliquotaIcmsSt = value;
        }
    }

    public decimal AliquotaPis
    {
        get => Item.AliquotaPis;
        set
        {
            if (AliquotaPis == value) return;
            Item.AliquotaPis = value;
        }
    }

    public decimal AliquotaPisSt
    {
        get => Item.AliquotaPisSt;
        set
        {
            if (AliquotaPisSt == value) return;
            Item.AliquotaPisSt = value;
        }
    }

    public decimal AliquotaCofins
    {
        get => Item.AliquotaCofins;
        set
        {
            if (AliquotaCofins == value) return;
            Item.AliquotaCofins = value;
        }
    }

    public decimal AliquotaCofinsSt
    {
        get => Item.AliquotaCofinsSt;
        set
        {
            if (AliquotaCofinsSt == value) return;
            Item.AliquotaCofinsSt = value;
        }
    }

    /// <summary>
    /// Rounded to 2 decimals but not part of the net value sum, so editing it leaves ValorLiquido
    /// and the classification untouched.
    /// </summary>
    public decimal ValorIcms
    {
        get => Item.ValorIcms;
        set
        {
            if (ValorIcms == value) return;
            Item.ValorIcms = decimal.Round(value, 2);
        }
    }

    /// <summary>
    /// A read-only view of the same field as ValorIcmsSt. It is not named in any notify call in
    /// this view model.
    /// </summary>
    public decimal ValorIcmsStReadonly => Item.ValorIcmsSt;

    public decimal ValorPis
    {
        get => Item.ValorPis;
        set
        {
            if (ValorPis == value) return;
            Item.ValorPis = value;
        }
    }

    public decimal ValorPisSt
    {
        get => Item.ValorPisSt;
        set
        {
            if (ValorPisSt == value) return;
            Item.ValorPisSt = value;
        }
    }

    public decimal ValorCofins
    {
        get => Item.ValorCofins;
        set
        {
            if (ValorCofins == value) return;
            Item.ValorCofins = value;
        }
    }

    public decimal ValorCofinsSt
    {
        get => Item.ValorCofinsSt;
        set
        {
            if (ValorCofinsSt == value) return;
            Item.ValorCofinsSt = value;
        }
    }

    private bool modoConsulta;

    /// <summary>
    /// Changing the mode re-announces the dependent enabling flags. The cached
    /// ClassificacaoViewModel is not rebuilt here; it keeps the mode that was current when it was
    /// first read.
    /// </summary>
    public bool IsModoConsulta
    {
        get => modoConsulta;
        set
        {
            if (modoConsulta == value) return;
            modoConsulta = value;
            notify(nameof(IsInclusaoDeItemDeEstoqueHabilitada));
            notify(nameof(IsInclusaoDeUnidadeDeMedidaHabilitada));
            notify(nameof(IsEdicaoDeItemDeEstoqueHabilitada));
            notify(nameof(ClassificacaoViewModel));
            notify(nameof(IsModoConsulta));
        }
    }

    /// <summary>
    /// The system parameters are read from the cache on every get, so bindings see changes only
    /// after something notifies these names.
    /// </summary>
    public bool IsSpedAtivado => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("SPED_FISCAL_ICMS_IPI_ATIVADO");
    public bool IsCfopVisivel => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("HABILITAR_CFOP_NFS_FORNECEDORES");
    /// <summary>
    /// An entry CFOP is required only when CFOPs are shown, SPED is active and the note has a
    /// fiscal document code. All three must hold.
    /// </summary>
    public bool IsCfopDeEntradaObrigatorio => IsCfopVisivel && IsSpedAtivado && Nota.CodigoDocumentoFiscalIcms != null;
    /// <summary>
    /// Asset creation is offered only for the Imobilizado destination, and only when PodeAcessar
    /// grants the given permission code.
    /// </summary>
    public bool IsInclusaoDeItemDeImobilizadoVisivel => Item.Destino == "Imobilizado" && PodeAcessar(489);
    public bool IsLocalDeArmazenagemDeOrigemVisivel => Nota.IdTipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferencia.Id ||
                                                            Nota.IdTipoDeEntrada ==
                                                            TipoDeEntradaVO.RemessaOuTransferenciaContabilizavel.Id;
    public bool IsLocalDeArmazenagemVisivel => Item.Destino == "Estoque";
    /// <summary>
    /// The asset picker appears for the two fixed-asset maintenance destinations, and for Consumo
    /// when the stock item is of fuel type.
    /// </summary>
    public bool IsItemDeImobilizadoVisivel => Item.Destino is "Manutenção preventiva de ativo fixo" or "Manutenção corretiva de ativo fixo" ||
                                              (Item.Destino == "Consumo" && ItemDeEstoque?.Tipo == TipoDeEstoqueVO.Combustivel);
    public bool IsEspecialidadeVisivel => Item.Destino is "Manutenção preventiva de ativo fixo" or "Manutenção corretiva de ativo fixo";
    /// <summary>
    /// Creating stock items or units is blocked in query mode and for items tied to a purchase
    /// order line, and otherwise depends on PodeAcessar.
    /// </summary>
    public bool IsInclusaoDeItemDeEstoqueHabilitada => !(IsModoConsulta || Item.IdItemDeOrdemDeCompra.HasValue) && PodeAcessar(146);
    public bool IsInclusaoDeUnidadeDeMedidaHabilitada => !(IsModoConsulta || Item.IdItemDeOrdemDeCompra.HasValue) && PodeAcessar(555);
    public bool IsEdicaoDeItemDeEstoqueHabilitada => !IsModoConsulta;
    public bool IsContabilizacaoPermitida => PodeAcessar(223);

    /// <summary>
    /// The account is shown only to users allowed to post entries, for entry types without
    /// automatic debit, and for any destination other than Estoque.
    /// </summary>
    public bool IsContaContabilVisivel => IsContabilizacaoPermitida &&
                                          !Nota.TipoDeEntrada.IsDebitoAutomatico &&
                                          Item.Destino != "Estoque";
    public bool IsCustomizacaoDORNEVO => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS");

    /// <summary>
    /// The destination field is offered only for the entry types listed here and hidden for all
    /// others.
    /// </summary>
    public bool IsDestinoVisivel => Nota.TipoDeEntrada == TipoDeEntradaVO.Compra ||
                                    Nota.TipoDeEntrada == TipoDeEntradaVO.OutrasEntradas ||
                                    Nota.TipoDeEntrada == TipoDeEntradaVO.Bonificacao ||
                                    Nota.TipoDeEntrada == TipoDeEntradaVO.RecebimentoDeCompraJaFaturada ||
                                    Nota.TipoDeEntrada == TipoDeEntradaVO.DevolucaoDeVenda ||
                                    Nota.TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferencia ||
                                    Nota.TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferenciaContabilizavel ||
                                    Nota.TipoDeEntrada == TipoDeEntradaVO.CompraComCFePosteriorEmissaoDeNF;

    /// <summary>
    /// The horimeter field needs the asset picker to be visible and an asset that is found in the
    /// cache. That asset must consume fuel and work in "Hora" or "Km" units.
    /// </summary>
    public bool IsLeituraHorimetroVisivel
    {
        get
        {
            if (!IsItemDeImobilizadoVisivel) return false;
            if (Item.ItemDeImobilizado == null) return false;

            var itemDeImobilizado = Cache.ItemDeImobilizadoCache.Consulta(Item.ItemDeImobilizado.Id);
            if (itemDeImobilizado == null) return false;
            return itemDeImobilizado.ConsomeCombustivel &&
                   (itemDeImobilizado.UnidadeDeTrabalho == "Hora" || itemDeImobilizado.UnidadeDeTrabalho == "Km");
        }
    }

    /// <summary>
    /// Reading this can trigger TabelasDeClassificacao, which may show the wait cursor and filter
    /// the tables on first access. The panel also stays visible when discounts exist even if no
    /// tables are found.
    /// </summary>
    public bool IsPanelDeDescontosVisivel => Item.QuantidadeDescontos > 0 ||
                                             (TabelasDeClassificacao != null && TabelasDeClassificacao.Any());

    /// <summary>
    /// The link and include actions show only while no classification is attached. The change and
    /// unlink actions show only once one is, so exactly one pair is visible whenever the panel is.
    /// </summary>
    public bool IsVinculacaoDeClassificacaoDeProdutoVisivel => IsPanelDeDescontosVisivel &&
                                                               Item.ClassificacaoDoProduto == null;

    public bool IsInclusaoDeClassificacaoDeProdutoVisivel => IsPanelDeDescontosVisivel &&
                                                             Item.ClassificacaoDoProduto == null;

    public bool IsAlteracaoDeClassificacaoDeProdutoVisivel => IsPanelDeDescontosVisivel &&
                                                              Item.ClassificacaoDoProduto != null;

    public bool IsDesvinculacaoDeClassificacaoDeProdutoVisivel => IsPanelDeDescontosVisivel &&
                                                                  Item.ClassificacaoDoProduto != null;

    public bool IsPanelDadosFiscaisVisivel => IsSpedAtivado || IsCfopVisivel;
    public bool IsDestinoEstoque => Item.Destino == "Estoque";

    public bool IsImovelRuralVisivel => Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("IRPF_ATIVADO") &&
                                        Nota.TipoDeEntrada != TipoDeEntradaVO.RemessaOuTransferencia &&
                                        Nota.TipoDeEntrada != TipoDeEntradaVO.RemessaOuTransferenciaContabilizavel;
    /// <summary>
    /// Batch entry needs both the Estoque destination and a stock item with batch control, the same
    /// test used when the IdItemDeEstoque setter decides whether to keep the batch.
    /// </summary>
    public bool IsLoteVisivel => IsDestinoEstoque && ItemDeEstoque is { ControlarEstoquePorLote: true };

    /// <summary>
    /// The reference month and year fields apply only to recurring service entries.
    /// </summary>
    public bool IsMesDeReferenciaVisivel => Nota.IdTipoDeEntrada == TipoDeEntradaVO.ServicosRecorrentes.Id;

    // Dados para controles externos
    public List<string> Destinos => Constants.Constants.DestinosDeCompras.Destinos;

    /// <summary>
    /// The list comes from CacheLocal on each read, not from a field of this view model.
    /// </summary>
    public List<string> Especialidades => CacheLocal.Especialidades;

    // Dados para controles internos
    private List<TabelaDeClassificacaoDeGraosDTO> tabelasDeClassificacao;

    /// <summary>
    /// Builds the list once: the active tables of the item's culture, ordered by Id. An empty list
    /// is cached too, so it is not rebuilt until the IdItemDeEstoque setter clears it. A null
    /// result, when there is no item or culture, is not cached and is recomputed on each read. The
    /// finally block restores the cursor even on the early returns, and errors are shown and return
    /// null.
    /// </summary>
    public List<TabelaDeClassificacaoDeGraosDTO> TabelasDeClassificacao
    {
        get
        {
            try
            {
                if (tabelasDeClassificacao != null) return tabelasDeClassificacao;
                if (ItemDeEstoque == null || !ItemDeEstoque.IdCultura.HasValue) return null;
                view.showWaitCursor();
                tabelasDeClassificacao = CacheLocal.TabelasDeClassificacaoDeGraos
                    .Where(t => t.IdCultura == ItemDeEstoque.IdCultura && t.Ativa)
                    .OrderBy(t => t.Id).ToList();
                return tabelasDeClassificacao;
            }
            catch (Exception erro)
            {
                view.showMessage(erro);
                return null;
            }
            finally
            {
                view.showDefaultCursor();
            }
        }
    }

    /// <summary>
    /// The list is rebuilt from the active items whenever it is empty. If the cache has no active
    /// items, every read queries the cache again.
    /// </summary>
    public Infra.Type.ExtendedBindingList<LookupItem> ItensDeEstoque
    {
        get
        {
            if (itensDeEstoque.Any()) return itensDeEstoque;

            var itens = new LookupItemsFactory().Cria(Cache.ItemDeEstoqueCache.ItensAtivos);
            itensDeEstoque.Replace(itens);

            return itensDeEstoque;
        }
    }

    /// <summary>
    /// When a stock item is selected, only active units compatible with it are offered. Otherwise
    /// all active units are offered. The IdItemDeEstoque setter empties the list so the next read
    /// applies the new item.
    /// </summary>
    public Infra.Type.ExtendedBindingList<LookupItem> UnidadesDeMedida
    {
        get
        {
            if (unidadesDeMedida.Any()) return unidadesDeMedida;

            var unidades = Item == null || ItemDeEstoque == null
                ? Cache.UnidadeDeMedidaCache.UnidadesAtivas
                : Cache.UnidadeDeMedidaCache.UnidadesAtivasCompativeis(ItemDeEstoque);

            var lookupItems = new LookupItemsFactory().Cria(unidades);
            unidadesDeMedida.Replace(lookupItems);

            return unidadesDeMedida;
        }
    }

    public Infra.Type.ExtendedBindingList<LookupItem> LocaisDeArmazenagem
    {
        get
        {
            if (locaisDeArmazenagem.Any()) return locaisDeArmazenagem;

            var itens = new LookupItemsFactory().Cria(Cache.LocalDeArmazenagemCache.LocaisPermitidos);
            locaisDeArmazenagem.Replace(itens);

            return locaisDeArmazenagem;
        }
    }

    public Infra.Type.ExtendedBindingList<LookupItem> ItensDeImobilizado
    {
        get
        {
            if (itensDeImobilizado.Any()) return itensDeImobilizado;

            var itens = new LookupItemsFactory().Cria(Cache.ItemDeImobilizadoCache.ItensAtivos);
            itensDeImobilizado.Replace(itens);

            return itensDeImobilizado;
        }
    }

    /// <summary>
    /// A new list is produced by CstIcmsVO.Situacoes() on each read.
    /// </summary>
    public List<CstIcmsVO> SituacoesTributarias => CstIcmsVO.Situacoes();

    private ItemDeEstoqueDTO itemDeEstoque;

    /// <summary>
    /// A found item is cached until the IdItemDeEstoque setter clears it. A null lookup is not
    /// cached, so while no item is chosen each read queries the cache again.
    /// </summary>
    public ItemDeEstoqueDTO ItemDeEstoque
    {
        get
        {
            if (itemDeEstoque != null) return itemDeEstoque;

            itemDeEstoque = Cache.ItemDeEstoqueCache.Consulta(Item.IdItem);
            return itemDeEstoque;
        }
    }

    private ClassificacaoContabilViewModel classificacaoViewModel;
    /// <summary>
    /// The first read also changes Item. It creates the classification DTO when missing, with
    /// company id 0 if the note has no company, and adds one entry holding the current net value
    /// when the list is empty. The view model is built once, with the view and the mode current at
    /// that moment, and reused afterwards.
    /// </summary>
    public ClassificacaoContabilViewModel ClassificacaoViewModel
    {
        get
        {
            if (classificacaoViewModel != null) return classificacaoViewModel;

            Item.ClassificacaoContabil ??= new ClassificacaoContabilDTO { IdEmpresa = Nota.Empresa?.Id ?? 0 };
            Item.ClassificacaoContabil.Itens ??= new List<ClassificacaoContabilDTO.Item>();
            if (!Item.ClassificacaoContabil.Itens.Any())
                Item.ClassificacaoContabil.Itens.Add(new ClassificacaoContabilDTO.Item { Valor = Item.ValorLiquido });

            classificacaoViewModel = new ClassificacaoContabilViewModel(view, IsModoConsulta, Item.ClassificacaoContabil);
            classificacaoViewModel.Notifica();

            return classificacaoViewModel;
        }
    }

    private CfopDTO cfop;

    /// <summary>
    /// Cached until the CfopEntrada setter clears the field. A null match is not cached.
    /// </summary>
    public CfopDTO Cfop
    {
        get
        {
            if (cfop != null) return cfop;

            cfop = CacheLocal.Cfops.FirstOrDefault(c => c.Id == Item.CfopEntrada);
            return cfop;
        }
    }

    /// <summary>
    /// Before anything is asked, the company, the unit and a specification that is not blank are
    /// all required. A missing one stops the action with an exception that is shown as a message.
    /// </summary>
    public void IncluiItemDeImobilizado()
    {
        try
        {
            if (Nota.Empresa == null)
                throw new Exception("Destinatário da NF não informado!");

            if (!Item.IdUnidade.HasValue)
                throw new Exception("Unidade de medida não informada!");

            if (Item.Especificacoes == null || Item.Especificacoes.Trim().Length == 0)
                throw new Exception("Especificação do bem não informada!");

            var pertenceAConjunto = view.Confirma("O bem a ser cadastrado pertence a um conjunto ou bem principal?");
            ItemDeImobilizadoProxy conjunto = null;

            // Only top-level active assets, those without a principal item, can be chosen as the
            // parent, sorted by description. Cancelling the choice aborts the whole creation.
            if (pertenceAConjunto)
            {
                var itens = Cache.ItemDeImobilizadoCache.ItensAtivos
                    .Where(i => !i.IdItemPrincipal.HasValue).OrderBy(i => i.Descricao).ToList();
                var selecionaveis = new ExtendedSelectableListFactory().Create(itens);
                var selecionado = view.SelecionaItem("Selecione o conjunto ou bem principal", selecionaveis);
                if (selecionado == null) return;
                conjunto = selecionado.Objeto as ItemDeImobilizadoProxy;
            }

            // The new asset starts from the invoice data: the entry date as the acquisition date,
            // the supplier as the origin, and the final net value as the acquisition, current and
            // market value. Its description is the specification cut to 120 characters.
            var itemDeImobilizado = new ItemDeImobilizadoDTO
            {
                IdItemPrincipal = conjunto?.Id,
                Ativo = true,
                Quantidade = Item.Quantidade,
                DataDeAquisicao = Nota.DataDeEntrada,
                IdEmpresa = Nota.Empresa.Id,
                NomeDaEmpresa = Nota.Empresa.NomeFantasia,
                IdUnidadeDeMedida = Item.IdUnidade.Value,
                AbreviaturaDaUnidadeDeMedida = Item.AbreviaturaDaUnidade,
                Adquirido = Nota.NomeDoFornecedor,
                CpfCnpj = Nota.CnpjCpfFormatadoDoFornecedor,
                Descricao = Item.Especificacoes.Truncate(120),
                ValorDeAquisicao = Item.ValorFinalLiquido,
                ValorAtual = Item.ValorFinalLiquido,
                ValorDeMercado = Item.ValorFinalLiquido,
                FrequenciaDeDepreciacao = "Anual",
                RelacaoDePosse = "Próprio",
                Componentes = new List<ItemDeImobilizadoDTO>()
            };

            // Only a confirmed dialog links the asset. The link keeps the code, description and id
            // set by the dialog, but not the Especialidade or horimeter reading of any previous
            // asset.
            if (!view.EditaItemDeImobilizado(itemDeImobilizado)) return;

            Item.ItemDeImobilizado = new NotaFiscalDeCompraDTO.ItemDeImobilizadoDTO
            {
                CodigoDeFrota = itemDeImobilizado.CodigoDeFrota,
                Descricao = itemDeImobilizado.Descricao,
                Id = itemDeImobilizado.Id
            };
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    /// <summary>
    /// The new stock item is prefilled with the invoice line's CEST, NCM, GTIN, origin and
    /// specification as its name. A result of 0 from the dialog means nothing was saved.
    /// </summary>
    public void IncluiItemDeEstoque()
    {
        try
        {
            var item = new ItemDeEstoqueDTO
            {
                Ativo = true,
                Cest = Item.Cest,
                CodigoNcm = Item.CodigoNcmDoProduto,
                ExigeRequisicao = true,
                GTIN = Item.GTINDoProduto,
                Nome = Item.Especificacoes,
                OrigemMercadoria = Item.OrigemMercadoria
            };

            var resultado = view.EditaItemDeEstoque(item);
            if (resultado == 0) return;
            // The item is added to the cache and the lookup list, then selected through
            // IdItemDeEstoque, so the full reset of name, accounts, units and tables runs for it.
            Cache.ItemDeEstoqueCache.Adiciona(item);
            ItensDeEstoque.AddItem(new LookupItem(item.Id, item.Nome));
            IdItemDeEstoque = item.Id;
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
        finally
        {
            view.showDefaultCursor();
        }
    }

    /// <summary>
    /// The new unit is added to the lookup list and the cache before it is selected. Selecting it
    /// through the setter fills in its abbreviation and conversion factor from the cache.
    /// </summary>
    public void IncluiUnidadeDeMedida()
    {
        try
        {
            var unidadeDeMedida = new UnidadeDeMedidaDTO();
            if (!view.EditaUnidadeDeMedida(unidadeDeMedida)) return;
            UnidadesDeMedida.Add(new LookupItem(unidadeDeMedida.Id, unidadeDeMedida.Abreviatura));
            Cache.UnidadeDeMedidaCache.Adiciona(unidadeDeMedida);
            IdUnidadeDeMedida = unidadeDeMedida.Id;
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    /// <summary>
    /// Requires a stock item with a culture. It lists the product classifications for that culture
    /// that have no link yet, lets the user pick one, then loads the full record. Both service
    /// calls use the session id. The finally block restores the cursor even when an early return or
    /// an exception leaves it waiting.
    /// </summary>
    public void VinculaClassificacaoDoProduto()
    {
        try
        {
            if (ItemDeEstoque == null || !ItemDeEstoque.IdCultura.HasValue) return;
            view.showWaitCursor();
            var classificacoes =
                Graos.ListaClassificacoesDeProdutosSemVinculo(SessionId, ItemDeEstoque.IdCultura.Value);
            classificacoes.Denormaliza();
            view.showDefaultCursor();
            var classificacaoProduto = view.SelecionaClassificacaoDeProduto(classificacoes);
            if (classificacaoProduto == null) return;
            view.showWaitCursor();
            var classificacao = Graos.ConsultaClassificacaoDeProduto(SessionId, classificacaoProduto.Id);
            view.showDefaultCursor();
            if (classificacao == null) throw new Exception("Classificação não encontrada!");
            Item.ClassificacaoDoProduto = classificacao;
            Item.IdClassificacaoDeProduto = classificacao.Id;
            // The base is the quantity rounded half to even to a whole number. The discounts are
            // recalculated only when the classification's table is among the culture's active
            // tables.
            classificacao.QuantidadeBase = (int)decimal.Round(Item.Quantidade, 0);
            var tabela = TabelasDeClassificacao.FirstOrDefault(t => t.Id == Item.ClassificacaoDoProduto.IdTabela);
            if (tabela != null)
            {
                new ClassificacaoDeProdutoService(tabela, Item.ClassificacaoDoProduto).CalculaDescontos();
                Item.QuantidadeDescontos = Item.ClassificacaoDoProduto.QuantidadeDesconto ?? 0;
                Item.QuantidadeLiquida = Item.Quantidade - Item.QuantidadeDescontos;
                notify(nameof(QuantidadeDescontos));
                notify(nameof(QuantidadeLiquida));
            }
            notify(nameof(IsVinculacaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsInclusaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsAlteracaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsDesvinculacaoDeClassificacaoDeProdutoVisivel));
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
        finally
        {
            view.showDefaultCursor();
        }
    }

    /// <summary>
    /// Uses the first classification table. If the list is empty or null, First throws, and the
    /// exception is shown as a message. The farm comes from a saved preference that defaults to 0,
    /// and its name is null when no farm has that id.
    /// </summary>
    public void IncluiClassificacaoDoProduto()
    {
        try
        {
            var tabela = TabelasDeClassificacao.First();
            var idFazenda = GetPreferenciaAsInt("ClassificacoesDeProdutosIdFazenda", 0);
            var fazenda = CacheLocal.Fazendas.FirstOrDefault(f => f.Id == idFazenda);
            var cultura = CacheLocal.Culturas.FirstOrDefault(c => c.Id == ItemDeEstoque.IdCultura.Value);

            var classificacao = new ClassificacaoDeProdutoDTO
            {
                DataEHora = DateTime.Now,
                IdCultura = ItemDeEstoque.IdCultura.Value,
                IdFazenda = idFazenda,
                IdTabela = tabela.Id,
                NomeDaCultura = cultura?.Nome,
                NomeDaFazenda = fazenda?.Nome,
                NomeDaTabela = tabela.Nome,
                QuantidadeBase = (int)decimal.Round(Item.Quantidade, 0),
                Itens = new List<ClassificacaoDeProdutoDTO.Item>()
            };

            // Adds one entry per variable of the table, each with a 0% discount and the same base
            // quantity, ready to be edited in the dialog.
            foreach (var variavel in tabela.Variaveis)
            {
                var anotacao = new ClassificacaoDeProdutoDTO.Item
                {
                    IdVariavel = variavel.Id,
                    PercentagemDesconto = 0,
                    QuantidadeBase = classificacao.QuantidadeBase ?? 0,
                    NomeDaVariavel = variavel.Nome,
                };
                classificacao.Itens.Add(anotacao);
            }

            // The discount quantity is read from the classification as the dialog left it. No
            // ClassificacaoDeProdutoService is run here.
            if (!view.EditaClassificacaoDoProduto(classificacao, IsModoConsulta)) return;
            Item.ClassificacaoDoProduto = classificacao;
            Item.QuantidadeDescontos = Item.ClassificacaoDoProduto.QuantidadeDesconto ?? 0;
            Item.QuantidadeLiquida = Item.Quantidade - Item.QuantidadeDescontos;
            notify(nameof(QuantidadeDescontos));
            notify(nameof(QuantidadeLiquida));
            notify(nameof(IsVinculacaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsInclusaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsAlteracaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsDesvinculacaoDeClassificacaoDeProdutoVisivel));
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
        finally
        {
            view.showDefaultCursor();
        }
    }

    /// <summary>
    /// The dialog edits a clone, so cancelling leaves the attached classification untouched.
    /// ClassificacaoDeProdutoDTO.Copia writes the accepted values back into the same instance the
    /// item holds.
    /// </summary>
    public void AlteraClassificacaoDoProduto()
    {
        try
        {
            if (Item.ClassificacaoDoProduto == null) return;
            var copia = Item.ClassificacaoDoProduto.Clona();
            if (!view.EditaClassificacaoDoProduto(copia, IsModoConsulta)) return;
            ClassificacaoDeProdutoDTO.Copia(copia, Item.ClassificacaoDoProduto);
            Item.QuantidadeDescontos = Item.ClassificacaoDoProduto.QuantidadeDesconto ?? 0;
            Item.QuantidadeLiquida = Item.Quantidade - Item.QuantidadeDescontos;
            notify(nameof(QuantidadeDescontos));
            notify(nameof(QuantidadeLiquida));
            notify(nameof(IsVinculacaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsInclusaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsAlteracaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsDesvinculacaoDeClassificacaoDeProdutoVisivel));
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
        finally
        {
            view.showDefaultCursor();
        }
    }

    /// <summary>
    /// Removes the classification and its discounts, so the net quantity returns to the full
    /// quantity. For example, 1000 with 30 discounted goes back to 1000.
    /// </summary>
    public void DesvinculaClassificacaoDoProduto()
    {
        try
        {
            Item.IdClassificacaoDeProduto = null;
            Item.ClassificacaoDoProduto = null;
            Item.QuantidadeDescontos = 0;
            Item.QuantidadeLiquida = Item.Quantidade;
            notify(nameof(QuantidadeDescontos));
            notify(nameof(QuantidadeLiquida));
            notify(nameof(IsVinculacaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsInclusaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsAlteracaoDeClassificacaoDeProdutoVisivel));
            notify(nameof(IsDesvinculacaoDeClassificacaoDeProdutoVisivel));
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    /// <summary>
    /// Every cached CFOP is offered with the caption "Id - Nome". Assigning through CfopSaida runs
    /// avaliaCfopDeSaida, whose exceptions are caught here.
    /// </summary>
    public void SelecionaCfopSaida()
    {
        try
        {
            var itens = new ExtendedSelectableList();
            foreach (var cfop1 in CacheLocal.Cfops)
            {
                var item = new SelectableItem
                {
                    Caption = $"{cfop1.Id} - {cfop1.Nome}",
                    Objeto = cfop1
                };
                itens.AddItem(item);
            }

            var selecionado = view.SelecionaItem("Selecione o CFOP de origem", null, itens);
            if (selecionado == null) return;
            CfopSaida = (selecionado.Objeto as CfopDTO).Id;
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    /// <summary>
    /// Assigning through CfopEntrada refreshes the description and the credit flags.
    /// </summary>
    public void SelecionaCfopEntrada()
    {
        try
        {
            var itens = new ExtendedSelectableList();
            foreach (var cfop1 in CacheLocal.Cfops)
            {
                var item = new SelectableItem
                {
                    Caption = $"{cfop1.Id} - {cfop1.Nome}",
                    Objeto = cfop1
                };
                itens.AddItem(item);
            }

            var selecionado = view.SelecionaItem("Selecione o CFOP de destino", null, itens);
            if (selecionado == null) return;
            CfopEntrada = (selecionado.Objeto as CfopDTO).Id;
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    /// <summary>
    /// The four CST pickers do nothing in query mode. Each stores only the code of the chosen
    /// entry.
    /// </summary>
    public void SelecionaCstIcmsOrigem()
    {
        try
        {
            if (IsModoConsulta) return;
            var itens = new ExtendedSelectableList();
            foreach (var cst in CstIcmsVO.Situacoes())
            {
                var item = new SelectableItem
                {
                    Caption = cst.Nome,
                    Objeto = cst
                };
                itens.AddItem(item);
            }

            var selecionado = view.SelecionaItem("Selecione o código de situação tributária do ICMS de origem", null,
                itens);
            if (selecionado == null) return;
            CstIcmsOrigem = (selecionado.Objeto as CstIcmsVO).Codigo;
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    public void SelecionaCstIcmsDestino()
    {
        try
        {
            if (IsModoConsulta) return;
            var itens = new ExtendedSelectableList();
            foreach (var cst in CstIcmsVO.Situacoes())
            {
                var item = new SelectableItem
                {
                    Caption = cst.Nome,
                    Objeto = cst
                };
                itens.AddItem(item);
            }

            var selecionado = view.SelecionaItem("Selecione o código de situação tributária do ICMS de destino", null,
                itens);
            if (selecionado == null) return;
            CstIcmsDestino = (selecionado.Objeto as CstIcmsVO).Codigo;
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    public void SelecionaCstPis()
    {
        try
        {
            if (IsModoConsulta) return;
            var itens = new ExtendedSelectableList();
            foreach (var cst in CstPisVO.Situacoes())
            {
                var item = new SelectableItem
                {
                    Caption = cst.Nome,
                    Objeto = cst
                };
                itens.AddItem(item);
            }

            var selecionado = view.SelecionaItem("Selecione o código de situação tributária do PIS", null, itens);
            if (selecionado == null) return;
            CstPis = (selecionado.Objeto as CstPisVO).Codigo;
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    public void SelecionaCstCofins()
    {
        try
        {
            if (IsModoConsulta) return;
            var itens = new ExtendedSelectableList();
            foreach (var cst in CstCofinsVO.Situacoes())
            {
                var item = new SelectableItem
                {
                    Caption = cst.Nome,
                    Objeto = cst
                };
                itens.AddItem(item);
            }

            var selecionado = view.SelecionaItem("Selecione o código de situação tributária da COFINS", null, itens);
            if (selecionado == null) return;
            CstCofins = (selecionado.Objeto as CstCofinsVO).Codigo;
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    /// <summary>
    /// Both rural property actions act on the accounting classification, which is created on first
    /// use if needed.
    /// </summary>
    public void SelecionaImovelRural()
    {
        ClassificacaoViewModel.SelecionaImovelRural();
    }

    public void DesvinculaImovelRural()
    {
        ClassificacaoViewModel.DesvinculaImovelRural();
    }

    /// <summary>
    /// The chosen batch's id, number, expiry date and TimeStamp are copied into a new invoice
    /// LoteDTO, so later changes to the picked object do not reach the item.
    /// </summary>
    public void SelecionaLoteDeEstoque()
    {
        try
        {
            if (ItemDeEstoque == null)
                throw new Exception("Para esta operação, selecione primeiro o item de estoque!");
            var lote = view.SelecionaLoteDeEstoque(ItemDeEstoque);
            if (lote == null) return;
            Item.Lote = new NotaFiscalDeCompraDTO.LoteDTO
            {
                DataDeValidade = lote.DataDeValidade,
                Id = lote.Id,
                Numero = lote.Numero,
                TimeStamp = lote.TimeStamp
            };
            notify(nameof(DescricaoDoLote));
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    /// <summary>
    /// The new batch is prefilled from the itemDeEstoque field, not the property. Once confirmed,
    /// it is copied into the item just as a selected batch is.
    /// </summary>
    public void IncluiLoteDeEstoque()
    {
        try
        {
            var lote = new LoteDeEstoqueDTO
            {
                IdItemDeEstoque = itemDeEstoque.Id,
                NomeDoItemDeEstoque = itemDeEstoque.Nome
            };
            if (!view.EditaLoteDeEstoque(lote, false)) return;
            Item.Lote = new NotaFiscalDeCompraDTO.LoteDTO
            {
                DataDeValidade = lote.DataDeValidade,
                Id = lote.Id,
                Numero = lote.Numero,
                TimeStamp = lote.TimeStamp
            };
            notify(nameof(DescricaoDoLote));
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    /// <summary>
    /// Closes the view with true. No check on the item's fields happens here.
    /// </summary>
    public void Salva()
    {
        try
        {
            view.Fecha(true);
        }
        catch (Exception erro)
        {
            view.showMessage(erro);
        }
    }

    /// <summary>
    /// Keeps the current unit if it is in the rebuilt compatible list; that assignment is a no-op.
    /// Otherwise it falls back to the stock item's own unit. With no stock item, the id is cleared
    /// directly on Item, which skips the setter's abbreviation and factor updates.
    /// </summary>
    private void atribuiUnidadeDeMedida(ItemDeEstoqueDTO itemDeEstoque)
    {
        var lookupItem = UnidadesDeMedida.FirstOrDefault(i => i.Id == Item.IdUnidade);
        if (lookupItem != null) IdUnidadeDeMedida = lookupItem.Id;
        else if (itemDeEstoque != null) IdUnidadeDeMedida = itemDeEstoque.IdUnidade;
        else Item.IdUnidade = null;
    }

    /// <summary>
    /// The guards run in order, and the fourth one reads ClassificacaoViewModel and so creates it.
    /// Automatic-debit entry types, Estoque and Imobilizado destinations, and classifications with
    /// more than one entry return before that read.
    /// </summary>
    private void atribuiContaDebito()
    {
        if (Nota.TipoDeEntrada is { IsDebitoAutomatico: true }) return;
        if (Destino is "Estoque" or "Imobilizado") return;
        if (Item.ClassificacaoContabil is { Itens.Count: > 1 }) return;
        if (ClassificacaoViewModel.IsCentroDeCustosVisivel) return;
        if (ItemDeEstoque == null) return;

        // The debit account is the cost/expense account of the stock item's group, or null when
        // the item has no group. The classification amount is set to the current net value.
        ClassificacaoViewModel.IdContaContabil = ItemDeEstoque.Grupo?.IdCustoDespesa;
        ClassificacaoViewModel.Valor = Item.ValorLiquido;
    }

    /// <summary>
    /// Runs only when an ICMS or IPI recoverable account is configured. An empty or unknown exit
    /// CFOP clears CfopEntrada. Otherwise the matching entry CFOP is found from the company's main
    /// activity and the route between the origin and destination states. No catch is here, so
    /// errors reach the caller, while the finally block restores the cursor.
    /// </summary>
    private void avaliaCfopDeSaida()
    {
        try
        {
            var contaIcmsARecuperar = Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");
            var contaIpiARecuperar = Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_IPI_A_RECUPERAR");
            if (contaIcmsARecuperar == null && contaIpiARecuperar == null) return;

            if (Item.CfopSaida == null || Item.CfopSaida == 0)
            {
                CfopEntrada = null;
                return;
            }

            view.showWaitCursor();
            var cfopSaida = CacheLocal.Cfops.FirstOrDefault(i => i.Id == Item.CfopSaida);
            if (cfopSaida == null)
            {
                CfopEntrada = null;
                return;
            }

            var empresa = Cache.EmpresaCache.Consulta(Nota.Empresa.Id);
            var procedencia = Constants.Constants.Procedencias.Procedencia(Nota.SiglaDoEstadoDeOrigem, Nota.SiglaDoEstadoDeDestino);
            var cfopCorrespondente = cfopSaida.CorrespondenteCfop(empresa.AtividadePrincipal, procedencia);

            CfopEntrada = cfopCorrespondente?.Id;
        }
        finally
        {
            view.showDefaultCursor();
        }
    }

    /// <summary>
    /// Without an entry CFOP all three credit flags become false. With one, each flag copies the
    /// CFOP's own flag, and all are false when the id is not in the cache.
    /// </summary>
    private void avaliaCfopDeEntrada()
    {
        try
        {
            if (Item.CfopEntrada == null || Item.CfopEntrada == 0)
            {
                Item.GeraCreditoIcms = false;
                Item.GeraCreditoIcmsSt = false;
                Item.GeraCreditoIpi = false;
                return;
            }

            view.showWaitCursor();
            var cfopEntrada = CacheLocal.Cfops.FirstOrDefault(i => i.Id == Item.CfopEntrada);
            Item.GeraCreditoIcms = cfopEntrada != null && cfopEntrada.GeraCreditoIcms;
            Item.GeraCreditoIcmsSt = cfopEntrada != null && cfopEntrada.GeraCreditoIcmsSt;
            Item.GeraCreditoIpi = cfopEntrada != null && cfopEntrada.GeraCreditoIpi;
        }
        finally
        {
            view.showDefaultCursor();
        }
    }

    /// <summary>
    /// Rounds the product half to even to 2 decimals. For example, 2.5 × 3.99 = 9.975 gives 9.98.
    /// </summary>
    private void calculaValor()
    {
        Item.Valor = decimal.Round(Item.Quantidade * Item.ValorUnitario, 2);
        notify(nameof(Valor));
    }

    /// <summary>
    /// All components are read through the properties, which return the Item fields. For example,
    /// Valor 100 with IPI 5, ICMS ST 2, freight 10, insurance 1 and discount 3 gives adjustments of
    /// 15 and a net value of 115.
    /// </summary>
    private void calculaValorLiquido()
    {
        Item.ValorAcrescimosEDescontos =
            ValorIpi + ValorIcmsSt + ValorFrete + ValorSeguro + ValorOutrasDespesas - ValorDesconto;

        Item.ValorLiquido = Item.Valor + Item.ValorAcrescimosEDescontos;
        notify(nameof(ValorLiquido));
    }

    /// <summary>
    /// A zero quantity yields 0 instead of dividing by zero. Any other quantity gives the price to
    /// 4 decimals.
    /// </summary>
    private void calculaValorUnitario()
    {
        Item.ValorUnitario = Item.Quantidade == 0 ? 0 : decimal.Round(Item.Valor / Item.Quantidade, 4);
        notify(nameof(ValorUnitario));
    }
}
