using System;
using System.Diagnostics;

namespace PdfUtility
{
    public static class PdfViewer
    {
        // Opens the file with the system's viewer; a missing viewer is not an error.
        public static void View(string caminho)
        {
            try
            {
                var inicio = Environment.OSVersion.Platform == PlatformID.Unix ? new ProcessStartInfo("xdg-open", "\"" + caminho + "\"") { UseShellExecute = false } : new ProcessStartInfo(caminho) { UseShellExecute = true };
                Process.Start(inicio)?.Dispose();
            }
            catch (Exception) { }
        }
    }
}
