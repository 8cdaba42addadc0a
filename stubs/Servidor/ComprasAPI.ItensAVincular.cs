// Part of the stand-in for the ERP server: the supplier's purchase-order items with a balance to receive, offered for linking.
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        // The item and company filters apply only when given; the balance counts the deliveries of Entregas.
        [Rota("ComprasAPI/ItensDeOrdensDeComprasComSaldoAReceber")]
        public static ItensDeOrdensDeCompraAVincularDTO ItensDeOrdensDeComprasComSaldoAReceber(int idFornecedor, int? idItemDeEstoque, int? idEmpresa)
        {
            var parametro = Banco.Conjunto<ParametroDeSistema>("ParametrosDeSistema").FirstOrDefault(p => p.Nome == "LIMITE_VARIACAO_PRECOS_DE_COMPRA");
            var variacao = decimal.TryParse(parametro?.Valor, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : 0;
            var itens = from ordem in OrdensDeCompras
                        where ordem.IdFornecedor == idFornecedor && (idEmpresa == null || ordem.IdEmpresa == idEmpresa)
                        from item in ordem.Itens
                        where idItemDeEstoque == null || item.IdItemDeEstoque == idItemDeEstoque
                        where item.Quantidade - Entregas(item.Id).Sum(e => e.Quantidade ?? 0) > 0
                        orderby ordem.IdOrdem, item.Id
                        select new ItensDeOrdensDeCompraAVincularDTO.Item
                        {
                            IdItemDeOrdem = item.Id,
                            IdOrdem = ordem.IdOrdem,
                            NumeroDoPedido = ordem.NumeroDoPedido,
                            IdItemDeEstoque = item.IdItemDeEstoque,
                            NomeDoItem = item.NomeDoItem,
                            IdUnidadeDeMedida = item.IdUnidadeDeMedida,
                            IdMoeda = ordem.IdMoeda,
                            NomeDaMoeda = Banco.Conjunto<MoedaDTO>("Moedas").FirstOrDefault(m => m.Id == ordem.IdMoeda)?.Nome,
                            ValorUnitarioMedio = item.ValorUnitarioMedio,
                            VariacaoPercentualPermitida = variacao,
                            Origens = item.Origens?.Select(o => new ItensDeOrdensDeCompraAVincularDTO.OrigemDTO { Quantidade = o.Quantidade }).ToList()
                        };
            return new ItensDeOrdensDeCompraAVincularDTO { Itens = itens.ToList() };
        }
    }
}
