/*
 * Wraps a quotation-detail DTO for editing. Each cost field is read from and written straight into
 * the DTO, and every setter runs the same chain: validate that field, recompute Preco from all
 * seven cost fields, then raise the field's change notification. Validation only records errors,
 * so a negative value is still stored and still counted in Preco. IsModoConsulta switches between
 * a query mode, where only the close button is visible, and an edit mode with save and cancel.
 * AplicaAlteracoes revalidates the whole form and tells the caller whether the changes may be
 * accepted.
 */
using DataTransfer.DTO;
using GRBase;
using GRBase.Interfaces;
using GRBase.viewModel;
using System;

namespace ValnoVia.ViewModels
{
    public class DetalhamentoDeCotacaoViewModel : VmBase
    {
        /// <summary>
        /// Created for each instance and used only to show exceptions and restore the cursor in
        /// AplicaAlteracoes.
        /// </summary>
        IViewServices viewServices = new ViewServices();

        /// <summary>
        /// Edited in place by the setters, so the caller's DTO already holds the new values even if
        /// AplicaAlteracoes later returns false.
        /// </summary>
        private readonly DetalhamentoDeCotacaoDTO detalhamento;
        private bool isModoConsulta;

        public bool IsModoConsulta
        {
            get
            {
                return isModoConsulta;
            }

            set
            {
                // Returning on equal values avoids four needless notifications. The three button
                // properties derive from this flag, so each is notified along with it.
                if (isModoConsulta == value)
                    return;

                isModoConsulta = value;
                notify(Eventos.IsBotaoSalvarVisivel);
                notify(Eventos.IsBotaoCancelarVisivel);
                notify(Eventos.IsBotaoFecharVisivel);
                notify(Eventos.IsModoConsulta);
            }
        }

        public bool IsBotaoSalvarVisivel
        {
            get
            {
                // Save and cancel are shown only when editing and close only in query mode, so
                // exactly one of the two groups is visible.
                return !IsModoConsulta;
            }
        }

        public bool IsBotaoCancelarVisivel
        {
            get
            {
                return !IsModoConsulta;
            }
        }

        public bool IsBotaoFecharVisivel
        {
            get
            {
                return IsModoConsulta;
            }
        }

        public string NomeDoProduto => detalhamento.NomeDoProduto;

        public string NomeDoFornecedor => detalhamento.NomeDoFornecedor;

        public decimal ValorUnitario
        {
            get
            {
                return detalhamento.ValorUnitario;
            }

            set
            {
                // Returning on an equal value keeps a rebind of the same number from revalidating
                // and recomputing Preco.
                if (ValorUnitario==value)
                    return;

                // The value is stored before validation because the valida methods and
                // calculaPreco read the DTO, not the incoming value.
                detalhamento.ValorUnitario = value;
                validaValorUnitario();
                calculaPreco();
                // This is raised after calculaPreco, so the Preco notification always comes first.
                notify(Eventos.ValorUnitario);
            }
        }

        public decimal Frete
        {
            get
            {
                return detalhamento.Frete;
            }

            set
            {
                if (Frete == value)
                    return;

                detalhamento.Frete = value;
                validaFrete();
                calculaPreco();
                notify(Eventos.Frete);
            }
        }

        public decimal Seguro
        {
            get
            {
                return detalhamento.Seguro;
            }

            set
            {
                if (Seguro == value)
                    return;

                detalhamento.Seguro = value;
                validaSeguro();
                calculaPreco();
                notify(Eventos.Seguro);
            }
        }

        public decimal OutrasDespesas
        {
            get
            {
                return detalhamento.OutrasDespesas;
            }

            set
            {
                if (OutrasDespesas == value)
                    return;

                detalhamento.OutrasDespesas = value;
                validaOutrasDespesas();
                calculaPreco();
                notify(Eventos.OutrasDespesas);
            }
        }

        public decimal Icms
        {
            get
            {
                return detalhamento.Icms;
            }

            set
            {
                if (Icms == value)
                    return;

                detalhamento.Icms = value;
                validaIcms();
                calculaPreco();
                notify(Eventos.Icms);
            }
        }

        public decimal Ipi
        {
            get
            {
                return detalhamento.Ipi;
            }

            set
            {
                if (Ipi == value)
                    return;

                detalhamento.Ipi = value;
                validaIpi();
                calculaPreco();
                notify(Eventos.Ipi);
            }
        }

        public decimal Desconto
        {
            get
            {
                return detalhamento.Desconto;
            }

            set
            {
                if (Desconto == value)
                    return;

                // Uses the same store, validate, recalculate and notify order as ValorUnitario.
                // Desconto is the only field that calculaPreco subtracts.
                detalhamento.Desconto = value;
                validaDesconto();
                calculaPreco();
                notify(Eventos.Desconto);
            }
        }

        /// <summary>
        /// Only calculaPreco writes this value, so it shows the DTO's own Preco until one of the
        /// seven cost setters runs.
        /// </summary>
        public decimal Preco => detalhamento.Preco;

