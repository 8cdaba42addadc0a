using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Facilities.classes;
using Xunit;

// The screens' tests share Application.OpenForms and the in-memory store, so the test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValnoVia.Tests
{
    // Drives the screens as the program does: signed in, in pt-BR, through their own fields and handlers.
    internal static class Telas
    {
        public static void AbreSessao()
        {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo("pt-BR");
            Login.Entra();
        }

        public static T Campo<T>(object alvo, string nome)
        {
            return (T)alvo.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(alvo);
        }

        public static object Chama(object alvo, string metodo, params object[] argumentos)
        {
            return alvo.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(alvo, argumentos);
        }

        public static object Clica(object alvo, string manipulador)
        {
            return Chama(alvo, manipulador, null, EventArgs.Empty);
        }

        // The base forms show their messages in modal dialogs: a timer answers each dialog that opens on this thread
        // while acao runs, as the user would (filled in by preenche, then its accept button for OK, else the given answer),
        // and records its type and text.
        public static List<(string Tipo, string Texto)> Responde(Action acao, DialogResult resposta = DialogResult.OK, Action<Form> preenche = null)
        {
            var dialogos = new List<(string Tipo, string Texto)>();
            var abertos = Application.OpenForms.Cast<Form>().ToList();
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var dialogo in Application.OpenForms.Cast<Form>().Except(abertos).Where(f => f.Modal && !f.InvokeRequired).ToList())
                    {
                        abertos.Add(dialogo);
                        dialogos.Add((dialogo.GetType().Name, textoDe(dialogo)));
                        preenche?.Invoke(dialogo);
                        if (resposta == DialogResult.OK && dialogo.AcceptButton is Button aceitar && dialogo.GetType().Name != "MessageBoxForm")
                            aceitar.PerformClick();
                        else
                            dialogo.DialogResult = resposta;
                    }
                };
                timer.Start();
                acao();
            }
            return dialogos;
        }

        private static string textoDe(Form dialogo)
        {
            var textos = dialogo.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(dialogo));
            return textos.FirstOrDefault(t => !string.IsNullOrEmpty(t) && t != dialogo.Text) ?? dialogo.Text;
        }
    }
}
