// Part of the stand-in for the ERP server: the accounting entries, each tied to its origin (Origem, IdOrigem).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Servidor
{
    public class LancamentoContabil
    {
        public int Id { get; set; }
        public string Origem { get; set; }
        public int IdOrigem { get; set; }
        public DateTime Data { get; set; }
        public decimal? Valor { get; set; }
        public int IdAnoAgricola { get; set; }
        public string NomeDoAnoAgricola { get; set; }
        public List<Partida> Partidas { get; set; } = new List<Partida>();
        public class Partida
        {
            public int IdContaContabil { get; set; }
            public int? IdCentroDeCustos { get; set; }
            public int? IdUnidadeDeNegocio { get; set; }
            public int? IdImovelRural { get; set; }
            public decimal Valor { get; set; }
            public string DebitoCredito { get; set; }
        }
    }

    public static partial class ContabilidadeGerencialAPI
    {
        private static List<LancamentoContabil> LancamentosContabeis => Banco.Conjunto<LancamentoContabil>("LancamentosContabeis");

        public static LancamentoContabil ConsultaLancamentoContabilPorOrigem(string origem, int idOrigem)
        {
            return LancamentosContabeis.FirstOrDefault(l => l.Origem == origem && l.IdOrigem == idOrigem);
        }
    }
}
