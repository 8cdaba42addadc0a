/*
 * Holds the signed-in user and the session Id in static properties, and reads or saves that user's
 * preferences on the server. Entra must run first: IdUsuario dereferences Usuario, which stays
 * null until then, and every other call sends IdUsuario. Preferences travel as text, written with
 * the invariant culture and read back with matching parsers.
 */
using System;
using System.Globalization;
using DataTransfer.DTO;
using WebserviceClients.Rest;

namespace Facilities.classes
{
    // The session and the user preferences; sign-in goes through the server's sign-in stand-in.
    public static class Login
    {
        public static string SessionId { get; private set; }
        public static UsuarioDTO Usuario { get; private set; }
        public static int IdUsuario => Usuario.Id;

        public static void Entra()
        {
            Usuario = RestClient.Get<UsuarioDTO>("AdministracaoAPI/Usuarios/Entra");
            // A new GUID on each sign-in, so every call to Entra starts a different session Id.
            SessionId = Guid.NewGuid().ToString();
        }

        public static bool PodeAcessar(int idPermissao)
        {
            // Asks the server on every call, since nothing is cached here.
            return RestClient.Get<bool>("AdministracaoAPI/Usuarios/PodeAcessar", IdUsuario, idPermissao);
        }

        public static string GetPreferencia(string chave, string padrao = null)
        {
            return RestClient.Get<string>("AdministracaoAPI/Preferencias/Consulta", IdUsuario, chave) ?? padrao;
        }

        public static int GetPreferenciaAsInt(string chave, int padrao)
        {
            // The nullable overload falls back to padrao, which is never null here, so .Value
            // always has a value.
            return GetPreferenciaAsInt(chave, (int?)padrao).Value;
        }

        public static int? GetPreferenciaAsInt(string chave, int? padrao = null)
        {
            return int.TryParse(GetPreferencia(chave), NumberStyles.Integer, CultureInfo.InvariantCulture, out var valor) ? valor : padrao;
        }

        public static DateTime GetPreferenciaAsDateTime(string chave, DateTime padrao)
        {
            return GetPreferenciaAsNullableDateTime(chave) ?? padrao;
        }

        public static DateTime? GetPreferenciaAsNullableDateTime(string chave)
        {
            // RoundtripKind pairs with the "o" format written by SetPreferencia and keeps the
            // stored DateTimeKind. Text that does not parse gives null.
            return DateTime.TryParse(GetPreferencia(chave), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var valor) ? valor : (DateTime?)null;
        }

        public static void SetPreferencia(string chave, object valor)
        {
            // A null value is sent as null. Dates use the round-trip "o" format and other values
            // use invariant text, so 1.5 is stored as "1.5" whatever the machine's culture.
            var texto = valor == null ? null : valor is DateTime data ? data.ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(valor, CultureInfo.InvariantCulture);
            RestClient.Post("AdministracaoAPI/Preferencias/Salva", new { IdUsuario, Chave = chave, Valor = texto });
        }
    }
}
