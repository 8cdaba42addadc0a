// Part of the stand-in for the ERP server: the purchase freights (conhecimentos de transporte) and their lists.
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Infra.TypeExtension;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        private static List<ConhecimentoDeTransporteDTO> ConhecimentosDeTransporte => Banco.Conjunto<ConhecimentoDeTransporteDTO>("ConhecimentosDeTransporte");

        [Rota("ComprasAPI/FretesDeCompras")]
        public static FretesDeComprasDTO FretesDeCompras(bool apenasSemPagamentoAutorizado, bool apenasPagamentoAutorizado)
        {
            return new FretesDeComprasDTO
            {
                Itens = ConhecimentosDeTransporte
                    .Where(c => apenasSemPagamentoAutorizado && c.IdAutorizacaoDePagamento == null || apenasPagamentoAutorizado && c.IdAutorizacaoDePagamento != null)
                    .Select(ItemDeFrete).ToList()
            };
        }

        [Rota("ComprasAPI/ListaFretesDeComprasIdentificados")]
        public static FretesDeComprasDTO ListaFretesDeComprasIdentificados(List<int> ids)
        {
            return new FretesDeComprasDTO { Itens = ConhecimentosDeTransporte.Where(c => ids.Contains(c.Id)).Select(ItemDeFrete).ToList() };
        }

        private static FretesDeComprasDTO.Item ItemDeFrete(ConhecimentoDeTransporteDTO frete)
        {
            var transportadora = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").FirstOrDefault(f => f.Id == frete.IdTransportadora);
            var nota = frete.Origem == "Nota Fiscal de Fornecedor" ? Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").FirstOrDefault(n => n.Id == frete.IdOrigem) : null;
            var idsDosLocais = nota?.Itens?.Select(i => i.IdLocalDeArmazenagem).Distinct().ToList() ?? new List<int?>();
            var contabilizado = Banco.Conjunto<LancamentoContabil>("LancamentosContabeis").Any(l => l.Origem == "FreteDeCompra" && l.IdOrigem == frete.Id);
            var linha = contabilizado ? frete.ClassificacaoContabil?.Itens?.FirstOrDefault() : null;
            return new FretesDeComprasDTO.Item
            {
                Id = frete.Id,
                DataDeEntrada = frete.DataDeEntrada,
                IdEmpresa = frete.IdEmpresa,
                NomeDaEmpresa = Banco.Conjunto<EmpresaDTO>("Empresas").FirstOrDefault(e => e.Id == frete.IdEmpresa)?.Nome,
                IdTransportadora = frete.IdTransportadora ?? 0,
                NomeDaTransportadora = transportadora?.Nome,
                CpfCnpjDaTransportadora = transportadora == null ? null : (transportadora.Juridica ? transportadora.Cnpj : transportadora.Cpf),
                NomeDoFornecedor = nota == null ? null : Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").FirstOrDefault(f => f.Id == nota.IdFornecedor)?.Nome,
                NumeroNotaFiscal = nota?.NumeroNotaFiscal,
                NumeroDoConhecimento = frete.Numero ?? 0,
                NomesDosLocaisDeArmazenagem = Banco.Conjunto<LocalDeArmazenagem>("LocaisDeArmazenagem").Where(l => idsDosLocais.Contains(l.Id)).Select(l => l.Nome).ToSeparatedString(),
                NomeDoMotorista = frete.NomeDoMotorista,
                PlacaDoVeiculo1 = frete.PlacaDoVeiculo1,
                NomeDaContaContabil = linha == null ? null : Banco.Conjunto<ContaContabilDTO>("ContasContabeis").FirstOrDefault(c => c.Id == linha.IdContaContabil)?.Nome,
                NomeDoCentroDeCustos = linha == null ? null : Banco.Conjunto<CentroDeCustos>("CentrosDeCustos").FirstOrDefault(c => c.Id == linha.IdCentroDeCustos)?.Nome,
                PesoLiquido = frete.PesoLiquido,
                PesoBaseDesconto = frete.PesoBaseDesconto,
                PrecoDesconto = frete.PrecoDesconto,
                ValorDesconto = frete.ValorDesconto,
                ValorPorTonelada = frete.ValorPorTonelada,
                ValorTotalBruto = frete.ValorTotalBruto,
                ValorTotalLiquido = frete.ValorTotalLiquido,
                DataFechamento = frete.DataDeFechamento,
                IdAutorizacaoDePagamento = frete.IdAutorizacaoDePagamento
            };
        }
    }
}
