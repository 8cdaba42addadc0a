// Part of the stand-in for the ERP server: the herd movements and their links to purchase invoices.
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    // The stored movement: the editor's MovimentoDeRebanhoDTO fields plus the list's and the invoice link.
    public class MovimentoDeRebanho
    {
        public int IdMovimento { get; set; }
        public DateTime Data { get; set; }
        public string Natureza { get; set; }
        public string Descricao { get; set; }
        public decimal Quantidade { get; set; }
        public decimal Valor { get; set; }
        public string UnidadeDoPreco { get; set; }
        public int? IdNotaDeFornecedor { get; set; }
        public List<Newtonsoft.Json.Linq.JObject> Itens { get; set; } = new List<Newtonsoft.Json.Linq.JObject>();
    }

    public static partial class PecuariaAPI
    {
        /// <summary>
        /// In this stub the movements are kept in an in-memory set of Servidor.Banco rather than in
        /// a server's database.
        /// </summary>
        private static List<MovimentoDeRebanho> Movimentos => Banco.Conjunto<MovimentoDeRebanho>("MovimentosDeRebanho");

        [Rota("PecuariaAPI/MovimentosDeRebanho/Movimento")]
        public static MovimentoDeRebanho Movimento(int idMovimento)
        {
            return Movimentos.FirstOrDefault(m => m.IdMovimento == idMovimento) ?? throw new Exception("Movimento de rebanho não encontrado!");
        }

        public static List<MovimentoDeRebanho> ListaMovimentosDeRebanhoVinculadosANotaDeFornecedor(int idNota)
        {
            return Movimentos.Where(m => m.IdNotaDeFornecedor == idNota).OrderBy(m => m.Data).ToList();
        }

        public static List<MovimentoDeRebanho> ListaMovimentosDeRebanhoPorNaturezaEPeriodo(string natureza, DateTime de, DateTime ate)
        {
            return Movimentos.Where(m => m.Natureza == natureza && m.Data.Date >= de.Date && m.Data.Date <= ate.Date && m.IdNotaDeFornecedor == null).OrderBy(m => m.Data).ToList();
        }

        public static void VinculaMovimentoDeRebanhoANotaDeFornecedor(int idMovimento, int idNota)
        {
            var movimento = Movimento(idMovimento);
            if (movimento.IdNotaDeFornecedor != null) throw new Exception("Movimento de rebanho já vinculado a uma nota fiscal!");
            if (!Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").Any(n => n.Id == idNota)) throw new Exception("Nota fiscal não encontrada!");
            movimento.IdNotaDeFornecedor = idNota;
            Transacoes.Registra("NOTAS FISCAIS DE FORNECEDORES", idNota, "Alteração", $"Movimento de rebanho {idMovimento} vinculado");
        }

        public static void DesvinculaMovimentoDeRebanhoDeNotaDeFornecedor(int idMovimento)
        {
            var movimento = Movimento(idMovimento);
            if (movimento.IdNotaDeFornecedor != null)
                Transacoes.Registra("NOTAS FISCAIS DE FORNECEDORES", movimento.IdNotaDeFornecedor.Value, "Alteração", $"Movimento de rebanho {idMovimento} desvinculado");
            movimento.IdNotaDeFornecedor = null;
        }

        // The invoice's deletion frees its movements.
        public static void DesvinculaMovimentosDaNota(int idNota)
        {
            foreach (var movimento in Movimentos.Where(m => m.IdNotaDeFornecedor == idNota))
                movimento.IdNotaDeFornecedor = null;
        }
    }
}