        /// <summary>
        /// Each nameof resolves to this nested class's property of the same name, so every entry
        /// yields the outer property's name; for example, Eventos.Frete gives "Frete".
        /// </summary>
        class Eventos
        {
            public static string IsBotaoSalvarVisivel => nameof(IsBotaoSalvarVisivel);
            public static string IsBotaoCancelarVisivel => nameof(IsBotaoCancelarVisivel);
            public static string IsBotaoFecharVisivel => nameof(IsBotaoFecharVisivel);
            public static string IsModoConsulta => nameof(IsModoConsulta);
            public static string NomeDoProduto => nameof(NomeDoProduto);
            public static string NomeDoFornecedor => nameof(NomeDoFornecedor);
            public static string ValorUnitario => nameof(ValorUnitario);
            public static string Frete => nameof(Frete);
            public static string Seguro => nameof(Seguro);
            public static string OutrasDespesas => nameof(OutrasDespesas);
            public static string Icms => nameof(Icms);
            public static string Ipi => nameof(Ipi);
            public static string Desconto => nameof(Desconto);
        }

        /// <summary>
        /// Setting through the property means passing true raises the mode and button
        /// notifications, while false matches the field's default and returns early.
        /// </summary>
        public DetalhamentoDeCotacaoViewModel(DetalhamentoDeCotacaoDTO detalhamento, bool isModoConsulta)
        {
            this.detalhamento = detalhamento;
            this.IsModoConsulta = isModoConsulta;
        }

        public bool AplicaAlteracoes()
        {
            try
            {
                // validaFormulario rebuilds the errors from the current values, so HasErrors
                // reflects all seven fields as they stand now.
                validaFormulario();
                return !HasErrors;
            }
            catch (Exception erro)
            {
                // Any exception during validation is shown and treated as a refusal to apply.
                viewServices.ShowError(erro);
                return false;
            }
            finally
            {
                viewServices.ShowDefaultCursor();
            }
        }

        private void calculaPreco()
        {
            // Example: ValorUnitario 100, Frete 10, Seguro 5, OutrasDespesas 2, Icms 18, Ipi 5 and
            // Desconto 15 give 100 + 10 + 5 + 2 + 18 + 5 - 15 = 125. Nothing bounds the result, so
            // a Desconto larger than the rest makes Preco negative.
            detalhamento.Preco = detalhamento.ValorUnitario +
                                 detalhamento.Frete +
                                 detalhamento.Seguro +
                                 detalhamento.OutrasDespesas +
                                 detalhamento.Icms +
                                 detalhamento.Ipi -
                                 detalhamento.Desconto;
            // Preco has no Eventos entry, so its name is taken with nameof directly.
            notify(nameof(Preco));
        }

        private void validaFormulario()
        {
            // Clearing first makes the result depend only on the seven checks that follow.
            errors.Clear();
            validaValorUnitario();
            validaFrete();
            validaSeguro();
            validaOutrasDespesas();
            validaIcms();
            validaIpi();
            validaDesconto();
        }

        private void validaValorUnitario()
        {
            // Removing the field's earlier errors first lets a corrected value drop its message,
            // and each field holds at most one error. The six checks below follow the same
            // pattern: values below zero are rejected and zero is allowed.
            RemoveErrors(nameof(ValorUnitario));
            if (detalhamento.ValorUnitario < 0)
            {
                AddError(nameof(ValorUnitario), "Valor negativo não permitido");
                RaiseErrorsChanged(nameof(ValorUnitario));
            }
        }

        private void validaFrete()
        {
            RemoveErrors(nameof(Frete));
            if (detalhamento.Frete < 0)
            {
                AddError(nameof(Frete), "Valor negativo não permitido");
                RaiseErrorsChanged(nameof(Frete));
            }
        }

        private void validaSeguro()
        {
            RemoveErrors(nameof(Seguro));
            if (detalhamento.Seguro < 0)
            {
                AddError(nameof(Seguro), "Valor negativo não permitido");
                RaiseErrorsChanged(nameof(Seguro));
            }
        }

        private void validaOutrasDespesas()
        {
            RemoveErrors(nameof(OutrasDespesas));
            if (detalhamento.OutrasDespesas < 0)
            {
                AddError(nameof(OutrasDespesas), "Valor negativo não permitido");
                RaiseErrorsChanged(nameof(OutrasDespesas));
            }
        }

        private void validaIcms()
        {
            RemoveErrors(nameof(Icms));
            if (detalhamento.Icms < 0)
            {
                AddError(nameof(Icms), "Valor negativo não permitido");
                RaiseErrorsChanged(nameof(Icms));
            }
        }

        private void validaIpi()
        {
            RemoveErrors(nameof(Ipi));
            if (detalhamento.Ipi < 0)
            {
                AddError(nameof(Ipi), "Valor negativo não permitido");
                RaiseErrorsChanged(nameof(Ipi));
            }
        }

        private void validaDesconto()
        {
            RemoveErrors(nameof(Desconto));
            if (detalhamento.Desconto < 0)
            {
                AddError(nameof(Desconto), "Valor negativo não permitido");
                RaiseErrorsChanged(nameof(Desconto));
            }
        }
    }
}
