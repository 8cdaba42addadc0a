// Part of the stand-in for the ERP server: what the purchase-invoice editor reads from other modules — weighings,
// debit notes, outgoing invoices, gradings, notes and input-application forms. The "unlinked"
// lists are computed from the stored purchase invoices.
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public class Pesagem
    {
        public int Id { get; set; }
        public string Tipo { get; set; }
        public string PrefixoDaBalanca { get; set; }
        public int NumeroDoTicket { get; set; }
        public DateTime DataEHoraDaEmissaoDoTicket { get; set; }
        public string PrimeiraPlaca { get; set; }
        public decimal PesoLiquido { get; set; }
        public decimal Saldo { get; set; }
    }

    public class SumariosDePesagens
    {
        public List<Pesagem> Itens { get; set; } = new List<Pesagem>();
    }

    public class NotaDeDebito
    {
        public int Id { get; set; }
        public int IdEmpresa { get; set; }
        public string NomeDoCliente { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
    }

    public class NotaFiscalDeSaida
    {
        public int Id { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public DateTime DataDeEmissao { get; set; }
        public int IdInscricaoEstadual { get; set; }
        public int IdCliente { get; set; }
        public decimal ValorLiquido { get; set; }
        public PesoTransportadoDTO.PesoDTO PesoOrigem { get; set; }
        // Filled when the destination's weighing ticket is known.
        public PesoTransportadoDTO.PesoDTO PesoDestino { get; set; }
    }

    public class Anotacao
    {
        public int Id { get; set; }
        public DateTime DataDeCriacao { get; set; }
        public int IdVinculo { get; set; }
        public int IdObjeto { get; set; }
        public int IdUsuario { get; set; }
        public string Texto { get; set; }
    }

    public class FichaDeAplicacaoDeInsumos
    {
        public int Id { get; set; }
        public string Autor { get; set; }
    }

    public static partial class EstoquesAPI
    {
        private static List<Pesagem> Pesagens => Banco.Conjunto<Pesagem>("Pesagens");

        public static Pesagem ConsultaPesagem(int idPesagem)
        {
            var pesagem = Pesagens.FirstOrDefault(p => p.Id == idPesagem) ?? throw new Exception("Pesagem não encontrada!");
            var copia = Banco.Copia<Pesagem>(pesagem);
            copia.Saldo = SaldoDaPesagem(pesagem);
            return copia;
        }

        // Net weight less the weight of the stored invoice items that point at the weighing.
        private static decimal SaldoDaPesagem(Pesagem pesagem)
        {
            return pesagem.PesoLiquido - Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").Where(n => n.IdPesagem == pesagem.Id).Sum(n => n.Itens?.Sum(i => i.PesoEmKg) ?? 0);
        }

        public static SumariosDePesagens ListaPesagensDeRecepcaoComSaldoAVincular()
        {
            return new SumariosDePesagens
            {
                Itens = Pesagens.Where(p => p.Tipo == "Recepção").Select(p => { var c = Banco.Copia<Pesagem>(p); c.Saldo = SaldoDaPesagem(p); return c; }).Where(p => p.Saldo > 0).OrderBy(p => p.DataEHoraDaEmissaoDoTicket).ToList()
            };
        }
    }

    public static partial class ServicosAPI
    {
        public static List<NotaDeDebito> ListaNotasDeDebitoAFaturar(int idEmpresa)
        {
            var vinculadas = Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").Where(n => n.IdNotaDeDebito != null).Select(n => n.IdNotaDeDebito.Value).ToList();
            return Banco.Conjunto<NotaDeDebito>("NotasDeDebito").Where(n => n.IdEmpresa == idEmpresa && !vinculadas.Contains(n.Id)).OrderBy(n => n.Data).ToList();
        }
    }

    public static partial class VendasAPI
    {
        private static List<NotaFiscalDeSaida> NotasFiscaisDeSaida => Banco.Conjunto<NotaFiscalDeSaida>("NotasFiscaisDeSaida");

        public static NotasFiscaisDeSaidaDTO ListaNotasFiscaisDaInscricaoClienteEPeriodo(int idInscricaoEstadual, int idCliente, DateTime dataInicial, DateTime dataFinal)
        {
            return Banco.Copia<NotasFiscaisDeSaidaDTO>(new
            {
                Notas = NotasFiscaisDeSaida.Where(n => n.IdInscricaoEstadual == idInscricaoEstadual && n.IdCliente == idCliente && n.DataDeEmissao.Date >= dataInicial.Date && n.DataDeEmissao.Date <= dataFinal.Date)
                    .OrderBy(n => n.DataDeEmissao).Select(n => new { n.Id, n.NumeroNotaFiscal, n.SerieNotaFiscal, n.DataDeEmissao, n.ValorLiquido }).ToList()
            });
        }

        public static PesoTransportadoDTO ConsultaPesoTransportadoDeNotaFiscalDeSaida(int idNotaFiscalDeSaida)
        {
            var nota = NotasFiscaisDeSaida.FirstOrDefault(n => n.Id == idNotaFiscalDeSaida) ?? throw new Exception("Nota fiscal de saída não encontrada!");
            return nota.PesoDestino != null
                ? new PesoTransportadoDTO { TipoDeSincronizacao = Constants.VO.TipoDeSincronizacaoDePesosVO.TicketDeDestino.Codigo, PesoOrigem = nota.PesoOrigem, PesoDestino = nota.PesoDestino }
                : new PesoTransportadoDTO { TipoDeSincronizacao = Constants.VO.TipoDeSincronizacaoDePesosVO.TicketDeOrigem.Codigo, PesoOrigem = nota.PesoOrigem };
        }
    }

    public static partial class GraosAPI
    {
        private static List<ClassificacaoDeProdutoDTO> Classificacoes => Banco.Conjunto<ClassificacaoDeProdutoDTO>("ClassificacoesDeProdutos");

        // The crop's gradings that no stored invoice item points at.
        public static List<ClassificacaoDeProdutoDTO> ClassificacoesSemVinculo(int idCultura)
        {
            var vinculadas = Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").SelectMany(n => (IEnumerable<NotaFiscalDeCompraDTO.ItemDTO>)n.Itens ?? Enumerable.Empty<NotaFiscalDeCompraDTO.ItemDTO>())
                .Where(i => i.IdClassificacaoDeProduto != null).Select(i => i.IdClassificacaoDeProduto.Value).ToList();
            return Classificacoes.Where(c => c.IdCultura == idCultura && !vinculadas.Contains(c.Id)).OrderBy(c => c.DataEHora).ToList();
        }

        public static object ListaClassificacoesDeProdutosSemVinculo(int idCultura)
        {
            var tabelas = Banco.Conjunto<TabelaDeClassificacaoDeGraosDTO>("TabelasDeClassificacaoDeGraos");
            var fazendas = Banco.Conjunto<FazendaDTO>("Fazendas");
            var culturas = Banco.Conjunto<CulturaDTO>("Culturas");
            return new
            {
                Itens = ClassificacoesSemVinculo(idCultura).Select(c => new
                {
                    c.Id, c.DataEHora, c.IdCultura, c.IdFazenda, c.IdTabela, c.QuantidadeBase, c.QuantidadeDesconto,
                    NomeDaTabela = tabelas.FirstOrDefault(t => t.Id == c.IdTabela)?.Nome ?? c.NomeDaTabela,
                    NomeDaFazenda = fazendas.FirstOrDefault(f => f.Id == c.IdFazenda)?.Nome ?? c.NomeDaFazenda,
                    NomeDaCultura = culturas.FirstOrDefault(k => k.Id == c.IdCultura)?.Nome ?? c.NomeDaCultura
                }).ToList()
            };
        }

        public static ClassificacaoDeProdutoDTO ConsultaClassificacaoDeProduto(int idClassificacao) => Classificacoes.FirstOrDefault(c => c.Id == idClassificacao);
    }

    public static partial class FerramentasAPI
    {
        public static List<Anotacao> ListaAnotacoesVinculadas(int idVinculo, int idObjeto)
        {
            return Banco.Conjunto<Anotacao>("Anotacoes").Where(a => a.IdVinculo == idVinculo && a.IdObjeto == idObjeto).OrderBy(a => a.DataDeCriacao).ToList();
        }
    }

    public static partial class ControleAgricolaAPI
    {
        public static List<string> ListaAutoresDeFichasDeAplicacaoDeInsumos()
        {
            return Banco.Conjunto<FichaDeAplicacaoDeInsumos>("FichasDeAplicacaoDeInsumos").Select(f => f.Autor).Where(a => !string.IsNullOrWhiteSpace(a)).Distinct().OrderBy(a => a).ToList();
        }
    }
}
