/*
 * Carries a purchase invoice with its items, tax retentions, freight document and accounting
 * classifications, and works out its totals from the items when asked. The read-only totals such
 * as ValorReembolsavel, ValorClassificado and PesoLiquido scan Itens on every read, so they always
 * reflect the current list and are never stored. The helper methods change the invoice in place:
 * MergeRetencoes adds missing tax names, SuprimeDebitos and AtribuiDestino act on every item, and
 * ExtraiItens picks items by position. ItemDTO.Copia builds a deep copy by copying every settable
 * property through reflection and then replacing each nested object with a new copy. Properties
 * marked JsonIgnore are left out when Newtonsoft.Json serializes the invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Constants.VO;
using Infra.Type;
using Infra.TypeExtension;
using Newtonsoft.Json;

namespace DataTransfer.DTO
{
    public class NotaFiscalDeCompraDTO
    {
        public int Id { get; set; }
        public byte[] TimeStamp { get; set; }
        public string TipoDeOperacao { get; set; }
        public string CodigoDocumentoFiscalIcms { get; set; }
        public DateTime DataDeEmissao { get; set; }
        public DateTime DataDeEntrada { get; set; }
        public DateTime? DataDeVencimento { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string ChaveDeAcesso { get; set; }
        public string NaturezaDaOperacao { get; set; }
        public string InformacoesComplementares { get; set; }
        public string Observacao { get; set; }
        public string SiglaDoEstadoDeOrigem { get; set; }
        public string SiglaDoEstadoDeDestino { get; set; }
        public NotaFiscalDeCompraDTO.EmpresaDTO Empresa { get; set; }
        public int? IdInscricaoEstadual { get; set; }
        public string NumeroDaInscricaoEstadual { get; set; }
        public int IdFornecedor { get; set; }
        public string NomeDoFornecedor { get; set; }
        public string NomeFantasiaDoFornecedor { get; set; }
        public string CnpjCpfDoFornecedor { get; set; }
        /// <summary>
        /// Computed on every read from CnpjCpfDoFornecedor and has no setter, so it cannot be set
        /// apart from that field.
        /// </summary>
        public string CnpjCpfFormatadoDoFornecedor => CnpjCpfDoFornecedor.FormataCnpjCpf();
        public string InscricaoEstadualDoFornecedor { get; set; }
        public int IdAnoAgricola { get; set; }
        public string NomeDoAnoAgricola { get; set; }
        public int IdTipoDeEntrada { get; set; }
        /// <summary>
        /// Derived from IdTipoDeEntrada on every read, so only the id is stored, and the attribute
        /// keeps it out of the JSON.
        /// </summary>
        [JsonIgnore]
        public TipoDeEntradaVO TipoDeEntrada => TipoDeEntradaVO.Tipo(IdTipoDeEntrada);
        public int? IdUnidadeDeNegocio { get; set; }
        public string NomeDaUnidadeDeNegocio { get; set; }
        public int? IdPesagem { get; set; }
        public string DescricaoDaPesagem { get; set; }
        public int? IdNotaDeDebito { get; set; }
        public string DescricaoDaNotaDeDebito { get; set; }
        public int? IdRemetente { get; set; }
        public string NomeRemetente { get; set; }
        public string CnpjRemetente { get; set; }
        public string CpfRemetente { get; set; }
        public string InscricaoEstadualRemetente { get; set; }
        /// <summary>
        /// Uses the CNPJ when it is non-empty and falls back to the CPF otherwise; the chosen value
        /// is then formatted.
        /// </summary>
        public string CnpjCpfFormatadoRemetente => (string.IsNullOrEmpty(CnpjRemetente) ? CpfRemetente : CnpjRemetente).FormataCnpjCpf();
        public int? ModalidadeFrete { get; set; }
        public string Tag1 { get; set; }
        public string Contabilizada { get; set; }
        public int? SituacaoDeCompraSemOrdem { get; set; }
        public ProtocoloDeCompraSemOrdemDTO ProtocoloDeCompraSemOrdem { get; set; }
        public AprovacaoDeCompraSemOrdemDTO AprovacaoDeCompraSemOrdem { get; set; }
        public ExtendedBindingList<NotaFiscalDeCompraDTO.ItemDTO> Itens { get; set; }
        /// <summary>
        /// Flattens the classification lines of every item, skipping items with no classification
        /// or no lines, and returns an empty sequence when Itens is null. ToList builds a new list
        /// on every read, so adding to the result does not change the items.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<ClassificacaoContabilDTO.Item> ItensDaClassificacaoContabil => (Itens ?? Enumerable.Empty<ItemDTO>()).Where(i => i.ClassificacaoContabil?.Itens != null).SelectMany(i => i.ClassificacaoContabil.Itens).ToList();
        public List<NotaFiscalDeCompraDTO.NotaReferenciadaDTO> NotasReferenciadas { get; set; }
        public List<NotaFiscalDeCompraDTO.CupomFiscalAcobertadoDTO> CuponsFiscaisAcobertados { get; set; }
        public NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO Retencoes { get; set; }
        public ConhecimentoDeTransporteDTO ConhecimentoDeTransporte { get; set; }
        public ClassificacaoContabilDTO ClassificacaoContabilDoDesconto { get; set; }
        public ClassificacaoContabilDTO ClassificacaoContabilDoCredito { get; set; }
        public LancamentoContabilDTO LancamentoContabil { get; set; }
        public decimal ValorTotalDosProdutos { get; set; }
        public decimal ValorLiquidoDosItens { get; set; }
        public decimal ValorDoDesconto { get; set; }
        public decimal ValorLiquido { get; set; }
        public decimal ValorIntegrado { get; set; }
        /// <summary>
        /// For example, 1000 liquid minus 400 already integrated leaves 600 to integrate.
        /// </summary>
        public decimal SaldoAIntegrarComFinanceiro => ValorLiquido - ValorIntegrado;
        public bool IsPossuiIntegracoesComContasAPagar { get; set; }
        /// <summary>
        /// Zero when there is no freight document.
        /// </summary>
        public decimal ValorTotalFrete => ConhecimentoDeTransporte?.ValorTotalLiquido ?? 0;
        /// <summary>
        /// Sums the discount of every item and gives 0 when Itens is null.
        /// </summary>
        public decimal ValorTotalDosDescontos => Itens?.Sum(i => i.ValorDesconto) ?? 0;
        /// <summary>
        /// Only the two reimbursable entry types give a non-zero value: the sum of the items'
        /// ValorLiquido. Every other type gives 0, and a null Itens also gives 0.
        /// </summary>
        public decimal ValorReembolsavel => TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveis || TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas ? Itens?.Sum(i => i.ValorLiquido) ?? 0 : 0;
        /// <summary>
        /// Items with no classification count as 0, so this total can be lower than the items'
        /// total while some items are still unclassified.
        /// </summary>
        public decimal ValorClassificado => (Itens ?? Enumerable.Empty<ItemDTO>()).Sum(i => i.ClassificacaoContabil?.ValorTotal ?? 0);
        /// <summary>
        /// Sums the items' PesoEmKg and rounds half away from zero to a whole number, so 12.5 kg
        /// gives 13 and 12.4 kg gives 12.
        /// </summary>
        public int PesoLiquido => (int) Math.Round(Itens?.Sum(i => i.PesoEmKg) ?? 0, MidpointRounding.AwayFromZero);
        /// <summary>
        /// Creates Retencoes and its list when either is missing, then adds an empty entry for each
        /// name that is not yet present. Existing entries keep their values and are never removed.
        /// A name repeated in the input is added once, because the Any check sees the entry added
        /// earlier in the loop. nomesDeImpostos must not be null, since foreach enumerates it.
        /// </summary>
        public void MergeRetencoes(IEnumerable<string> nomesDeImpostos)
        {
            if (Retencoes == null) Retencoes = new RetencoesDeImpostosDTO();
            if (Retencoes.Itens == null) Retencoes.Itens = new List<RetencaoDTO>();
            foreach (var nome in nomesDeImpostos)
                if (!Retencoes.Itens.Any(r => r.NomeDoImposto == nome)) Retencoes.Itens.Add(new RetencaoDTO {NomeDoImposto = nome});
        }
        /// <summary>
        /// Returns the first entry with that tax name, or null when Retencoes or its list is
        /// missing or no entry matches.
        /// </summary>
        public RetencaoDTO ExtraiRetencao(string nomeDoImposto)
        {
            return Retencoes?.Itens?.FirstOrDefault(r => r.NomeDoImposto == nomeDoImposto);
        }
        /// <summary>
        /// Returns the items at the given positions in Itens, in the order the indices are given,
        /// with repeats allowed. These are the same objects, not copies. ToList reads them at once,
        /// so Itens must not be null and every index must lie inside its range when this is called.
        /// </summary>
        public IEnumerable<ItemDTO> ExtraiItens(IEnumerable<int> indices)
        {
            return indices.Select(i => Itens[i]).ToList();
        }
        /// <summary>
        /// Does nothing when Itens is null, and skips items that have no classification.
        /// </summary>
        public void SuprimeDebitos()
        {
            if (Itens == null) return;
            foreach (var item in Itens) item.ClassificacaoContabil?.SuprimeItens();
        }
        /// <summary>
        /// Overwrites Destino on every item, which also changes each item's DescricaoDoDestino.
        /// </summary>
        public void AtribuiDestino(string destino)
        {
            if (Itens == null) return;
            foreach (var item in Itens) item.Destino = destino;
        }
        public class CupomFiscalAcobertadoDTO
        {
            public int Id { get; set; }
            public int IdNotaMae { get; set; }
            public int Numero { get; set; }
            public decimal Valor { get; set; }
        }
        public class EmpresaDTO
        {
            public int Id { get; set; }
            public string CnpjCpf { get; set; }
            public string NomeFantasia { get; set; }
            public string RazaoSocial { get; set; }
        }
        public class ItemDeImobilizadoDTO
        {
            public int Id { get; set; }
            public string CodigoDeFrota { get; set; }
            public string Descricao { get; set; }
            public string UnidadeDeTrabalho { get; set; }
            public string Especialidade { get; set; }
            public decimal LeituraHorimetro { get; set; }
        }
        public class ItemDTO
        {
            public int Id { get; set; }
            public int IdNota { get; set; }
            public int? IdItem { get; set; }
            public string NomeDoItemDeEstoque { get; set; }
            public int? IdContaEstoque { get; set; }
            public int? IdContaCustoDespesa { get; set; }
            public int? IdCliente { get; set; }
            public string Destino { get; set; }
            /// <summary>
            /// Builds the text shown for the destination. "Estoque" with a storage location name
            /// gives for example "Estoque - Galpao 1". Otherwise, when an asset is linked, the
            /// asset's fleet code and description are joined by a space and appended: "Estoque", no
            /// location, code "T01" and description "Trator" give "Estoque - T01 Trator". When the
            /// asset has neither code nor description, only Destino is returned.
            /// </summary>
            public string DescricaoDoDestino
            {
                get
                {
                    if (Destino == "Estoque" && !string.IsNullOrEmpty(NomeDoLocalDeArmazenagem)) return Destino + " - " + NomeDoLocalDeArmazenagem;
                    if (ItemDeImobilizado == null) return Destino;
                    // Empty or null parts are dropped, so an asset with only a description gives
                    // just that description, with no extra space.
                    var imobilizado = string.Join(" ", new[] {ItemDeImobilizado.CodigoDeFrota, ItemDeImobilizado.Descricao}.Where(s => !string.IsNullOrEmpty(s)));
                    return imobilizado.Length == 0 ? Destino : Destino + " - " + imobilizado;
                }
            }
            public string Especificacoes { get; set; }
            public int? IdUnidade { get; set; }
            public string AbreviaturaDaUnidade { get; set; }
            public decimal? FatorDeConversaoParaKg { get; set; }
            /// <summary>
            /// A missing conversion factor counts as 0; for example, a quantity of 10 with a factor
            /// of 60 gives 600.
            /// </summary>
            public decimal PesoEmKg => Quantidade * (FatorDeConversaoParaKg ?? 0);
            public decimal Quantidade { get; set; }
            public decimal QuantidadeDescontos { get; set; }
            public decimal QuantidadeLiquida { get; set; }
            public decimal ValorUnitario { get; set; }
            public decimal Valor { get; set; }
            public decimal ValorDesconto { get; set; }
            public decimal ValorFrete { get; set; }
            public decimal ValorSeguro { get; set; }
            public decimal ValorOutrasDespesas { get; set; }
            public decimal ValorAcrescimosEDescontos { get; set; }
            public decimal ValorLiquido { get; set; }
            public decimal ValorRateioFrete { get; set; }
            public decimal ValorFinalLiquido { get; set; }
            public int? IdOrdemDeCompra { get; set; }
            public int? IdItemDeOrdemDeCompra { get; set; }
            public string NumeroDoPedido { get; set; }
            public int? IdMoedaDaOrdemDeCompra { get; set; }
            public int? IdUnidadeDeMedidaDaOrdemDeCompra { get; set; }
            public decimal ValorUnitarioMedioDaOrdemDeCompra { get; set; }
            public ClassificacaoContabilDTO ClassificacaoContabil { get; set; }
            public int? IdLocalDeArmazenagem { get; set; }
            public string NomeDoLocalDeArmazenagem { get; set; }
            public int? IdLocalDeArmazenagemDeOrigem { get; set; }
            public string NomeDoLocalDeArmazenagemDeOrigem { get; set; }
            public NotaFiscalDeCompraDTO.ItemDeImobilizadoDTO ItemDeImobilizado { get; set; }
            public NotaFiscalDeCompraDTO.LoteDTO Lote { get; set; }
            public NotaFiscalDeCompraDTO.MesDeReferenciaDTO MesDeReferencia { get; set; }
            public int? IdClassificacaoDeProduto { get; set; }
            public ClassificacaoDeProdutoDTO ClassificacaoDoProduto { get; set; }
            public string CodigoDoProduto { get; set; }
            public string CodigoNcmDoProduto { get; set; }
            public string Cest { get; set; }
            public string GTINDoProduto { get; set; }
            public string CodigoExcecaoIpiDoProduto { get; set; }
            public string OrigemMercadoria { get; set; }
            public int? CfopSaida { get; set; }
            public int? CfopEntrada { get; set; }
            public string DescricaoCfopEntrada { get; set; }
            public bool GeraCreditoIcms { get; set; }
            public bool GeraCreditoIcmsSt { get; set; }
            public bool GeraCreditoIpi { get; set; }
            public string CstIcmsOrigem { get; set; }
            public string CstIcmsDestino { get; set; }
            public string CstPis { get; set; }
            public string CstCofins { get; set; }
            public decimal AliquotaIcms { get; set; }
            public decimal ValorBcIcms { get; set; }
            public decimal ValorIcms { get; set; }
            public decimal AliquotaIcmsSt { get; set; }
            public decimal ValorBcIcmsSt { get; set; }
            public decimal ValorIcmsSt { get; set; }
            public decimal ValorIpi { get; set; }
            public decimal AliquotaPis { get; set; }
            public decimal ValorBcPis { get; set; }
            public decimal ValorPis { get; set; }
            public decimal AliquotaPisSt { get; set; }
            public decimal ValorBcPisSt { get; set; }
            public decimal ValorPisSt { get; set; }
            public decimal AliquotaCofins { get; set; }
            public decimal ValorBcCofins { get; set; }
            public decimal ValorCofins { get; set; }
            public decimal AliquotaCofinsSt { get; set; }
            public decimal ValorBcCofinsSt { get; set; }
            public decimal ValorCofinsSt { get; set; }
            /// <summary>
            /// Returns a new item that shares no nested objects with this one; see Copia.
            /// </summary>
            public ItemDTO Clona()
            {
                var copia = new ItemDTO();
                Copia(this, copia);
                return copia;
            }
            /// <summary>
            /// First copies every public readable and writable property, which includes the nested
            /// references, so the two items share them for a moment. The lines after this replace
            /// ClassificacaoContabil, ClassificacaoDoProduto, Lote, MesDeReferencia and
            /// ItemDeImobilizado with copies. Any reference-typed property not handled here stays
            /// shared between origem and destino. Computed properties such as PesoEmKg and
            /// DescricaoDoDestino are skipped because they have no setter.
            /// </summary>
            public static void Copia(ItemDTO origem, ItemDTO destino)
            {
                foreach (var propriedade in propriedades) propriedade.SetValue(destino, propriedade.GetValue(origem));
                // Each nested object becomes null on destino when it is null on origem.
                destino.ClassificacaoContabil = origem.ClassificacaoContabil?.Clona();
                destino.ClassificacaoDoProduto = origem.ClassificacaoDoProduto?.Clona();
                destino.Lote = origem.Lote?.Clona();
                destino.MesDeReferencia = origem.MesDeReferencia == null ? null : new MesDeReferenciaDTO {Mes = origem.MesDeReferencia.Mes, Ano = origem.MesDeReferencia.Ano};
                var imobilizado = origem.ItemDeImobilizado;
                destino.ItemDeImobilizado = imobilizado == null ? null : new ItemDeImobilizadoDTO {
                    Id = imobilizado.Id, CodigoDeFrota = imobilizado.CodigoDeFrota, Descricao = imobilizado.Descricao, UnidadeDeTrabalho = imobilizado.UnidadeDeTrabalho,
                    Especialidade = imobilizado.Especialidade, LeituraHorimetro = imobilizado.LeituraHorimetro
                };
            }
            /// <summary>
            /// Filled once when the type is first used and reused by every Copia call. Only
            /// properties that have both a getter and a setter are included.
            /// </summary>
            private static readonly PropertyInfo[] propriedades = typeof(ItemDTO).GetProperties().Where(p => p.CanRead && p.CanWrite).ToArray();
        }
        public class LoteDTO
        {
            public int Id { get; set; }
            public string Numero { get; set; }
            public DateTime? DataDeValidade { get; set; }
            public byte[] TimeStamp { get; set; }
            /// <summary>
            /// Copies the four fields one by one; TimeStamp is the same array reference, not a new
            /// array.
            /// </summary>
            public LoteDTO Clona()
            {
                return new LoteDTO {Id = Id, Numero = Numero, DataDeValidade = DataDeValidade, TimeStamp = TimeStamp};
            }
        }
        public class MesDeReferenciaDTO
        {
            public int Mes { get; set; }
            public int Ano { get; set; }
        }
        public class NotaReferenciadaDTO
        {
            public int IdNota { get; set; }
            public int? IdNotaDeSaidaReferenciada { get; set; }
            public int? NumeroNotaDeSaidaReferenciada { get; set; }
            public int? NumeroNotaDeFornecedorReferenciada { get; set; }
        }
        public class RetencaoDTO
        {
            public string NomeDoImposto { get; set; }
            public decimal Percentagem { get; set; }
            public decimal Valor { get; set; }
        }
        public class RetencoesDeImpostosDTO
        {
            public decimal ValorTotal { get; set; }
            public decimal ValorDaBaseDeCalculo { get; set; }
            public List<NotaFiscalDeCompraDTO.RetencaoDTO> Itens { get; set; }
            public RetencoesDeImpostosDTO Clona()
            {
                var copia = new RetencoesDeImpostosDTO();
                Copia(this, copia);
                return copia;
            }
            /// <summary>
            /// Overwrites all three fields of destino. Each retention is rebuilt as a new
            /// RetencaoDTO in a new list, so changing the copy's entries does not touch origem. A
            /// null Itens stays null.
            /// </summary>
            public static void Copia(RetencoesDeImpostosDTO origem, RetencoesDeImpostosDTO destino)
            {
                destino.ValorTotal = origem.ValorTotal;
                destino.ValorDaBaseDeCalculo = origem.ValorDaBaseDeCalculo;
                destino.Itens = origem.Itens?.Select(r => new RetencaoDTO {NomeDoImposto = r.NomeDoImposto, Percentagem = r.Percentagem, Valor = r.Valor}).ToList();
            }
        }
    }
}
