using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Facilities.classes;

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
            Application.Run(new FPrincipal());
        }
    }
}
