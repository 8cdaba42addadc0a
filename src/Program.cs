using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Facilities.classes;
using ValnoVia.Scheduled;

namespace ValnoVia
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var cultura = new CultureInfo("pt-BR");
            CultureInfo.DefaultThreadCurrentCulture = cultura;
            CultureInfo.DefaultThreadCurrentUICulture = cultura;
            Thread.CurrentThread.CurrentCulture = cultura;
            Thread.CurrentThread.CurrentUICulture = cultura;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Login.Entra();
            // DF-e download and "Ciência" every hour (SEFAZ allows one distribution query per hour), starting a minute after sign-in.
            DownloadDfesScheduledService.Inicializa(TimeSpan.FromMinutes(1), TimeSpan.FromHours(1));
            Application.Run(new FPrincipal());
        }
    }
}
