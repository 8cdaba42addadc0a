/*
 * Lets view models show cursors, errors and yes/no confirmations without touching window code.
 */
using System;

namespace GRBase.Interfaces
{
    public interface IViewServices
    {
        void ShowWaitCursor();
        void ShowDefaultCursor();
        void ShowError(Exception ex);
        bool Confirm(string mensagem);
    }
}
