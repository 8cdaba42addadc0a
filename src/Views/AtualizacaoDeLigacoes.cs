using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ValnoVia.Views
{
    // The dialogs of the invoice item and freight bill re-read their bindings themselves when the view model notifies
    // (Mono's WinForms bindings do not follow INotifyPropertyChanged), and after commands whose setters notify nothing.
    internal static class AtualizacaoDeLigacoes
    {
        public static void Acompanha(Control tela, INotifyPropertyChanged origem)
        {
            origem.PropertyChanged += (s, e) => Rele(tela, s, e.PropertyName);
        }

        // Every binding of the screen, or only those on origem's property (all of origem's when the name is empty).
        public static void Rele(Control tela, object origem = null, string propriedade = null)
        {
            foreach (var controle in todos(tela))
                foreach (Binding binding in controle.DataBindings)
                    if (origem == null || binding.DataSource == origem && (string.IsNullOrEmpty(propriedade) || binding.BindingMemberInfo.BindingField == propriedade))
                        binding.ReadValue();
        }

        private static IEnumerable<Control> todos(Control pai)
        {
            foreach (Control controle in pai.Controls)
            {
                yield return controle;
                foreach (var filho in todos(controle)) yield return filho;
            }
        }
    }
}
