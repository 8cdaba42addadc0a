/*
 * Reads document text from raw bytes that may be a zip archive, a gzip stream or plain text.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Infra
{
    public static class XmlExtractor
    {
        public static string ExtrairXml(byte[] dados)
        {
            // The PK signature marks a zip and 1F 8B marks gzip; any other input is decoded
            // directly as text.
            if (dados.Length >= 2 && dados[0] == (byte)'P' && dados[1] == (byte)'K')
                return le(primeiraEntradaDoZip(dados));
            if (dados.Length >= 2 && dados[0] == 0x1F && dados[1] == 0x8B)
                return le(new GZipStream(new MemoryStream(dados), CompressionMode.Decompress));
            return le(new MemoryStream(dados));
        }

        /// <summary>
        /// Takes the first entry that is not a folder, in archive order, and throws
        /// InvalidDataException if the archive holds only folders.
        /// </summary>
        private static Stream primeiraEntradaDoZip(byte[] dados)
        {
            var entrada = new ZipArchive(new MemoryStream(dados)).Entries.FirstOrDefault(e => !e.FullName.EndsWith("/"));
            if (entrada == null) throw new InvalidDataException("Arquivo zip sem documento!");
            return entrada.Open();
        }

        private static string le(Stream stream)
        {
            // Honors a byte order mark when one is present and otherwise decodes as UTF-8.
            using (var leitor = new StreamReader(stream, new UTF8Encoding(false), true))
                return leitor.ReadToEnd();
        }
    }
}
