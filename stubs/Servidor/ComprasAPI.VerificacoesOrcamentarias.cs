// Part of the stand-in for the ERP server: the budget lines (company, crop year, stock item) and a purchase order's budget checks.
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        // A budget line: what the company plans to spend on a stock item in a crop year.
        public class Orcamento
        {
            public int Id { get; set; }
            public int IdEmpresa { get; set; }
            public int IdAnoAgricola { get; set; }
            public int IdItemDeEstoque { get; set; }
            public decimal Valor { get; set; }
        }

        private static List<Orcamento> Orcamentos => Banco.Conjunto<Orcamento>("Orcamentos");

        // One line per stock item of the order (as the form holds it): the budget, what the company's other orders of the crop
        // year already commit, this order's value and the balance left. The crop year is the stored order's, else today's.
        [Rota("ComprasAPI/OrdensDeCompras/VerificacoesOrcamentarias")]
        public static List<VerificacaoOrcamentariaDTO> VerificacoesOrcamentarias(OrdemDeCompraDTO ordem)
        {
            var idEmpresa = ordem.Empresa?.Id ?? 0;
            var idAnoAgricola = OrdensDeCompras.FirstOrDefault(o => o.IdOrdem == ordem.IdOrdem)?.IdAnoAgricola
                ?? Banco.Conjunto<AnoAgricolaDTO>("AnosAgricolas").FirstOrDefault(a => a.DataInicial <= DateTime.Today && DateTime.Today <= a.DataFinal)?.Id;
            var outrasOrdens = OrdensDeCompras.Where(o => o.IdOrdem != ordem.IdOrdem && o.IdEmpresa == idEmpresa && o.IdAnoAgricola == idAnoAgricola).ToList();
            return (ordem.Itens ?? new List<OrdemDeCompraDTO.Item>()).GroupBy(i => new { i.IdItemDeEstoque, i.NomeDoItem }).Select(grupo =>
            {
                var orcamentos = Orcamentos.Where(o => o.IdEmpresa == idEmpresa && o.IdAnoAgricola == idAnoAgricola && o.IdItemDeEstoque == grupo.Key.IdItemDeEstoque).ToList();
                var linha = new VerificacaoOrcamentariaDTO
                {
                    Item = grupo.Key.NomeDoItem,
                    ValorOrcado = orcamentos.Sum(o => o.Valor),
                    ValorEmOutrasOrdens = grupo.Key.IdItemDeEstoque == null ? 0 : outrasOrdens.SelectMany(o => o.Itens).Where(i => i.IdItemDeEstoque == grupo.Key.IdItemDeEstoque).Sum(i => i.ValorDaCompra),
                    ValorNestaOrdem = grupo.Sum(i => i.ValorDaCompra)
                };
                linha.Saldo = linha.ValorOrcado - linha.ValorEmOutrasOrdens - linha.ValorNestaOrdem;
                linha.Situacao = !orcamentos.Any() ? "Sem orçamento" : linha.Saldo < 0 ? "Excede o orçamento" : "Dentro do orçamento";
                return linha;
            }).ToList();
        }
    }
}
