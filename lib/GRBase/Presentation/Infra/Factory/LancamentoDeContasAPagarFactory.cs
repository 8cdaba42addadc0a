/*
 * The three-argument Cria builds the whole proposed payable from the invoices. The five-argument
 * Cria calls it first, may then replace its instalments with a fixed schedule, and appends the
 * client's name to the notes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Presentation.Infra.Factory
{
    // Builds the payable proposed for purchase invoices: their balance still to integrate, in the
    // currency of valorDeMoeda (none: local currency). Without a payment-term band there is one
    // instalment per due date (an invoice without one falls due on its issue date); with a band, its
    // number of instalments, the first due PrazoEmDias after the issue date and the next ones every
    // IntervaloEmDias, the last taking the rounding remainder.
    public class LancamentoDeContasAPagarFactory
    {
        public LancamentoDeContasAPagarDTO Cria(IEnumerable<NotaFiscalDeCompraDTO> notas, ValorDeMoedaDTO valorDeMoeda, FaixaDePrazoDePagamentoDTO prazo, string formaDeCobranca, string nomeDoCliente)
        {
            var lancamento = Cria(notas, valorDeMoeda, formaDeCobranca);
            // A null band, or one with zero or fewer instalments, keeps the instalments grouped by
            // due date.
            if (prazo != null && prazo.NumeroDeParcelas > 0)
            {
                var numero = prazo.NumeroDeParcelas;
                // Rounds with decimal.Round's default to-even midpoint rule. For example, a total
                // of 100.00 over 3 instalments gives 33.33 each, and the last one gets 100.00 -
                // 66.66 = 33.34.
                var valor = decimal.Round(lancamento.ValorTotal / numero, 2);
                lancamento.Parcelas = Enumerable.Range(1, numero).Select(i =>
                {
                    var principal = i == numero ? lancamento.ValorTotal - valor * (numero - 1) : valor;
                    return new LancamentoDeContasAPagarDTO.ParcelaDTO
                    {
                        Numero = i,
                        DataVencimento = lancamento.DataEmissao.Date.AddDays(prazo.PrazoEmDias + (i - 1) * prazo.IntervaloEmDias),
                        ValorPrincipal = principal
                    };
                }).ToList();
                lancamento.NumeroDeParcelas = numero;
            }
            if (!string.IsNullOrEmpty(nomeDoCliente))
                lancamento.Observacoes = string.IsNullOrEmpty(lancamento.Observacoes) ? $"Cliente: {nomeDoCliente}" : $"{lancamento.Observacoes} - Cliente: {nomeDoCliente}";
            return lancamento;
        }

        public LancamentoDeContasAPagarDTO Cria(IEnumerable<NotaFiscalDeCompraDTO> notas, ValorDeMoedaDTO valorDeMoeda, string formaDeCobranca)
        {
            // Materialised once, because the list is read several times below: Count, First, Sum,
            // Join and GroupBy.
            var lista = notas.ToList();
            if (lista.Count == 0) throw new ArgumentException("Nenhuma nota fiscal informada!");
            // Supplier, company, issue date, business unit and Tag1 all come from the first
            // invoice only. The other invoices are not compared with it.
            var primeira = lista.First();
            var lancamento = new LancamentoDeContasAPagarDTO
            {
                IdFornecedor = primeira.IdFornecedor,
                NomeDoFornecedor = primeira.NomeDoFornecedor,
                NomeDaEmpresa = primeira.Empresa?.NomeFantasia ?? primeira.Empresa?.RazaoSocial,
                FormaDeCobranca = formaDeCobranca,
                IdMoeda = valorDeMoeda == null || valorDeMoeda.IdMoeda == 0 ? 1 : valorDeMoeda.IdMoeda,
                ValorTotal = lista.Sum(n => n.SaldoAIntegrarComFinanceiro),
                DataEmissao = primeira.DataDeEmissao,
                NumeroDocumento = string.Join("/", lista.Select(n => n.NumeroNotaFiscal)),
                IdUnidadeDeNegocio = primeira.IdUnidadeDeNegocio,
                NomeDaUnidadeDeNegocio = primeira.NomeDaUnidadeDeNegocio,
                Tag1 = primeira.Tag1
            };
            // valorDeMoeda cannot be null here, because IdMoeda exceeds 1 only when it was given.
            // For example, 5000 / 5 gives 1000.00. A rate of zero or less leaves the foreign
            // amount unset.
            if (lancamento.IdMoeda > 1 && valorDeMoeda.Valor > 0)
                lancamento.ValorEmMoedaEstrangeira = decimal.Round(lancamento.ValorTotal / valorDeMoeda.Valor, 2);
            // Invoices are grouped by due date ignoring the time, so two invoices due on the same
            // day share one instalment. Instalments are numbered from 1 in date order.
            lancamento.Parcelas = lista
                .GroupBy(n => (n.DataDeVencimento ?? n.DataDeEmissao).Date)
                .OrderBy(g => g.Key)
                .Select((g, i) => new LancamentoDeContasAPagarDTO.ParcelaDTO
                {
                    Numero = i + 1,
                    DataVencimento = g.Key,
                    ValorPrincipal = g.Sum(n => n.SaldoAIntegrarComFinanceiro)
                }).ToList();
            lancamento.NumeroDeParcelas = lancamento.Parcelas.Count;
            return lancamento;
        }
    }
}
