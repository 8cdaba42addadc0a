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
            Application.ThreadException += mostraErro;
            Login.Entra();
            // DF-e download and "Ciência" every hour (SEFAZ allows one distribution query per hour), starting a minute after sign-in.
            DownloadDfesScheduledService.Inicializa(TimeSpan.FromMinutes(1), TimeSpan.FromHours(1));
            Application.Run(new FPrincipal());
        }

        // An error no screen catches (a WPF part under Mono, whose assemblies don't load) is shown as the screens show theirs,
        // and the program goes on.
        private static void mostraErro(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show(Form.ActiveForm, e.Exception.Message, Form.ActiveForm?.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
