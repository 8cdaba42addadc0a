// Part of the stand-in for the ERP server: the fleet purchases — purchase orders of type "Frotas" (workshop service orders)
// with their materials, services and the rebates the supplier grants on each.
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        public const string OrdemDeFrotas = "Frotas";

        public partial class OrdemDeCompra
        {
            public string NumeroDaOS { get; set; }
            public string Situacao { get; set; }
            public string NumeroDoOrcamento { get; set; }
            public int? IdCliente { get; set; }
            public string FormaDeLancamentoDosRebates { get; set; }
        }

        public partial class ItemDeOrdemDeCompra
        {
            // "Material" or "Serviço" on fleet orders.
            public string TipoDoItem { get; set; }
            public decimal ValorRebate { get; set; }
        }

        [Rota("ComprasAPI/ComprasFrotas")]
        public static List<CompraFrotasDTO> ComprasFrotas(DateTime dataInicial, DateTime dataFinal)
        {
            var clientes = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores");
            return OrdensDeCompras.Where(o => o.TipoDeOrdem == OrdemDeFrotas && o.DataDeElaboracao.Date >= dataInicial.Date && o.DataDeElaboracao.Date <= dataFinal.Date)
                .OrderBy(o => o.DataDeElaboracao).ThenBy(o => o.IdOrdem)
                .Select(o =>
                {
                    var materiais = o.Itens.Where(i => i.TipoDoItem != "Serviço").ToList();
                    var servicos = o.Itens.Where(i => i.TipoDoItem == "Serviço").ToList();
                    return new CompraFrotasDTO
                    {
                        IdOrdemDeCompra = o.IdOrdem,
                        DataDeElaboracao = o.DataDeElaboracao,
                        NumeroDaOS = o.NumeroDaOS,
                        Situacao = o.Situacao,
                        NumeroDoOrcamento = o.NumeroDoOrcamento,
                        NomeDoCliente = clientes.FirstOrDefault(c => c.Id == o.IdCliente)?.Nome,
                        IdFornecedor = o.IdFornecedor,
                        FormaDeLancamentoDosRebates = o.FormaDeLancamentoDosRebates,
                        ValorBrutoDosMateriais = materiais.Sum(i => i.ValorBruto),
                        ValorBrutoDosServicos = servicos.Sum(i => i.ValorBruto),
                        ValorRebateDosMateriais = materiais.Sum(i => i.ValorRebate),
                        ValorRebateDosServicos = servicos.Sum(i => i.ValorRebate)
                    };
                }).ToList();
        }
    }
}
