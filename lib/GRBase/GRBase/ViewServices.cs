/*
 * Implements IViewServices with WPF. The cursor calls set or clear Mouse.OverrideCursor for the
 * whole application, and errors and confirmations are message boxes titled with the application
 * name from the context.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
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
            defineCursor(true);
        }

        public void ShowDefaultCursor()
        {
            defineCursor(false);
        }

        // Without WPF (Mono) the WPF cursor can't be set: the view models that use these services still run.
        private static void defineCursor(bool espera)
        {
            try { defineCursorWpf(espera); }
            catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException) { }
        }

        /// <summary>
        /// Keeping this method out of its caller means the WPF types it uses are resolved only when
        /// it is compiled, so a failure to load them is raised inside defineCursor's try block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void defineCursorWpf(bool espera)
        {
            Mouse.OverrideCursor = espera ? Cursors.Wait : null;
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
