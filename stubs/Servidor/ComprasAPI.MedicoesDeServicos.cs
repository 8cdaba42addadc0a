// Part of the stand-in for the ERP server: the measurements of the services of service orders (list and delete).
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        // The stored measurement: unit and unit price come from its order item.
        public class MedicaoDeServico
        {
            public int Id { get; set; }
            public int IdOrdemDeCompra { get; set; }
            public int IdItemDeOrdemDeCompra { get; set; }
            public DateTime DataDeRealizacao { get; set; }
            public string DiscriminacaoDoServico { get; set; }
            public decimal QuantidadeMedida { get; set; }
            public int IdSituacaoDaAprovacao { get; set; }
            public bool IsCancelada { get; set; }
            public string Justificativa { get; set; }
        }

        private static List<MedicaoDeServico> MedicoesDeServicos => Banco.Conjunto<MedicaoDeServico>("MedicoesDeServicos");

        [Rota("ComprasAPI/MedicoesDeServicos/ListaMedicoesDaOrdem")]
        public static List<MedicaoDeServicoDTO> ListaMedicoesDaOrdem(int idOrdem)
        {
            var ordem = OrdensDeCompras.FirstOrDefault(o => o.IdOrdem == idOrdem) ?? throw new Exception("Ordem de compra não encontrada!");
            return MedicoesDeServicos.Where(m => m.IdOrdemDeCompra == idOrdem).OrderBy(m => m.DataDeRealizacao).ThenBy(m => m.Id).Select(m =>
            {
                var item = ordem.Itens.First(i => i.Id == m.IdItemDeOrdemDeCompra);
                return new MedicaoDeServicoDTO
                {
                    Id = m.Id,
                    IdOrdemDeCompra = m.IdOrdemDeCompra,
                    IdItemDeOrdemDeCompra = m.IdItemDeOrdemDeCompra,
                    DataDeRealizacao = m.DataDeRealizacao,
                    DiscriminacaoDoServico = m.DiscriminacaoDoServico,
                    QuantidadeMedida = m.QuantidadeMedida,
                    AbreviaturaDaUnidadeDeMedida = item.AbreviaturaDaUnidade,
                    ValorUnitario = item.PrecoUnitario ?? 0,
                    ValorTotal = Math.Round(m.QuantidadeMedida * (item.PrecoUnitario ?? 0), 2),
                    IdSituacaoDaAprovacao = m.IdSituacaoDaAprovacao,
                    IsCancelada = m.IsCancelada,
                    Justificativa = m.Justificativa
                };
            }).ToList();
        }

        [Rota("ComprasAPI/MedicoesDeServicos/ExcluiMedicoes")]
        public static void ExcluiMedicoes(List<int> ids)
        {
            var medicoes = ids.Select(id => MedicoesDeServicos.FirstOrDefault(m => m.Id == id) ?? throw new Exception("Medição não encontrada!")).ToList();
            foreach (var medicao in medicoes)
            {
                MedicoesDeServicos.Remove(medicao);
                Transacoes.Registra("MEDICOES DE SERVICOS", medicao.Id, "Exclusão", $"Medição de {medicao.DataDeRealizacao:dd/MM/yyyy} da ordem {medicao.IdOrdemDeCompra}");
            }
        }
    }
}
