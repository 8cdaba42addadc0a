using System;
using System.Windows;
using System.Windows.Input;
using GRBase.Interfaces;

namespace GRBase
{
    public class ViewServices : IViewServices
    {
        private static string Titulo => Presentation.Infra.Context.Context.NomeDoAplicativo;

        public ViewServices()
        {
        }

        public void ShowWaitCursor()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void ShowDefaultCursor()
        {
            Mouse.OverrideCursor = null;
        }

        public void ShowError(Exception ex)
        {
            MessageBox.Show(ex.Message, Titulo, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public bool Confirm(string mensagem)
        {
            return MessageBox.Show(mensagem, Titulo, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }
}
