/*
 * Makes an iTextSharp Image from bytes, or returns null when there are none.
 */
using iTextSharp.text;

namespace PdfUtility
{
    public static class TextSharpImageHelper
    {
        public static Image FromByteArray(byte[] bytes) => bytes == null || bytes.Length == 0 ? null : Image.GetInstance(bytes);
    }
}
