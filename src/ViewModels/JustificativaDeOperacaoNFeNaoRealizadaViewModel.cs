/*
 * Holds a user-typed justification and a display count of its trimmed characters, then checks it
 * before closing the view with a true result. Each text change raises notifications for both the
 * text and the count. Finaliza collects every validation message into one exception, which the
 * view then shows. The default cursor is restored whether or not validation passes.
 */
using GRBase.generico;
using GRBase.viewModel;
using System;

namespace ValnoVia.ViewModels
{
    public class JustificativaDeOperacaoNFeNaoRealizadaViewModel : VmBase
    {
        private readonly IView view;
        #region PROPRIEDADES
        private string justificativa;
        public string Justificativa
        {
            get { return justificativa; }
            set
            {
                // Ordinal comparison skips notifications when the value is unchanged, including
                // null to null.
                if (string.Equals(justificativa, value, System.StringComparison.Ordinal))
                    return;
                justificativa = value;
                notify(nameof(Justificativa));
                notify(nameof(NumeroDeCaracteres));
            }
        }
        public string NumeroDeCaracteres
        {
            // Null shows "0"; otherwise it counts after trimming, so "  abc " shows 3.
            get { return Justificativa?.Trim().Length.ToString("#,##0") ?? "0"; }
        }
        #endregion PROPRIEDADES
        #region CONSTRUTOR
        public JustificativaDeOperacaoNFeNaoRealizadaViewModel(IView view)
        {
            this.view = view;
        }
        public void Finaliza()
        {
            try
            {
                valida();
                // Reached only when valida throws nothing.
                view.Fecha(true);
            }
            catch (Exception exception)
            {
                view.showMessage(exception);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }
        private void valida()
        {
            var builder = new System.Text.StringBuilder();
            var justificativaInformada = !String.IsNullOrEmpty(Justificativa);
            if (!justificativaInformada)
                builder.AppendLine("Justificativa não informada!");
            // Whitespace-only text passes the non-empty check, but its trimmed length of 0 fails
            // this minimum.
            if (justificativaInformada && (Justificativa.Trim().Length < 15))
                builder.AppendLine("A justificativa deve conter pelo menos 15 caracteres!");
            if (justificativaInformada && (Justificativa.Trim().Length > 255))
                builder.AppendLine("A justificativa deve conter no máximo 255 caracteres!");
            if (builder.Length > 0)
                throw new Exception(builder.ToString());
        }
        #endregion CONSTRUTOR
    }
}
