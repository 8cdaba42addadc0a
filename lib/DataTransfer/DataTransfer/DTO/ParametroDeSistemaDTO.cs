/*
 * Holds a parameter's text value and its timestamp bytes, and reads that text as a boolean.
 */
using System.Linq;

namespace DataTransfer.DTO
{
    public class ParametroDeSistemaDTO
    {
        public string Valor { get; set; }
        /// <summary>
        /// Trimmed and case-insensitive, so " SIM" and "1" give true; null, empty or any other text
        /// gives false.
        /// </summary>
        public bool ValorAsBool => new[] {"true", "1", "s", "sim"}.Contains((Valor ?? string.Empty).Trim().ToLowerInvariant());
        public byte[] TimeStamp { get; set; }
    }
}
