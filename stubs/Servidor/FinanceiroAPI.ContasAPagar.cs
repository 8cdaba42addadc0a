// Part of the stand-in for the ERP server: the payables and forecasts of the purchase invoices, the payment-term bands and the currency rates.
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    // A forecast (IsPrevisao) is a payable that a later real one settles: "Atualizar o valor" lowers it, "Excluir" removes it.
    public partial class ContaAPagar
    {
        public bool IsPrevisao { get; set; }
        public string FormaDeBaixa { get; set; }
        public decimal ValorDosJurosProvisionados { get; set; }
        public decimal Valor { get; set; }
        public string CodigoDeBarras { get; set; }
        public int IdMoeda { get; set; }
        public int? IdUnidadeDeNegocio { get; set; }
        public string Tag1 { get; set; }
        public string Tag2 { get; set; }
    }

    public class FaixaDePrazoDePagamento
    {
        public int Id { get; set; }
        public decimal ValorLimite { get; set; }
        public int NumeroDeParcelas { get; set; }
        public int PrazoEmDias { get; set; }
        public int IntervaloEmDias { get; set; }
    }

    public class ValorDeMoeda
    {
        public int IdMoeda { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
    }

    public static partial class FinanceiroAPI
    {
        private static List<FaixaDePrazoDePagamento> FaixasDePrazos => Banco.Conjunto<FaixaDePrazoDePagamento>("FaixasDePrazosDePagamento");

        public static ContaAPagar ConsultaContaAPagar(int idContaAPagar) => ContasAPagar.FirstOrDefault(c => c.Id == idContaAPagar);

        public static List<ContaAPagar> ListaPrevisoesDeFornecedor(int idFornecedor)
        {
            return ContasAPagar.Where(c => c.IsPrevisao && c.IdFornecedor == idFornecedor && c.ValorPrincipal > 0).OrderBy(c => c.DataVencimento).ToList();
        }

        // The forecast a new instalment settles.
        public static void BaixaPrevisao(LancamentoDeContasAPagarDTO.ParcelaDTO parcela)
        {
            if (parcela.Previsao == null) return;
            var previsao = ContasAPagar.FirstOrDefault(c => c.Id == parcela.Previsao.Id && c.IsPrevisao) ?? throw new Exception("Previsão de conta a pagar não encontrada!");
            if (parcela.Previsao.FormaDeBaixa == "Excluir")
                ContasAPagar.Remove(previsao);
            else
                previsao.ValorPrincipal = Math.Max(0, previsao.ValorPrincipal - parcela.ValorPrincipal);
        }

        // The payables of the supplier and company still open, for linking invoices to one (forecasts excluded).
        public static List<ContaAPagar> ListaContasAPagarEmAbertoDoFornecedor(int idFornecedor, int idEmpresa)
        {
            return ContasAPagar.Where(c => !c.IsPrevisao && c.IdFornecedor == idFornecedor && c.IdEmpresa == idEmpresa && c.ValorPago < c.ValorPrincipal).OrderBy(c => c.DataVencimento).ToList();
        }

        // The payable editor's save: what it sends replaces the stored fields (Id 0 inserts); a paid payable is refused.
        public static int SalvaContaAPagar(Newtonsoft.Json.Linq.JObject conta)
        {
            var id = conta.Value<int?>("Id") ?? 0;
            var armazenada = id == 0 ? null : ContasAPagar.FirstOrDefault(c => c.Id == id) ?? throw new Exception("Conta a pagar não encontrada!");
            if (armazenada != null && armazenada.ValorPago > 0) throw new Exception("Não é possível realizar esta operação com títulos pagos!");
            var registro = Newtonsoft.Json.Linq.JObject.FromObject(armazenada ?? new ContaAPagar());
            registro.Merge(conta);
            var nova = registro.ToObject<ContaAPagar>();
            if (armazenada == null) nova.Id = Banco.NovoId(ContasAPagar, c => c.Id);
            else ContasAPagar.Remove(armazenada);
            ContasAPagar.Add(nova);
            return nova.Id;
        }

        public static List<FaixaDePrazoDePagamento> ListaFaixasDePrazosDePagamento() => FaixasDePrazos.OrderBy(f => f.ValorLimite).ToList();

        // The band with the smallest limit that covers the value.
        public static FaixaDePrazoDePagamento CalculaPrazoDePagamento(decimal valorTotal)
        {
            return FaixasDePrazos.Where(f => f.ValorLimite >= valorTotal).OrderBy(f => f.ValorLimite).FirstOrDefault();
        }

        // The rate of the day, or else the latest one before it.
        public static ValorDeMoeda ConsultaValorDeMoeda(int idMoeda, DateTime data)
        {
            return Banco.Conjunto<ValorDeMoeda>("ValoresDeMoedas").Where(v => v.IdMoeda == idMoeda && v.Data.Date <= data.Date).OrderByDescending(v => v.Data).FirstOrDefault();
        }
    }
}
