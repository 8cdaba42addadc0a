using iTextSharp.text;

namespace PdfUtility
{
    // The port's Phrase has only Add(IElement).
    public static class PhraseExtensions
    {
        public static bool Add(this Phrase frase, string texto) => frase.Add(new Chunk(texto, frase.Font));
    }
}
