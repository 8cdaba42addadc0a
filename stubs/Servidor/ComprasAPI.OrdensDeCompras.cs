// Part of the stand-in for the ERP server: the purchase orders, the deliveries of their items and the follow-up report.
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        // The stored order: the ids of the records it points at, plus what OrdemDeCompraDTO carries as is.
        public partial class OrdemDeCompra
        {
            public int IdOrdem { get; set; }
            public string TipoDeOrdem { get; set; }
            public DateTime DataDeElaboracao { get; set; }
            public string Titulo { get; set; }
            public string NumeroDoPedido { get; set; }
            public int IdEmpresa { get; set; }
            public int IdFornecedor { get; set; }
            public int IdMoeda { get; set; }
            public int? IdAnoAgricola { get; set; }
            public int? IdUnidadeDeNegocio { get; set; }
            public string InscricaoEstadual { get; set; }
            public OrdemDeCompraDTO.AprovacaoDTO Aprovacao { get; set; }
            public OrdemDeCompraDTO.EnderecoDTO EnderecoDeFaturamento { get; set; }
            public OrdemDeCompraDTO.EnderecoDTO EnderecoDeEntrega { get; set; }
            public OrdemDeCompraDTO.EnderecoDTO EnderecoDeCobranca { get; set; }
            public decimal Desconto { get; set; }
            public string PrazoDeEntrega { get; set; }
            public string Roteiro { get; set; }
            public string CondicaoDePagamento { get; set; }
            public string DadosBancarios { get; set; }
            public string Observacoes { get; set; }
            public List<ItemDeOrdemDeCompra> Itens { get; set; } = new List<ItemDeOrdemDeCompra>();
        }

        public class ItemDeOrdemDeCompra : OrdemDeCompraDTO.Item
        {
            public int Id { get; set; }
        }

        private static List<OrdemDeCompra> OrdensDeCompras => Banco.Conjunto<OrdemDeCompra>("OrdensDeCompras");

        [Rota("ComprasAPI/OrdensDeCompras/Ordem")]
        public static OrdemDeCompraDTO Ordem(int idOrdem)
        {
            var ordem = OrdensDeCompras.FirstOrDefault(o => o.IdOrdem == idOrdem) ?? throw new Exception("Ordem de compra não encontrada!");
            var empresa = Banco.Conjunto<EmpresaDTO>("Empresas").FirstOrDefault(e => e.Id == ordem.IdEmpresa);
            var fornecedor = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").FirstOrDefault(f => f.Id == ordem.IdFornecedor);
            var municipio = Banco.Conjunto<Municipio>("Municipios").FirstOrDefault(m => m.Id == fornecedor?.IdMunicipio);
            var itens = ordem.Itens.Select(i =>
            {
                var item = Banco.Copia<OrdemDeCompraDTO.Item>(i);
                item.QuantidadeRecebida = Entregas(i.Id).Sum(e => e.Quantidade ?? 0);
                item.SaldoAReceber = item.Quantidade - item.QuantidadeRecebida;
                return item;
            }).ToList();
            return new OrdemDeCompraDTO
            {
                IdOrdem = ordem.IdOrdem,
                TipoDeOrdem = ordem.TipoDeOrdem,
                Empresa = empresa == null ? null : new OrdemDeCompraDTO.EmpresaDTO { Id = empresa.Id, RazaoSocial = empresa.RazaoSocial, CnpjCpf = empresa.CnpjCpf, IsPessoaJuridica = !empresa.IsFisica },
                Aprovacao = ordem.Aprovacao,
                Fornecedor = fornecedor == null ? null : new OrdemDeCompraDTO.FornecedorDTO
                {
                    Nome = fornecedor.Nome,
                    Cnpj = fornecedor.Cnpj,
                    Cpf = fornecedor.Cpf,
                    Logradouro = string.Join(", ", new[] { fornecedor.Logradouro, fornecedor.Numero }.Where(s => !string.IsNullOrWhiteSpace(s))),
                    Bairro = fornecedor.Bairro,
                    Cep = fornecedor.Cep,
                    NomeDoMunicipio = municipio?.Nome,
                    SiglaDoEstado = municipio?.SiglaDoEstado,
                    Telefone = fornecedor.Telefone
                },
                InscricaoEstadual = ordem.InscricaoEstadual,
                EnderecoDeFaturamento = ordem.EnderecoDeFaturamento,
                EnderecoDeEntrega = ordem.EnderecoDeEntrega,
                EnderecoDeCobranca = ordem.EnderecoDeCobranca,
                Itens = itens,
                Desconto = ordem.Desconto,
                // The items' ValorDaCompra already has the order discount's share (ValorRateioDesconto) taken off.
                Total = itens.Sum(i => i.ValorDaCompra),
                PrazoDeEntrega = ordem.PrazoDeEntrega,
                Roteiro = ordem.Roteiro,
                CondicaoDePagamento = ordem.CondicaoDePagamento,
                DadosBancarios = ordem.DadosBancarios,
                Observacoes = ordem.Observacoes
            };
        }

        [Rota("ComprasAPI/OrdensDeCompras/Moeda")]
        public static MoedaDTO MoedaDaOrdem(int idOrdem)
        {
            var ordem = OrdensDeCompras.FirstOrDefault(o => o.IdOrdem == idOrdem) ?? throw new Exception("Ordem de compra não encontrada!");
            return Banco.Conjunto<MoedaDTO>("Moedas").FirstOrDefault(m => m.Id == ordem.IdMoeda) ?? throw new Exception("Moeda da ordem de compra não encontrada!");
        }

        [Rota("ComprasAPI/OrdensDeCompras/ListaEntregasDeItem")]
        public static DetalhamentoDeEntregasDTO ListaEntregasDeItem(int idItemDeOrdemDeCompra)
        {
            return new DetalhamentoDeEntregasDTO { Entregas = Entregas(idItemDeOrdemDeCompra) };
        }

        public static ItensDeOrdensDeCompraDTO ListaItensDeOrdemDeCompra(bool usaDataInicial, DateTime dataInicial, bool usaDataFinal, DateTime dataFinal, bool comSaldoAReceber, bool totalmenteRecebidas)
        {
            var itens = new List<ItensDeOrdensDeCompraDTO.Item>();
            var ordens = OrdensDeCompras.Where(o => (!usaDataInicial || o.DataDeElaboracao.Date >= dataInicial.Date) && (!usaDataFinal || o.DataDeElaboracao.Date <= dataFinal.Date));
            foreach (var ordem in ordens.OrderBy(o => o.IdOrdem))
            {
                var entrega = ordem.EnderecoDeEntrega;
                foreach (var item in ordem.Itens)
                {
                    var entregas = Entregas(item.Id);
                    var quantidadeRecebida = entregas.Sum(e => e.Quantidade ?? 0);
                    var saldo = item.Quantidade - quantidadeRecebida;
                    if (!(comSaldoAReceber && saldo > 0 || totalmenteRecebidas && saldo <= 0)) continue;
                    var itemDeEstoque = Banco.Conjunto<ItemDeEstoqueDTO>("ItensDeEstoque").FirstOrDefault(i => i.Id == item.IdItemDeEstoque);
                    itens.Add(new ItensDeOrdensDeCompraDTO.Item
                    {
                        IdOrdem = ordem.IdOrdem,
                        IdItemDeOrdem = item.Id,
                        DataDeElaboracao = ordem.DataDeElaboracao,
                        NomeDaEmpresa = Banco.Conjunto<EmpresaDTO>("Empresas").FirstOrDefault(e => e.Id == ordem.IdEmpresa)?.Nome,
                        Titulo = ordem.Titulo,
                        NomeDoFornecedor = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").FirstOrDefault(f => f.Id == ordem.IdFornecedor)?.Nome,
                        EnderecoDeEntrega = entrega == null ? null : string.Join(" - ", new[] { string.Join(" ", new[] { entrega.Logradouro, entrega.Numero, entrega.Complemento }.Where(s => !string.IsNullOrWhiteSpace(s))), entrega.Bairro, entrega.Cidade, entrega.Estado }.Where(s => !string.IsNullOrWhiteSpace(s))),
                        PrazoDeEntrega = ordem.PrazoDeEntrega,
                        NumeroDoPedido = ordem.NumeroDoPedido,
                        NomeDoAnoAgricola = Banco.Conjunto<AnoAgricolaDTO>("AnosAgricolas").FirstOrDefault(a => a.Id == ordem.IdAnoAgricola)?.AnoFormatado,
                        NomeDaCultura = item.NomeDaCultura,
                        NomeDaUnidadeDeNegocio = Banco.Conjunto<UnidadeDeNegocio>("UnidadesDeNegocio").FirstOrDefault(u => u.Id == ordem.IdUnidadeDeNegocio)?.Nome,
                        NomeDoGrupo = Banco.Conjunto<GrupoDeEstoqueDTO>("GruposDeEstoque").FirstOrDefault(g => g.Id == itemDeEstoque?.IdGrupo)?.Nome,
                        NomeDoItem = item.NomeDoItem,
                        Prioridade = item.Prioridade,
                        Aplicacao = item.Aplicacao,
                        Destino = item.Destino,
                        CodigoDeFrota = item.CodigoDeFrota,
                        AbreviaturaDaUnidadeDeMedida = item.AbreviaturaDaUnidade,
                        QuantidadePedida = item.Quantidade,
                        PrecoUnitario = item.PrecoUnitario,
                        ValorBruto = item.ValorBruto,
                        ValorDoDesconto = item.Desconto + item.ValorRateioDesconto,
                        ValorLiquido = item.ValorDaCompra,
                        QuantidadeRecebida = quantidadeRecebida,
                        SaldoAReceber = saldo,
                        ValorDaMercadoriaRecebida = entregas.Sum(e => e.ValorLiquido ?? 0)
                    });
                }
            }
            return new ItensDeOrdensDeCompraDTO { Itens = itens };
        }

        // The deliveries of an order item: the purchase-invoice items and the freights linked to it.
        // A freight's weight is in kg and the order is priced per tonne.
        private static List<DetalhamentoDeEntregasDTO.Entrega> Entregas(int idItemDeOrdemDeCompra)
        {
            var dasNotas = Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").SelectMany(n => (n.Itens ?? Enumerable.Empty<NotaFiscalDeCompraDTO.ItemDTO>())
                .Where(i => i.IdItemDeOrdemDeCompra == idItemDeOrdemDeCompra)
                .Select(i => new DetalhamentoDeEntregasDTO.Entrega
                {
                    IdLocalDeArmazenagem = i.IdLocalDeArmazenagem,
                    DataDaNotaFiscal = n.DataDeEmissao,
                    NumeroDaNotaFiscal = n.NumeroNotaFiscal,
                    Quantidade = i.Quantidade,
                    ValorUnitario = i.ValorUnitario,
                    Valor = i.Valor,
                    ValorDesconto = i.ValorDesconto,
                    ValorLiquido = i.ValorLiquido
                }));
            var dosFretes = ConhecimentosDeTransporte.Where(c => c.OrdemDeCompra?.IdItemDeOrdem == idItemDeOrdemDeCompra)
                .Select(c => new DetalhamentoDeEntregasDTO.Entrega
                {
                    DataDaNotaFiscal = c.DataDeEmissao,
                    NumeroDaNotaFiscal = c.Numero,
                    Quantidade = c.PesoLiquido / 1000m,
                    ValorUnitario = c.ValorPorTonelada,
                    Valor = c.ValorTotalBruto,
                    ValorDesconto = 0,
                    ValorLiquido = c.ValorTotalBruto
                });
            return dasNotas.Concat(dosFretes).OrderBy(e => e.DataDaNotaFiscal).ToList();
        }
    }
}
