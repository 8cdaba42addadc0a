/*
 * Saves PDF bytes to a new, uniquely named file in the temp folder and returns its path.
 */
using System;
using System.IO;

namespace PdfUtility
{
    public static class FileWriter
    {
        public static string Write(byte[] conteudo)
        {
            var caminho = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(caminho, conteudo);
            return caminho;
        }

        /// <summary>
        /// ToArray copies the whole stream regardless of Position.
        /// </summary>
        public static string Write(MemoryStream conteudo) => Write(conteudo.ToArray());
    }
}
