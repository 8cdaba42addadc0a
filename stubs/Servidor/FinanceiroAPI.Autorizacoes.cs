// Part of the stand-in for the ERP server: the payables and the service-payment authorizations (freights), which create
// one payable per instalment and close the freights they cover.
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public partial class ContaAPagar
    {
        public int Id { get; set; }
        public int IdEmpresa { get; set; }
        public int IdFornecedor { get; set; }
        public DateTime DataEmissao { get; set; }
        public string NumeroDocumento { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal ValorPrincipal { get; set; }
        public decimal ValorPago { get; set; }
        public string FormaDeCobranca { get; set; }
        public string Observacoes { get; set; }
        public int? IdAutorizacaoDePagamento { get; set; }
    }

    public static partial class FinanceiroAPI
    {
        private static List<ContaAPagar> ContasAPagar => Banco.Conjunto<ContaAPagar>("ContasAPagar");
        private static List<AutorizacaoDePagamentoDeServicosDTO> AutorizacoesDePagamentoDeServicos => Banco.Conjunto<AutorizacaoDePagamentoDeServicosDTO>("AutorizacoesDePagamentoDeServicos");
        private static List<ConhecimentoDeTransporteDTO> Fretes => Banco.Conjunto<ConhecimentoDeTransporteDTO>("ConhecimentosDeTransporte");

        public static int SalvaAutorizacaoDePagamentoDeServicos(AutorizacaoDePagamentoDeServicosDTO autorizacao)
        {
            var fretes = autorizacao.IdsOrigens.Select(id => Fretes.FirstOrDefault(f => f.Id == id) ?? throw new Exception($"Conhecimento de transporte {id} não encontrado!")).ToList();
            var autorizado = fretes.FirstOrDefault(f => f.IdAutorizacaoDePagamento != null);
            if (autorizado != null)
                throw new Exception($"O pagamento do conhecimento de transporte {autorizado.Id} já foi autorizado!");

            var registro = Banco.Copia<AutorizacaoDePagamentoDeServicosDTO>(autorizacao);
            registro.Id = Banco.NovoId(AutorizacoesDePagamentoDeServicos, a => a.Id);
            AutorizacoesDePagamentoDeServicos.Add(registro);
            foreach (var parcela in registro.Parcelas)
                ContasAPagar.Add(new ContaAPagar
                {
                    Id = Banco.NovoId(ContasAPagar, c => c.Id),
                    IdEmpresa = registro.IdEmpresa,
                    IdFornecedor = registro.IdFornecedor,
                    DataEmissao = registro.Data,
                    NumeroDocumento = $"{registro.Id}/{parcela.NumeroParcela}",
                    DataVencimento = parcela.DataVencimento,
                    ValorPrincipal = parcela.Valor,
                    FormaDeCobranca = registro.FormaDeCobranca,
                    Observacoes = $"{registro.TipoDeServico} - autorização de pagamento {registro.Id}",
                    IdAutorizacaoDePagamento = registro.Id
                });
            foreach (var frete in fretes)
            {
                frete.DataDeFechamento = registro.Data;
                frete.IdAutorizacaoDePagamento = registro.Id;
                frete.TimeStamp = Banco.NovoTimeStamp();
                Transacoes.Registra("CONHECIMENTOS DE TRANSPORTE", frete.Id, "Alteração", $"Pagamento autorizado (autorização {registro.Id}, {registro.ValorAutorizado:#,##0.00})");
            }
            return registro.Id;
        }

        public static void CancelaAutorizacaoDePagamentoDeServicos(int idAutorizacao)
        {
            var autorizacao = AutorizacoesDePagamentoDeServicos.FirstOrDefault(a => a.Id == idAutorizacao) ?? throw new Exception($"Autorização de pagamento {idAutorizacao} não encontrada!");
            if (ContasAPagar.Any(c => c.IdAutorizacaoDePagamento == idAutorizacao && c.ValorPago > 0))
                throw new Exception("A autorização possui conta a pagar com pagamento registrado!");

            ContasAPagar.RemoveAll(c => c.IdAutorizacaoDePagamento == idAutorizacao);
            AutorizacoesDePagamentoDeServicos.Remove(autorizacao);
            foreach (var frete in Fretes.Where(f => f.IdAutorizacaoDePagamento == idAutorizacao))
            {
                frete.DataDeFechamento = null;
                frete.IdAutorizacaoDePagamento = null;
                frete.TimeStamp = Banco.NovoTimeStamp();
                Transacoes.Registra("CONHECIMENTOS DE TRANSPORTE", frete.Id, "Alteração", $"Autorização de pagamento {idAutorizacao} cancelada");
            }
        }
    }
}
