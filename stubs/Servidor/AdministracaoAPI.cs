// Part of the stand-in for the ERP server: users, sign-in and user preferences.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Servidor
{
    public class Usuario
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public List<int> Permissoes { get; set; } = new List<int>();
    }

    public class Preferencia
    {
        public int IdUsuario { get; set; }
        public string Chave { get; set; }
        public string Valor { get; set; }
    }

    public static partial class AdministracaoAPI
    {
        private static List<Usuario> Usuarios => Banco.Conjunto<Usuario>("Usuarios");
        private static List<Preferencia> Preferencias => Banco.Conjunto<Preferencia>("Preferencias");

        // The sign-in stand-in: the seed's first user is signed in without a password prompt.
        [Rota("AdministracaoAPI/Usuarios/Entra")]
        public static Usuario Entra()
        {
            return Usuarios.First();
        }

        [Rota("AdministracaoAPI/Usuarios/PodeAcessar")]
        public static bool PodeAcessar(int idUsuario, int idPermissao)
        {
            return Usuarios.Any(u => u.Id == idUsuario && u.Permissoes.Contains(idPermissao));
        }

        [Rota("AdministracaoAPI/Preferencias/Consulta")]
        public static string ConsultaPreferencia(int idUsuario, string chave)
        {
            return Preferencias.FirstOrDefault(p => p.IdUsuario == idUsuario && p.Chave == chave)?.Valor;
        }

        [Rota("AdministracaoAPI/Preferencias/Salva")]
        public static void SalvaPreferencia(Preferencia preferencia)
        {
            Preferencias.RemoveAll(p => p.IdUsuario == preferencia.IdUsuario && p.Chave == preferencia.Chave);
            if (preferencia.Valor != null)
                Preferencias.Add(preferencia);
        }
    }
}
