// Part of the stand-in for the ERP server: the fleet purchases — the purchase orders whose items point at fleet assets
// (workshop service orders; the OS number is the order's, as the fleet-order picker gives it), with the gross value
// and the rebate (the items' discounts) of their materials (stock items) and services.
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        public partial class OrdemDeCompra
        {
            // The customer whose vehicle the service order is for.
            public int? IdCliente { get; set; }
        }

        private static bool IsOrdemDeFrotas(OrdemDeCompra ordem) => ordem.Itens.Any(i => i.IdItemDeImobilizado != null || !string.IsNullOrEmpty(i.CodigoDeFrota));

        [Rota("ComprasAPI/ComprasFrotas")]
        public static List<CompraFrotasDTO> ComprasFrotas(DateTime dataInicial, DateTime dataFinal)
        {
            var partes = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores");
            var faturados = NotasFiscaisDeCompra.SelectMany(n => (IEnumerable<NotaFiscalDeCompraDTO.ItemDTO>)n.Itens ?? Enumerable.Empty<NotaFiscalDeCompraDTO.ItemDTO>())
                .Where(i => i.IdItemDeOrdemDeCompra != null).Select(i => i.IdItemDeOrdemDeCompra.Value).ToList();
            return OrdensDeCompras.Where(o => IsOrdemDeFrotas(o) && o.DataDeElaboracao.Date >= dataInicial.Date && o.DataDeElaboracao.Date <= dataFinal.Date)
                .OrderBy(o => o.DataDeElaboracao).ThenBy(o => o.IdOrdem)
                .Select(o =>
                {
                    var materiais = o.Itens.Where(i => i.IdItemDeEstoque != null).ToList();
                    var servicos = o.Itens.Where(i => i.IdItemDeEstoque == null).ToList();
                    var faturadas = o.Itens.Count(i => faturados.Contains(i.Id));
                    return new CompraFrotasDTO
                    {
                        IdOrdemDeCompra = o.IdOrdem,
                        DataDeElaboracao = o.DataDeElaboracao,
                        NumeroDaOS = o.IdOrdem.ToString(),
                        Situacao = faturadas == 0 ? "Em aberto" : faturadas < o.Itens.Count ? "Faturada parcialmente" : "Faturada",
                        NumeroDoOrcamento = o.NumeroDoPedido,
                        NomeDoCliente = partes.FirstOrDefault(c => c.Id == o.IdCliente)?.Nome,
                        IdFornecedor = o.IdFornecedor,
                        FormaDeLancamentoDosRebates = partes.FirstOrDefault(c => c.Id == o.IdFornecedor)?.FormaDeLancamentoDosRebates.ToString(),
                        ValorBrutoDosMateriais = materiais.Sum(i => i.ValorBruto),
                        ValorBrutoDosServicos = servicos.Sum(i => i.ValorBruto),
                        ValorRebateDosMateriais = materiais.Sum(i => i.Desconto + i.ValorRateioDesconto),
                        ValorRebateDosServicos = servicos.Sum(i => i.Desconto + i.ValorRateioDesconto)
                    };
                }).ToList();
        }
    }
}
