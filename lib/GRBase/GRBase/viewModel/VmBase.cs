/*
 * Base for view models: notify raises PropertyChanged for a given name or the caller's name. The
 * errors dictionary, filled and cleared by subclasses, answers INotifyDataErrorInfo queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace GRBase.viewModel
{
    public abstract class VmBase : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        protected readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        protected VmBase() { }

        protected void notify([CallerMemberName] string nomeDaPropriedade = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nomeDaPropriedade));
        }

        protected void notify<T>(Expression<Func<T>> propriedade)
        {
            // Expects a lambda whose body is a member access, e.g. () => Nome gives "Nome"; any
            // other body fails the cast.
            notify(((MemberExpression)propriedade.Body).Member.Name);
        }

        protected void NotifyPropertyChanged(string nomeDaPropriedade) => notify(nomeDaPropriedade);

        protected void OnPropertyChanged(string nomeDaPropriedade) => notify(nomeDaPropriedade);

        /// <summary>
        /// An empty property name tells WPF bindings that every property changed.
        /// </summary>
        public void NotifyAll() => notify(string.Empty);

        public bool HasErrors => errors.Count > 0;

        public IEnumerable GetErrors(string nomeDaPropriedade)
        {
            // A null name, or a name with no recorded errors, returns null rather than an empty
            // list.
            return nomeDaPropriedade != null && errors.TryGetValue(nomeDaPropriedade, out var lista) ? lista : null;
        }

        protected void AddError(string nomeDaPropriedade, string mensagem)
        {
            // A list is created only when a message is added, so HasErrors means at least one
            // message exists; this method raises no ErrorsChanged, which is left to
            // RaiseErrorsChanged.
            if (!errors.ContainsKey(nomeDaPropriedade))
                errors[nomeDaPropriedade] = new List<string>();
            if (!errors[nomeDaPropriedade].Contains(mensagem))
                errors[nomeDaPropriedade].Add(mensagem);
        }

        protected void RemoveErrors([CallerMemberName] string nomeDaPropriedade = null)
        {
            if (errors.Remove(nomeDaPropriedade))
                RaiseErrorsChanged(nomeDaPropriedade);
        }

        protected void RaiseErrorsChanged(string nomeDaPropriedade)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nomeDaPropriedade));
        }
    }
}
