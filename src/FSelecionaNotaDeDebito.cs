/*
 * A selection dialog over debit-note proxies, built on SelecaoEmGradeView. The constructor
 * declares four columns through lambdas and loads the given list. Accepting copies the current row
 * into NotaSelecionada.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DataTransfer.Proxy;
using ValnoVia.Views;

namespace ValnoVia
{
    /// <summary>
    /// Picks the company's debit note (not yet invoiced) that a reimbursable-expense invoice pays.
    /// </summary>
    public class FSelecionaNotaDeDebito : SelecaoEmGradeView<NotaDeDebitoProxy>
    {
        public FSelecionaNotaDeDebito(List<NotaDeDebitoProxy> notasDeDebito, int idEmpresa) : base("Seleção de nota de débito", false)
        {
            Name = "FSelecionaNotaDeDebito";
            Coluna("Número", n => n.Id, null, DataGridViewContentAlignment.MiddleRight, 70);
            Coluna("Data", n => n.Data, "dd/MM/yyyy", DataGridViewContentAlignment.MiddleCenter, 80);
            Coluna("Cliente", n => n.NomeDoCliente, null, DataGridViewContentAlignment.MiddleLeft, 0);
            Coluna("Valor", n => n.Valor, "#,##0.00", DataGridViewContentAlignment.MiddleRight, 90);
            // The list is loaded exactly as given; nothing in this constructor filters it by
            // idEmpresa.
            Carrega(notasDeDebito);
        }

        /// <summary>
        /// Stays null unless Aceita succeeds, so a cancelled dialog leaves it null.
        /// </summary>
        public NotaDeDebitoProxy NotaSelecionada { get; private set; }

        protected override bool Aceita()
        {
            // The base check runs first; if it refuses, NotaSelecionada is left untouched.
            if (!base.Aceita()) return false;
            NotaSelecionada = Atual;
            return true;
        }
    }
}
