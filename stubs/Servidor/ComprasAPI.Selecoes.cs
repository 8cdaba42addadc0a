// Part of the stand-in for the ERP server: the order lists of the purchase-invoice editor's pickers (order items
// with a balance to receive, fleet service orders), read from the purchase-order and invoice stores.
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        // The supplier's order items still to be received, of the company when idEmpresa is given.
        [Rota("ComprasAPI/OrdensDeCompras/ItensComSaldoAReceberDoFornecedor")]
        public static List<OrdemDeCompraComSaldoAReceberDTO.Item> ListaItensComSaldoAReceberDoFornecedor(int idFornecedor, int? idEmpresa)
        {
            var bens = Banco.Conjunto<ItemDeImobilizadoDTO>("ItensDeImobilizado");
            var itens = new List<OrdemDeCompraComSaldoAReceberDTO.Item>();
            foreach (var ordem in OrdensDeCompras.Where(o => o.IdFornecedor == idFornecedor && (idEmpresa == null || o.IdEmpresa == idEmpresa)).OrderBy(o => o.IdOrdem))
                foreach (var item in ordem.Itens)
                {
                    var saldo = item.Quantidade - Entregas(item.Id).Sum(e => e.Quantidade ?? 0);
                    if (saldo <= 0) continue;
                    itens.Add(new OrdemDeCompraComSaldoAReceberDTO.Item
                    {
                        Id = item.Id,
                        IdOrdem = ordem.IdOrdem,
                        NumeroDoPedido = ordem.NumeroDoPedido,
                        IdItemDeEstoque = item.IdItemDeEstoque,
                        NomeDoItem = item.NomeDoItem,
                        IdUnidadeDeMedida = item.IdUnidadeDeMedida,
                        IdMoeda = ordem.IdMoeda,
                        Destino = item.Destino,
                        Quantidade = item.Quantidade,
                        SaldoAReceber = saldo,
                        PrecoUnitario = item.PrecoUnitario,
                        ValorUnitarioMedio = item.ValorUnitarioMedio,
                        ValorDoDesconto = item.Desconto + item.ValorRateioDesconto,
                        IdItemDeImobilizado = item.IdItemDeImobilizado,
                        CodigoDeFrota = item.CodigoDeFrota,
                        DescricaoDeItemDeImobilizado = item.DescricaoDeItemDeImobilizado,
                        UnidadeDeTrabalho = bens.FirstOrDefault(b => b.Id == item.IdItemDeImobilizado)?.UnidadeDeTrabalho
                    });
                }
            return itens;
        }

        // Fleet service orders: the order items that point at a fleet asset and are on no invoice yet; the OS number is
        // the order's. The search text is part of the supplier's name, trade name or CNPJ/CPF (empty: every supplier).
        // comPrejuizo keeps the items with a non-reimbursable value (the loss the company bears).
        [Rota("ComprasAPI/OrdensDeCompras/OrdensDeServicoFrotas")]
        public static List<OrdemDeCompraFrotasDTO> ListaOrdensDeServicoFrotas(string textoDeBusca, bool comPrejuizo)
        {
            var texto = (textoDeBusca ?? string.Empty).Trim();
            var digitos = new string(texto.Where(char.IsDigit).ToArray());
            var fornecedores = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").Where(f => texto.Length == 0
                || (f.Nome ?? string.Empty).IndexOf(texto, StringComparison.OrdinalIgnoreCase) >= 0
                || (f.NomeFantasia ?? string.Empty).IndexOf(texto, StringComparison.OrdinalIgnoreCase) >= 0
                || digitos.Length > 0 && new string((f.CpfCnpj ?? f.Cnpj ?? f.Cpf ?? string.Empty).Where(char.IsDigit).ToArray()).Contains(digitos))
                .Select(f => f.Id).ToList();
            var faturados = Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").SelectMany(n => n.Itens ?? Enumerable.Empty<NotaFiscalDeCompraDTO.ItemDTO>())
                .Where(i => i.IdItemDeOrdemDeCompra != null).Select(i => i.IdItemDeOrdemDeCompra.Value).ToList();
            return OrdensDeCompras.Where(o => fornecedores.Contains(o.IdFornecedor)).OrderBy(o => o.IdOrdem)
                .SelectMany(o => o.Itens.Where(i => (i.IdItemDeImobilizado != null || !string.IsNullOrEmpty(i.CodigoDeFrota)) && !faturados.Contains(i.Id)
                        && (!comPrejuizo || i.ValorNaoReembolsavel > 0))
                    .Select(i => new OrdemDeCompraFrotasDTO
                    {
                        IdOrdem = o.IdOrdem,
                        IdItemDeOrdem = i.Id,
                        IdFornecedor = o.IdFornecedor,
                        IdItemDeEstoque = i.IdItemDeEstoque ?? 0,
                        NumeroDaOS = o.IdOrdem,
                        ValorBruto = i.ValorBruto,
                        ValorDosDescontos = i.Desconto + i.ValorRateioDesconto,
                        ValorNaoReembolsavel = i.ValorNaoReembolsavel,
                        PercentagemDeDesconto = i.ValorBruto == 0 ? 0 : Math.Round((i.Desconto + i.ValorRateioDesconto) / i.ValorBruto * 100, 2)
                    })).ToList();
        }
    }
}
