// Part of the stand-in for the ERP server: the save of a standalone freight bill (conhecimento de transporte) and its accounting entry.
using System;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        // Upserts the freight in the freight store (refused when another save came first or its payment is authorized) and
        // replaces its entry ("FreteDeCompra", Id) when the classified value matches the net value.
        [Rota("ComprasAPI/ConhecimentosDeTransporte/SalvaConhecimento")]
        public static IdentificadorDTO SalvaConhecimento(ConhecimentoDeTransporteDTO conhecimento)
        {
            var registro = Banco.Copia<ConhecimentoDeTransporteDTO>(conhecimento);
            var atual = ConhecimentosDeTransporte.FirstOrDefault(c => c.Id == registro.Id && registro.Id != 0);
            if (registro.Id != 0 && atual == null) throw new Exception("Conhecimento de transporte não encontrado!");
            if (atual != null)
            {
                if (!(atual.TimeStamp ?? new byte[0]).SequenceEqual(registro.TimeStamp ?? new byte[0])) throw new Exception("Registro alterado por outro usuário!");
                if (atual.IdAutorizacaoDePagamento != null) throw new Exception("Operação não permitida para frete com pagamento já autorizado!");
                registro.IdAutorizacaoDePagamento = atual.IdAutorizacaoDePagamento;
                registro.DataDeFechamento = atual.DataDeFechamento;
                ConhecimentosDeTransporte.Remove(atual);
            }
            else
                registro.Id = Banco.NovoId(ConhecimentosDeTransporte, c => c.Id);
            registro.TimeStamp = Banco.NovoTimeStamp();
            ConhecimentosDeTransporte.Add(registro);
            contabilizaFrete(registro);
            Transacoes.Registra("CONHECIMENTOS DE TRANSPORTE", registro.Id, atual == null ? "Inclusão" : "Alteração",
                $"Conhecimento {registro.Numero}/{registro.Serie}, {registro.ValorTotalLiquido:#,##0.00}");
            return new IdentificadorDTO { Id = registro.Id, TimeStamp = registro.TimeStamp };
        }

        private static void contabilizaFrete(ConhecimentoDeTransporteDTO frete)
        {
            var lancamentos = Banco.Conjunto<LancamentoContabil>("LancamentosContabeis");
            var anterior = lancamentos.FirstOrDefault(l => l.Origem == "FreteDeCompra" && l.IdOrigem == frete.Id);
            if (anterior != null) lancamentos.Remove(anterior);
            var linhas = frete.ClassificacaoContabil?.Itens?.Where(i => i.IdContaContabil.HasValue).ToList();
            if (frete.ValorTotalLiquido <= 0 || linhas == null || !linhas.Any() || frete.ValorClassificado != frete.ValorTotalLiquido) return;

            var transportadora = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").FirstOrDefault(f => f.Id == frete.IdTransportadora);
            var parametro = Banco.Conjunto<ParametroDeSistema>("ParametrosDeSistema").FirstOrDefault(p => p.Nome == "CONTA_CONTABIL_FORNECEDORES");
            var contaCredito = transportadora?.IdContaFornecedor ?? (int.TryParse(parametro?.Valor, out var id) ? id : 0);
            var lancamento = new LancamentoContabil
            {
                Id = anterior?.Id ?? Banco.NovoId(lancamentos, l => l.Id),
                Origem = "FreteDeCompra",
                IdOrigem = frete.Id,
                Data = frete.DataDeEntrada,
                Valor = frete.ValorTotalLiquido,
                IdAnoAgricola = frete.IdAnoAgricola,
                NomeDoAnoAgricola = frete.NomeDoAnoAgricola
            };
            foreach (var linha in linhas)
                lancamento.Partidas.Add(new LancamentoContabil.Partida
                {
                    IdContaContabil = linha.IdContaContabil.Value, IdCentroDeCustos = linha.IdCentroDeCustos, IdUnidadeDeNegocio = linha.IdUnidadeDeNegocio,
                    IdImovelRural = linha.IdImovelRural, Valor = linha.Valor, DebitoCredito = "D"
                });
            lancamento.Partidas.Add(new LancamentoContabil.Partida { IdContaContabil = contaCredito, Valor = frete.ValorTotalLiquido, DebitoCredito = "C" });
            lancamentos.Add(lancamento);
        }
    }
}
