// Part of the stand-in for the ERP server: the save of a purchase invoice (both routes) — required header fields, duplicates, concurrency, items,
// embedded freight, gradings, supplier equivalences and accounting entries.
using System;
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using DataTransfer.DTO.Integracao;
using Infra.Type;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        private static List<ClassificacaoDeProdutoDTO> ClassificacoesDeProdutos => Banco.Conjunto<ClassificacaoDeProdutoDTO>("ClassificacoesDeProdutos");

        [Rota("ComprasAPI/NotasFiscaisDeEntrada/SalvaNota")]
        public static NotaFiscalDeCompraDTO SalvaNota(NotaFiscalDeCompraDTO nota)
        {
            var faltando = nota.NumeroNotaFiscal <= 0 ? "o número da nota" : nota.DataDeEmissao == DateTime.MinValue ? "a data de emissão" : nota.DataDeEntrada == DateTime.MinValue ? "a data de entrada"
                : nota.IdFornecedor == 0 ? "o fornecedor" : nota.Empresa == null ? "o destinatário" : null;
            if (faltando != null) throw new Exception($"Para esta operação é necessário informar {faltando}!");
            var duplicata = Duplicata(nota.Id, nota.ChaveDeAcesso, nota.IdFornecedor, nota.NumeroNotaFiscal, nota.SerieNotaFiscal);
            if (duplicata != null)
                throw new Exception(!string.IsNullOrWhiteSpace(nota.ChaveDeAcesso) && duplicata.ChaveDeAcesso == nota.ChaveDeAcesso
                    ? "Chave de acesso já consta no sistema!" : "Número e série de nota deste fornecedor já consta no sistema!");
            var anterior = nota.Id == 0 ? null : NotaArmazenada(nota.Id) ?? throw new Exception("Nota fiscal não encontrada!");
            if (anterior != null) VerificaTimeStamp(anterior.TimeStamp, nota.TimeStamp);
            var freteAnterior = anterior == null ? null : FreteDaNota(anterior.Id);
            if (freteAnterior?.IdAutorizacaoDePagamento != null && (nota.ConhecimentoDeTransporte == null || nota.ConhecimentoDeTransporte.ValorTotalLiquido != freteAnterior.ValorTotalLiquido))
                throw new Exception("Operação não permitida para nota contendo frete com pagamento já autorizado!");

            var registro = Banco.Copia<NotaFiscalDeCompraDTO>(nota);
            registro.Id = anterior?.Id ?? Banco.NovoId(NotasFiscaisDeCompra, n => n.Id);
            registro.TimeStamp = Banco.NovoTimeStamp();
            registro.ValorIntegrado = 0;
            registro.IsPossuiIntegracoesComContasAPagar = false;
            registro.LancamentoContabil = null;
            registro.ConhecimentoDeTransporte = null;
            if (registro.Itens == null) registro.Itens = new ExtendedBindingList<NotaFiscalDeCompraDTO.ItemDTO>();
            var proximoIdDeItem = NotasFiscaisDeCompra.SelectMany(n => (IEnumerable<NotaFiscalDeCompraDTO.ItemDTO>)n.Itens ?? Enumerable.Empty<NotaFiscalDeCompraDTO.ItemDTO>())
                .Select(i => i.Id).DefaultIfEmpty(0).Max() + 1;
            var idsDaNotaAnterior = anterior?.Itens?.Select(i => i.Id).ToList() ?? new List<int>();
            foreach (var item in registro.Itens)
            {
                if (item.Id == 0 || !idsDaNotaAnterior.Contains(item.Id) && NotasFiscaisDeCompra.Any(n => n.Id != registro.Id && n.Itens != null && n.Itens.Any(i => i.Id == item.Id)))
                    item.Id = proximoIdDeItem++;
                item.IdNota = registro.Id;
                SalvaClassificacaoDoProduto(item);
                SalvaEquivalencia(registro.IdFornecedor, item);
            }
            if (anterior != null) NotasFiscaisDeCompra.Remove(anterior);
            NotasFiscaisDeCompra.Add(registro);

            SalvaFreteDaNota(registro, nota.ConhecimentoDeTransporte, freteAnterior);
            SalvaLancamentosDaNota(registro);
            Transacoes.Registra(TabelaDeNotas, registro.Id, anterior == null ? "Inclusão" : "Alteração", $"Nota fiscal {registro.NumeroNotaFiscal}/{registro.SerieNotaFiscal} - {registro.NomeDoFornecedor} ({registro.ValorLiquido:#,##0.00})");
            return NotaCompleta(registro);
        }

        // Step 5: the item's grading goes to the gradings store; the item keeps only its Id.
        private static void SalvaClassificacaoDoProduto(NotaFiscalDeCompraDTO.ItemDTO item)
        {
            var classificacao = item.ClassificacaoDoProduto;
            item.ClassificacaoDoProduto = null;
            if (classificacao == null) return;
            var registro = Banco.Copia<ClassificacaoDeProdutoDTO>(classificacao);
            var existente = registro.Id == 0 ? null : ClassificacoesDeProdutos.FirstOrDefault(c => c.Id == registro.Id);
            if (existente != null) ClassificacoesDeProdutos.Remove(existente);
            else registro.Id = Banco.NovoId(ClassificacoesDeProdutos, c => c.Id);
            ClassificacoesDeProdutos.Add(registro);
            item.IdClassificacaoDeProduto = registro.Id;
        }

        // Step 6: the supplier's product code now stands for the stock item.
        private static void SalvaEquivalencia(int idFornecedor, NotaFiscalDeCompraDTO.ItemDTO item)
        {
            if (string.IsNullOrWhiteSpace(item.CodigoDoProduto) || item.IdItem == null) return;
            var equivalencias = Banco.Conjunto<EquivalenciasFornecedorDTO.Item>("EquivalenciasFornecedores");
            equivalencias.RemoveAll(e => e.IdFornecedor == idFornecedor && e.Classe == "ItemDeEstoque" && e.Valor == item.CodigoDoProduto);
            equivalencias.Add(new EquivalenciasFornecedorDTO.Item { IdFornecedor = idFornecedor, Classe = "ItemDeEstoque", Valor = item.CodigoDoProduto, IdEquivalente = item.IdItem.Value });
        }

        // Step 4: the embedded freight lives in the freight store, tied to the invoice by its origin.
        private static void SalvaFreteDaNota(NotaFiscalDeCompraDTO nota, ConhecimentoDeTransporteDTO frete, ConhecimentoDeTransporteDTO anterior)
        {
            if (anterior?.IdAutorizacaoDePagamento != null) return;
            if (frete == null)
            {
                if (anterior == null) return;
                ConhecimentosDeTransporte.Remove(anterior);
                Lancamentos.RemoveAll(l => l.Origem == "FreteDeCompra" && l.IdOrigem == anterior.Id);
                Transacoes.Registra("CONHECIMENTOS DE TRANSPORTE", anterior.Id, "Exclusão", $"Retirado da nota fiscal {nota.NumeroNotaFiscal}");
                return;
            }
            var registro = Banco.Copia<ConhecimentoDeTransporteDTO>(frete);
            registro.Id = anterior?.Id ?? Banco.NovoId(ConhecimentosDeTransporte, c => c.Id);
            registro.TimeStamp = Banco.NovoTimeStamp();
            registro.Origem = OrigemNotaDeFornecedor;
            registro.IdOrigem = nota.Id;
            if (registro.IdEmpresa == 0) registro.IdEmpresa = nota.Empresa?.Id ?? 0;
            registro.IdAutorizacaoDePagamento = null;
            registro.DataDeFechamento = null;
            if (anterior != null) ConhecimentosDeTransporte.Remove(anterior);
            ConhecimentosDeTransporte.Add(registro);
            var lancamentoAnterior = ContabilidadeGerencialAPI.ConsultaLancamentoContabilPorOrigem("FreteDeCompra", registro.Id);
            Lancamentos.RemoveAll(l => l.Origem == "FreteDeCompra" && l.IdOrigem == registro.Id);
            if (registro.ValorTotalLiquido > 0 && registro.ValorClassificado == registro.ValorTotalLiquido)
                Lancamentos.Add(Lancamento(lancamentoAnterior?.Id, "FreteDeCompra", registro.Id, registro.DataDeEntrada, registro.ValorTotalLiquido, registro.IdAnoAgricola, registro.NomeDoAnoAgricola,
                    registro.ClassificacaoContabil.Itens, Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").FirstOrDefault(f => f.Id == registro.IdTransportadora)?.IdContaFornecedor));
            Transacoes.Registra("CONHECIMENTOS DE TRANSPORTE", registro.Id, anterior == null ? "Inclusão" : "Alteração", $"Conhecimento {registro.Numero} da nota fiscal {nota.NumeroNotaFiscal} ({registro.ValorTotalLiquido:#,##0.00})");
        }

        // Step 7: the invoice's entries are replaced on every save (keeping their Ids).
        private static void SalvaLancamentosDaNota(NotaFiscalDeCompraDTO nota)
        {
            var idContaDoFornecedor = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").FirstOrDefault(f => f.Id == nota.IdFornecedor)?.IdContaFornecedor;
            foreach (var origem in new[] { "NotaFiscalDeFornecedor", "NotaFiscalDeFornecedorDevolucaoDeVenda" })
            {
                var anterior = ContabilidadeGerencialAPI.ConsultaLancamentoContabilPorOrigem(origem, nota.Id);
                Lancamentos.RemoveAll(l => l.Origem == origem && l.IdOrigem == nota.Id);
                var lanca = origem == "NotaFiscalDeFornecedor" ? nota.Contabilizada == "Sim" : nota.IdTipoDeEntrada == TipoDeEntradaVO.DevolucaoDeVenda.Id;
                if (lanca)
                    Lancamentos.Add(Lancamento(anterior?.Id, origem, nota.Id, nota.DataDeEntrada, nota.ValorLiquido, nota.IdAnoAgricola, nota.NomeDoAnoAgricola, nota.ItensDaClassificacaoContabil, idContaDoFornecedor));
            }
        }

        private static LancamentoContabil Lancamento(int? id, string origem, int idOrigem, DateTime data, decimal valor, int idAnoAgricola, string nomeDoAnoAgricola, IEnumerable<ClassificacaoContabilDTO.Item> debitos, int? idContaDeCredito)
        {
            var partidas = (debitos ?? Enumerable.Empty<ClassificacaoContabilDTO.Item>()).Where(d => d.IdContaContabil != null).Select(d => new LancamentoContabil.Partida
            {
                IdContaContabil = d.IdContaContabil.Value, IdCentroDeCustos = d.IdCentroDeCustos, IdUnidadeDeNegocio = d.IdUnidadeDeNegocio, IdImovelRural = d.IdImovelRural, Valor = d.Valor, DebitoCredito = "D"
            }).ToList();
            partidas.Add(new LancamentoContabil.Partida { IdContaContabil = idContaDeCredito ?? 0, Valor = valor, DebitoCredito = "C" });
            return new LancamentoContabil
            {
                Id = id ?? Banco.NovoId(Lancamentos, l => l.Id), Origem = origem, IdOrigem = idOrigem, Data = data, Valor = valor, IdAnoAgricola = idAnoAgricola, NomeDoAnoAgricola = nomeDoAnoAgricola, Partidas = partidas
            };
        }
    }

    public static partial class IntegracaoAPI
    {
        // The integration request mapped onto the invoice and saved like ComprasAPI/NotasFiscaisDeEntrada/SalvaNota;
        // on an update what the request does not carry (freight, tags, classification of discounts…) is kept.
        [Rota("IntegracaoAPI/NotasFiscaisDeEntrada/SalvaNota")]
        public static IdentificadorDTO SalvaNota(NotaFiscalDeEntradaIntegracaoRequestDTO pedido)
        {
            var anterior = pedido.IdNota == 0 ? null : ComprasAPI.ConsultaNotaFiscalDeCompra(pedido.IdNota);
            var nota = anterior ?? new NotaFiscalDeCompraDTO { TipoDeOperacao = "Entrada" };
            var empresa = Banco.Conjunto<EmpresaDTO>("Empresas").FirstOrDefault(e => e.Id == pedido.IdEmpresa) ?? throw new Exception("Empresa não encontrada!");
            var fornecedor = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").FirstOrDefault(f => f.Id == pedido.IdFornecedor) ?? throw new Exception("Fornecedor não encontrado!");
            var anoAgricola = Banco.Conjunto<AnoAgricolaDTO>("AnosAgricolas").FirstOrDefault(a => a.Id == pedido.IdAnoAgricola);
            var inscricao = Banco.Conjunto<InscricaoEstadualDTO>("InscricoesEstaduais").FirstOrDefault(i => i.Id == pedido.IdInscricaoEstadual);
            nota.Empresa = ComprasAPI.EmpresaDaNota(empresa);
            nota.IdFornecedor = fornecedor.Id;
            nota.NomeDoFornecedor = fornecedor.Nome;
            nota.NomeFantasiaDoFornecedor = fornecedor.NomeFantasia;
            nota.CnpjCpfDoFornecedor = fornecedor.Juridica ? fornecedor.Cnpj : fornecedor.Cpf;
            nota.InscricaoEstadualDoFornecedor = fornecedor.InscricaoEstadual;
            nota.IdTipoDeEntrada = pedido.IdTipoDeEntrada;
            nota.IdAnoAgricola = pedido.IdAnoAgricola;
            nota.NomeDoAnoAgricola = anoAgricola?.AnoFormatado;
            nota.IdInscricaoEstadual = pedido.IdInscricaoEstadual;
            nota.NumeroDaInscricaoEstadual = inscricao?.Numero;
            nota.IdPesagem = pedido.IdPesagem;
            nota.IdUnidadeDeNegocio = pedido.IdUnidadeDeNegocio;
            nota.NomeDaUnidadeDeNegocio = Banco.Conjunto<UnidadeDeNegocio>("UnidadesDeNegocio").FirstOrDefault(u => u.Id == pedido.IdUnidadeDeNegocio)?.Nome;
            nota.ModalidadeFrete = pedido.ModalidadeFrete;
            nota.NumeroNotaFiscal = pedido.NumeroNotaFiscal;
            nota.SerieNotaFiscal = pedido.SerieNotaFiscal;
            nota.ChaveDeAcesso = pedido.ChaveDeAcesso;
            nota.CodigoDocumentoFiscalIcms = pedido.CodigoDocumentoFiscalIcms;
            nota.NaturezaDaOperacao = pedido.NaturezaDaOperacao;
            nota.Observacao = pedido.Observacao;
            nota.InformacoesComplementares = pedido.InformacoesComplementares;
            nota.DataDeEmissao = DataLocal(pedido.DataDeEmissao);
            nota.DataDeEntrada = DataLocal(pedido.DataDeEntrada);
            nota.DataDeVencimento = pedido.DataDeVencimento == null ? (DateTime?)null : DataLocal(pedido.DataDeVencimento.Value);
            nota.ValorTotalDosProdutos = pedido.ValorTotalDosProdutos;
            nota.ValorDoDesconto = pedido.ValorDoDesconto;
            nota.ValorLiquido = pedido.ValorLiquido;
            var itensAnteriores = anterior?.Itens?.ToList() ?? new List<NotaFiscalDeCompraDTO.ItemDTO>();
            nota.Itens = new ExtendedBindingList<NotaFiscalDeCompraDTO.ItemDTO>();
            foreach (var i in pedido.Itens ?? new List<NotaFiscalDeEntradaIntegracaoRequestDTO.ItemDTO>())
            {
                var item = itensAnteriores.FirstOrDefault(a => a.Id == i.IdItem && i.IdItem != 0) ?? new NotaFiscalDeCompraDTO.ItemDTO();
                var p = i.ProdutoOuServico ?? new NotaFiscalDeEntradaIntegracaoRequestDTO.ProdutoDTO();
                var itemDeEstoque = Banco.Conjunto<ItemDeEstoqueDTO>("ItensDeEstoque").FirstOrDefault(e => e.Id == p.IdItemDeEstoque);
                var unidade = Banco.Conjunto<UnidadeDeMedidaDTO>("UnidadesDeMedida").FirstOrDefault(u => u.Id == p.IdUnidade);
                item.Destino = i.Destino;
                item.IdLocalDeArmazenagem = i.IdLocalDeArmazenagem;
                item.NomeDoLocalDeArmazenagem = Banco.Conjunto<LocalDeArmazenagem>("LocaisDeArmazenagem").FirstOrDefault(l => l.Id == i.IdLocalDeArmazenagem)?.Nome;
                item.IdItem = p.IdItemDeEstoque;
                item.NomeDoItemDeEstoque = itemDeEstoque?.Nome ?? item.NomeDoItemDeEstoque;
                item.IdUnidade = p.IdUnidade;
                item.AbreviaturaDaUnidade = unidade?.Abreviatura ?? item.AbreviaturaDaUnidade;
                item.FatorDeConversaoParaKg = unidade?.FatorDeConversaoParaKg ?? item.FatorDeConversaoParaKg;
                item.Especificacoes = p.Discriminacao;
                item.CodigoDoProduto = p.CodigoDoProdutoDoFornecedor;
                item.CodigoNcmDoProduto = p.CodigoNcmDoProduto;
                item.Cest = p.Cest;
                item.GTINDoProduto = p.GTINDoProduto;
                item.CodigoExcecaoIpiDoProduto = p.CodigoExcecaoIpiDoProduto;
                item.OrigemMercadoria = p.OrigemMercadoria;
                item.MesDeReferencia = p.MesDeReferencia == null ? null : new NotaFiscalDeCompraDTO.MesDeReferenciaDTO { Ano = p.MesDeReferencia.Ano, Mes = p.MesDeReferencia.Mes };
                item.Quantidade = p.Quantidade;
                item.QuantidadeDescontos = p.QuantidadeDescontos;
                item.QuantidadeLiquida = p.QuantidadeLiquida;
                item.ValorUnitario = p.ValorUnitario;
                item.Valor = p.Valor;
                item.ValorFrete = p.ValorFrete;
                item.ValorSeguro = p.ValorSeguro;
                item.ValorOutrasDespesas = p.ValorOutrasDespesas;
                item.ValorDesconto = p.ValorDesconto;
                item.ValorAcrescimosEDescontos = p.ValorAcrescimosEDescontos;
                item.ValorLiquido = p.ValorLiquido;
                item.ValorRateioFrete = p.ValorRateioFrete;
                item.ValorFinalLiquido = p.ValorFinalLiquido;
                item.IdClassificacaoDeProduto = p.IdLaudoDeQualidade;
                if (p.IdLote != null && item.Lote?.Id != p.IdLote) item.Lote = new NotaFiscalDeCompraDTO.LoteDTO { Id = p.IdLote.Value };
                if (p.IdLote == null) item.Lote = null;
                item.IdItemDeOrdemDeCompra = i.OrdemDeCompra?.IdItemDaOrdem;
                item.NumeroDoPedido = i.OrdemDeCompra?.NumeroDoPedido;
                item.IdUnidadeDeMedidaDaOrdemDeCompra = i.OrdemDeCompra?.IdUnidadeDeMedida;
                item.IdMoedaDaOrdemDeCompra = i.OrdemDeCompra?.IdMoeda;
                item.ValorUnitarioMedioDaOrdemDeCompra = i.OrdemDeCompra?.ValorUnitarioMedio ?? 0;
                item.IdOrdemDeCompra = i.OrdemDeCompra?.IdItemDaOrdem == null ? null
                    : Banco.Conjunto<ComprasAPI.OrdemDeCompra>("OrdensDeCompras").FirstOrDefault(o => o.Itens.Any(x => x.Id == i.OrdemDeCompra.IdItemDaOrdem))?.IdOrdem;
                item.ItemDeImobilizado = i.ManutencaoDeImobilizado == null ? null : new NotaFiscalDeCompraDTO.ItemDeImobilizadoDTO
                {
                    Id = i.ManutencaoDeImobilizado.IdItemDeImobilizado, Especialidade = i.ManutencaoDeImobilizado.Especialidade, LeituraHorimetro = i.ManutencaoDeImobilizado.LeituraHorimetro,
                    CodigoDeFrota = Banco.Conjunto<ItemDeImobilizadoDTO>("ItensDeImobilizado").FirstOrDefault(x => x.Id == i.ManutencaoDeImobilizado.IdItemDeImobilizado)?.CodigoDeFrota
                };
                Tributo(i.Icms, t => { item.CstIcmsOrigem = t?.Cst; item.AliquotaIcms = t?.Aliquota ?? 0; item.ValorBcIcms = t?.ValorBaseDeCalculo ?? 0; item.ValorIcms = t?.ValorDoTributo ?? 0; });
                Tributo(i.IcmsSt, t => { item.AliquotaIcmsSt = t?.Aliquota ?? 0; item.ValorBcIcmsSt = t?.ValorBaseDeCalculo ?? 0; item.ValorIcmsSt = t?.ValorDoTributo ?? 0; });
                Tributo(i.Pis, t => { item.CstPis = t?.Cst; item.AliquotaPis = t?.Aliquota ?? 0; item.ValorBcPis = t?.ValorBaseDeCalculo ?? 0; item.ValorPis = t?.ValorDoTributo ?? 0; });
                Tributo(i.PisSt, t => { item.AliquotaPisSt = t?.Aliquota ?? 0; item.ValorBcPisSt = t?.ValorBaseDeCalculo ?? 0; item.ValorPisSt = t?.ValorDoTributo ?? 0; });
                Tributo(i.Cofins, t => { item.CstCofins = t?.Cst; item.AliquotaCofins = t?.Aliquota ?? 0; item.ValorBcCofins = t?.ValorBaseDeCalculo ?? 0; item.ValorCofins = t?.ValorDoTributo ?? 0; });
                Tributo(i.CofinsSt, t => { item.AliquotaCofinsSt = t?.Aliquota ?? 0; item.ValorBcCofinsSt = t?.ValorBaseDeCalculo ?? 0; item.ValorCofinsSt = t?.ValorDoTributo ?? 0; });
                Tributo(i.Ipi, t => { item.ValorIpi = t?.ValorDoTributo ?? 0; });
                item.ClassificacaoContabil = i.Debitos == null ? null : new ClassificacaoContabilDTO
                {
                    IdEmpresa = empresa.Id,
                    Itens = i.Debitos.Select(d => new ClassificacaoContabilDTO.Item { Valor = d.Valor, IdContaContabil = d.IdContaContabil, IdCentroDeCustos = d.IdCentroDeCustos, IdUnidadeDeNegocio = d.IdUnidadeDeNegocio, IdImovelRural = d.IdImovelRural, IdClienteFornecedor = d.IdClienteFornecedor }).ToList()
                };
                item.ClassificacaoDoProduto = null;
                nota.Itens.Add(item);
            }
            nota.ValorLiquidoDosItens = nota.Itens.Sum(i => i.ValorLiquido);
            nota.Retencoes = pedido.Retencoes == null || pedido.Retencoes.Count == 0 ? null : new NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO
            {
                ValorDaBaseDeCalculo = pedido.Retencoes.First().ValorDaBaseDeCalculo,
                ValorTotal = pedido.Retencoes.Sum(r => r.ValorDaRetencao),
                Itens = pedido.Retencoes.Select(r => new NotaFiscalDeCompraDTO.RetencaoDTO { NomeDoImposto = r.NomeDoImposto, Percentagem = r.Percentagem, Valor = r.ValorDaRetencao }).ToList()
            };
            var notas = Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra");
            nota.CuponsFiscaisAcobertados = (pedido.IdsCuponsFiscaisAcobertados ?? new List<int>()).Select(id =>
            {
                var cupom = notas.FirstOrDefault(n => n.Id == id) ?? throw new Exception($"Cupom fiscal {id} não encontrado!");
                return new NotaFiscalDeCompraDTO.CupomFiscalAcobertadoDTO { Id = id, IdNotaMae = pedido.IdNota, Numero = cupom.NumeroNotaFiscal, Valor = cupom.ValorLiquido };
            }).ToList();
            nota.Contabilizada = nota.ValorClassificado == nota.ValorLiquido ? "Sim" : "Não";
            var salva = ComprasAPI.SalvaNota(nota);
            return new IdentificadorDTO { Id = salva.Id, TimeStamp = salva.TimeStamp };
        }

        // The request's dates are UTC; the invoice keeps the local calendar date.
        private static DateTime DataLocal(DateTime data) => DateTime.SpecifyKind((data.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(data, DateTimeKind.Utc) : data).ToLocalTime().Date, DateTimeKind.Unspecified);

        private static void Tributo(NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO tributo, Action<NotaFiscalDeEntradaIntegracaoRequestDTO.TributoDTO> atribui) => atribui(tributo);
    }
}
