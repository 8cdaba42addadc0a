// Part of the stand-in for the ERP server: the audit log of transactions (who did what to which record, and when).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Servidor
{
    public class Transacao
    {
        public DateTime Data { get; set; }
        public string Usuario { get; set; }
        public string Operacao { get; set; }
        public string Tabela { get; set; }
        public int IdRegistro { get; set; }
        public string Descricao { get; set; }
    }

    public static class Transacoes
    {
        // Called by the route handlers that save or delete a record; the seed's signed-in user is the only one.
        public static void Registra(string tabela, int idRegistro, string operacao, string descricao)
        {
            Banco.Conjunto<Transacao>("Transacoes").Add(new Transacao
            {
                Data = DateTime.Now, Usuario = Banco.Conjunto<Usuario>("Usuarios").First().Nome, Operacao = operacao,
                Tabela = tabela, IdRegistro = idRegistro, Descricao = descricao
            });
        }
    }

    public static partial class AdministracaoAPI
    {
        [Rota("AdministracaoAPI/Transacoes/Lista")]
        public static List<Transacao> ListaTransacoes(string tabela, int idRegistro)
        {
            return Banco.Conjunto<Transacao>("Transacoes").Where(t => t.Tabela == tabela && t.IdRegistro == idRegistro).OrderBy(t => t.Data).ToList();
        }
    }
}
