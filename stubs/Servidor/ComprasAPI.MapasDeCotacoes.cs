// Part of the stand-in for the ERP server: the quotation maps (suppliers, products, prices, linked requisition), the purchase requisitions they quote and the orders generated from them.
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        public const int MaximoDeFornecedoresPorMapa = 6;

        // The order a map generates (or alters) for one of its suppliers.
        public class OrdemDeCompraDeMapa
        {
            public int IdMapa { get; set; }
            public int IdFornecedor { get; set; }
            public OrdemDeCompraDTO Ordem { get; set; }
        }

        private static List<MapaDeCotacoesDTO> MapasDeCotacoes => Banco.Conjunto<MapaDeCotacoesDTO>("MapasDeCotacoes");
        private static List<RequisicaoDeCompraDTO> RequisicoesDeCompras => Banco.Conjunto<RequisicaoDeCompraDTO>("RequisicoesDeCompras");

        [Rota("ComprasAPI/MapasDeCotacoes")]
        public static List<MapaDeCotacoesDTO> ListaMapasDeCotacoes() => MapasDeCotacoes.OrderByDescending(m => m.Id).Select(CompletaMapa).ToList();

        [Rota("ComprasAPI/MapasDeCotacoes/Mapa")]
        public static MapaDeCotacoesDTO MapaDeCotacoes(int idMapa) => CompletaMapa(mapaArmazenado(idMapa));

        // Saves the map as sent; the orders already generated stay linked to their suppliers. Returns the map's id.
        [Rota("ComprasAPI/MapasDeCotacoes/Salva")]
        public static int SalvaMapaDeCotacoes(MapaDeCotacoesDTO mapa)
        {
            var fornecedores = mapa.Fornecedores ?? new List<MapaDeCotacoesDTO.FornecedorDTO>();
            var cotacoes = mapa.Cotacoes ?? new List<MapaDeCotacoesDTO.CotacaoDTO>();
            if (fornecedores.Count > MaximoDeFornecedoresPorMapa)
                throw new Exception($"O mapa de cotações admite no máximo {MaximoDeFornecedoresPorMapa} fornecedores!");
            if (fornecedores.GroupBy(f => f.IdFornecedor).Any(g => g.Count() > 1))
                throw new Exception("Um fornecedor foi incluído mais de uma vez no mapa!");
            if (fornecedores.Any(f => !Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").Any(c => c.Id == f.IdFornecedor)))
                throw new Exception("Fornecedor não encontrado!");
            if (cotacoes.GroupBy(c => c.IdItemDeEstoque).Any(g => g.Count() > 1))
                throw new Exception("Um produto foi incluído mais de uma vez no mapa!");
            foreach (var cotacao in cotacoes)
            {
                var item = Banco.Conjunto<ItemDeEstoqueDTO>("ItensDeEstoque").FirstOrDefault(i => i.Id == cotacao.IdItemDeEstoque) ?? throw new Exception("Produto não encontrado!");
                if (cotacao.Quantidade <= 0)
                    throw new Exception($"Informe a quantidade de {item.Nome}!");
                if ((cotacao.Precos ?? new List<MapaDeCotacoesDTO.PrecoDTO>()).Any(p => p.Preco < 0))
                    throw new Exception($"Preço negativo para {item.Nome}!");
            }
            if (mapa.IdRequisicao != null)
            {
                var requisicao = RequisicoesDeCompras.FirstOrDefault(r => r.Id == mapa.IdRequisicao) ?? throw new Exception("Requisição de compra não encontrada!");
                if (MapasDeCotacoes.Any(m => m.Id != mapa.Id && m.IdRequisicao == requisicao.Id))
                    throw new Exception($"A requisição {requisicao.Id} já está vinculada a outro mapa de cotações!");
            }

            var anterior = mapa.Id == 0 ? null : MapasDeCotacoes.FirstOrDefault(m => m.Id == mapa.Id) ?? throw new Exception("Mapa de cotações não encontrado!");
            var novo = Banco.Copia<MapaDeCotacoesDTO>(mapa);
            novo.Fornecedores = fornecedores.Select(f => new MapaDeCotacoesDTO.FornecedorDTO
            {
                IdFornecedor = f.IdFornecedor,
                IdOrdemDeCompra = anterior?.Fornecedores.FirstOrDefault(a => a.IdFornecedor == f.IdFornecedor)?.IdOrdemDeCompra
            }).ToList();
            var removidoComOrdem = anterior?.Fornecedores.FirstOrDefault(a => a.IdOrdemDeCompra != null && novo.Fornecedores.All(f => f.IdFornecedor != a.IdFornecedor));
            if (removidoComOrdem != null)
                throw new Exception($"O fornecedor {nomeFantasiaDoFornecedor(removidoComOrdem.IdFornecedor)} tem a ordem de compra {removidoComOrdem.IdOrdemDeCompra} gerada por este mapa e não pode ser retirado!");
            // Only the prices of the map's suppliers are kept.
            novo.Cotacoes = cotacoes.Select(c => new MapaDeCotacoesDTO.CotacaoDTO
            {
                IdItemDeEstoque = c.IdItemDeEstoque,
                Quantidade = c.Quantidade,
                Precos = (c.Precos ?? new List<MapaDeCotacoesDTO.PrecoDTO>()).Where(p => novo.Fornecedores.Any(f => f.IdFornecedor == p.IdFornecedor)).ToList()
            }).ToList();
            novo.DescricaoDaRequisicao = null;
            novo.DocumentosAnexados = novo.DocumentosAnexados ?? new List<ArquivoDTO>();
            if (anterior == null)
            {
                novo.Id = Banco.NovoId(MapasDeCotacoes, m => m.Id);
                MapasDeCotacoes.Add(novo);
            }
            else
                MapasDeCotacoes[MapasDeCotacoes.IndexOf(anterior)] = novo;
            return novo.Id;
        }

        [Rota("ComprasAPI/MapasDeCotacoes/Exclui")]
        public static void ExcluiMapaDeCotacoes(int idMapa)
        {
            var existente = mapaArmazenado(idMapa);
            if (existente.Fornecedores.Any(f => f.IdOrdemDeCompra != null))
                throw new Exception("O mapa de cotações tem ordens de compra geradas e não pode ser excluído!");
            MapasDeCotacoes.Remove(existente);
        }

        // Stores the order generated for a supplier of the map (or its new version, when the supplier already has one),
        // as the orders of report 102 are stored. Returns the order's id.
        [Rota("ComprasAPI/MapasDeCotacoes/SalvaOrdemDeCompra")]
        public static int SalvaOrdemDeCompraDeMapa(OrdemDeCompraDeMapa pedido)
        {
            var existente = mapaArmazenado(pedido.IdMapa);
            var fornecedorDoMapa = existente.Fornecedores.FirstOrDefault(f => f.IdFornecedor == pedido.IdFornecedor) ?? throw new Exception("O fornecedor não faz parte do mapa de cotações!");
            var dados = pedido.Ordem ?? throw new Exception("Ordem de compra não informada!");
            if (dados.Itens == null || dados.Itens.Count == 0)
                throw new Exception("A ordem de compra não tem itens!");
            if (dados.Empresa == null || !Banco.Conjunto<EmpresaDTO>("Empresas").Any(e => e.Id == dados.Empresa.Id))
                throw new Exception("Empresa da ordem de compra não encontrada!");

            var ordem = fornecedorDoMapa.IdOrdemDeCompra == null ? null : OrdensDeCompras.FirstOrDefault(o => o.IdOrdem == fornecedorDoMapa.IdOrdemDeCompra);
            if (ordem == null)
            {
                var fornecedor = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").First(f => f.Id == pedido.IdFornecedor);
                ordem = new OrdemDeCompra
                {
                    IdOrdem = Banco.NovoId(OrdensDeCompras, o => o.IdOrdem),
                    TipoDeOrdem = dados.TipoDeOrdem ?? "Materiais",
                    DataDeElaboracao = DateTime.Today,
                    Titulo = string.IsNullOrWhiteSpace(existente.Titulo) ? $"Mapa de cotações {existente.Id}" : existente.Titulo,
                    IdFornecedor = pedido.IdFornecedor,
                    IdMoeda = Banco.Conjunto<MoedaDTO>("Moedas").First(m => m.Nome == "Real").Id,
                    InscricaoEstadual = dados.InscricaoEstadual ?? fornecedor.InscricaoEstadual
                };
                OrdensDeCompras.Add(ordem);
                fornecedorDoMapa.IdOrdemDeCompra = ordem.IdOrdem;
            }
            ordem.IdEmpresa = dados.Empresa.Id;
            ordem.EnderecoDeFaturamento = dados.EnderecoDeFaturamento;
            ordem.EnderecoDeEntrega = dados.EnderecoDeEntrega;
            ordem.EnderecoDeCobranca = dados.EnderecoDeCobranca;
            ordem.Desconto = dados.Desconto;
            ordem.PrazoDeEntrega = dados.PrazoDeEntrega;
            ordem.Roteiro = dados.Roteiro;
            ordem.CondicaoDePagamento = dados.CondicaoDePagamento;
            ordem.DadosBancarios = dados.DadosBancarios;
            ordem.Observacoes = dados.Observacoes;
            // An item keeps its id while its product stays in the order, so its deliveries stay linked.
            var anteriores = ordem.Itens;
            ordem.Itens = dados.Itens.Select(i =>
            {
                var item = Banco.Copia<ItemDeOrdemDeCompra>(i);
                item.Id = anteriores.FirstOrDefault(a => a.IdItemDeEstoque != null && a.IdItemDeEstoque == i.IdItemDeEstoque)?.Id ?? 0;
                return item;
            }).ToList();
            foreach (var item in ordem.Itens.Where(i => i.Id == 0))
                item.Id = OrdensDeCompras.SelectMany(o => o.Itens).Max(i => (int?)i.Id).GetValueOrDefault() + 1;
            return ordem.IdOrdem;
        }

        // Approved requisitions not yet linked to another map.
        [Rota("ComprasAPI/RequisicoesDeCompras/ListaParaCotacao")]
        public static RequisicoesDeComprasProxyDTO ListaRequisicoesParaCotacao(int idMapa)
        {
            return new RequisicoesDeComprasProxyDTO
            {
                Requisicoes = RequisicoesDeCompras
                    .Where(r => r.SituacaoDaRequisicao == "Aprovada" && !MapasDeCotacoes.Any(m => m.Id != idMapa && m.IdRequisicao == r.Id))
                    .OrderBy(r => r.Id)
                    .Select(r => new RequisicoesDeComprasProxyDTO.RequisicaoDTO
                    {
                        Id = r.Id,
                        IdEmpresa = r.IdEmpresa,
                        NomeDaEmpresa = Banco.Conjunto<EmpresaDTO>("Empresas").FirstOrDefault(e => e.Id == r.IdEmpresa)?.Nome,
                        Data = r.Data,
                        NomeDoSolicitante = r.NomeDoSolicitante,
                        Titulo = r.Titulo
                    }).ToList()
            };
        }

        [Rota("ComprasAPI/RequisicoesDeCompras/Requisicao")]
        public static RequisicaoDeCompraDTO RequisicaoDeCompra(int idRequisicao)
        {
            var requisicao = Banco.Copia<RequisicaoDeCompraDTO>(RequisicoesDeCompras.FirstOrDefault(r => r.Id == idRequisicao) ?? throw new Exception("Requisição de compra não encontrada!"));
            requisicao.NomeDaEmpresa = Banco.Conjunto<EmpresaDTO>("Empresas").FirstOrDefault(e => e.Id == requisicao.IdEmpresa)?.Nome;
            return requisicao;
        }

        private static MapaDeCotacoesDTO mapaArmazenado(int idMapa)
        {
            return MapasDeCotacoes.FirstOrDefault(m => m.Id == idMapa) ?? throw new Exception("Mapa de cotações não encontrado!");
        }

        private static string nomeFantasiaDoFornecedor(int idFornecedor)
        {
            var fornecedor = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").FirstOrDefault(f => f.Id == idFornecedor);
            return string.IsNullOrWhiteSpace(fornecedor?.NomeFantasia) ? fornecedor?.Nome : fornecedor.NomeFantasia;
        }

        // The stored map with the names of its suppliers, products, units and requisition taken from their sets.
        private static MapaDeCotacoesDTO CompletaMapa(MapaDeCotacoesDTO armazenado)
        {
            var mapa = Banco.Copia<MapaDeCotacoesDTO>(armazenado);
            var requisicao = RequisicoesDeCompras.FirstOrDefault(r => r.Id == mapa.IdRequisicao);
            mapa.DescricaoDaRequisicao = requisicao == null ? null : $"{requisicao.Id} - {requisicao.Titulo}";
            foreach (var fornecedor in mapa.Fornecedores)
                fornecedor.NomeFantasia = nomeFantasiaDoFornecedor(fornecedor.IdFornecedor);
            foreach (var cotacao in mapa.Cotacoes)
            {
                var item = Banco.Conjunto<ItemDeEstoqueDTO>("ItensDeEstoque").FirstOrDefault(i => i.Id == cotacao.IdItemDeEstoque);
                cotacao.NomeDoProduto = item?.Nome;
                cotacao.AbreviaturaDaUnidadeDeMedida = Banco.Conjunto<UnidadeDeMedidaDTO>("UnidadesDeMedida").FirstOrDefault(u => u.Id == item?.IdUnidade)?.Abreviatura;
            }
            return mapa;
        }
    }
}
