/*
 * A base form for dialogs: it is centred on its parent, kept out of the taskbar, and implements
 * IView by forwarding each call to ViewPadrao. It has no message queue and no grid sorting. Once
 * loaded, it re-reads bound controls whenever their notifying sources change, and ReleLigacoes
 * forces a re-read of every binding. The virtual hooks for data sources, bindings, permissions and
 * read-only mode are empty here for subclasses to fill.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Constants.VO;
using DataTransfer.DTO;
using Domain.selectable;

namespace GRBase.generico
{
    public class GenericFormModal : Form, IView
    {
        public GenericFormModal()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises Load first, so bindings created by Load handlers already exist
            // when AcompanhaLigacoes collects them.
            base.OnLoad(e);
            ViewPadrao.AcompanhaLigacoes(this);
        }

        // Re-reads every binding of the form (after commands whose setters notify nothing).
        protected void ReleLigacoes() => ViewPadrao.ReleLigacoes(this);

        public virtual void AtribuiDataSources() { }
        public virtual void AtribuiDataBindings() { }
        public virtual void AtribuiPermissoes() { }
        /// <summary>
        /// This parameterless overload is a separate, empty hook. The overload below must be called
        /// with a container, such as the form itself.
        /// </summary>
        public virtual void AplicaModoConsulta() { }

        // Read-only, recursively: buttons hidden, text boxes read-only, grids read-only, other inputs disabled; containers stay enabled.
        public void AplicaModoConsulta(Control container)
        {
            foreach (Control controle in container.Controls)
            {
                // Button is tested before the ButtonBase test below, so plain buttons are hidden.
                // Check boxes and radio buttons, which are also ButtonBase, are disabled instead.
                if (controle is Button)
                    controle.Visible = false;
                else if (controle is TextBoxBase texto)
                    texto.ReadOnly = true;
                else if (controle is DataGridView grid)
                    grid.ReadOnly = true;
                else if (controle is UserControl || controle is ListControl || controle is ButtonBase || controle is DateTimePicker || controle is UpDownBase
                    || controle is LinkLabel || controle is TrackBar || controle is MonthCalendar)
                    controle.Enabled = false;
                else
                    AplicaModoConsulta(controle);
            }
        }

        public void showMessage(string mensagem, MessageBoxIcon icone) => ViewPadrao.showMessage(this, mensagem, icone);
        public void showWaitCursor() => ViewPadrao.showWaitCursor();
        public void showDefaultCursor() => ViewPadrao.showDefaultCursor();
        public void showMessage(Exception ex) => ViewPadrao.showMessage(this, ex);
        public void showMessage(string mensagem) => ViewPadrao.showMessage(this, mensagem, MessageBoxIcon.Warning);
        public void showInfo(string mensagem) => ViewPadrao.showMessage(this, mensagem, MessageBoxIcon.Information);
        public bool Confirma(string pergunta) => ViewPadrao.Confirma(this, pergunta);
        public void Fecha(bool ok) => ViewPadrao.Fecha(this, ok);
        public SelectableItem SelecionaItem(string titulo, ExtendedSelectableList itens) => ViewPadrao.SelecionaItem(this, titulo, null, itens);
        /// <summary>
        /// b1 and b2 exist to match the IView signature and are not passed on.
        /// </summary>
        public SelectableItem SelecionaItem(string titulo, int? idItemPadrao, ExtendedSelectableList itens, bool b1 = false, bool b2 = false) => ViewPadrao.SelecionaItem(this, titulo, idItemPadrao, itens);
        public bool SelecionaOpcoesDeAutoFiltro(SelectableList opcoes) => ViewPadrao.SelecionaOpcoesDeAutoFiltro(this, opcoes);
        public bool EditaPeriodo(PeriodoDTO periodo, int maximoDeDias) => ViewPadrao.EditaPeriodo(this, periodo, maximoDeDias);
        public bool EditaClassificacaoContabil(bool modoConsulta, ClassificacaoContabilDTO classificacao) => ViewPadrao.EditaClassificacaoContabil(this, null, modoConsulta, classificacao);
        public bool EditaClassificacaoContabil(string titulo, bool modoConsulta, ClassificacaoContabilDTO classificacao) => ViewPadrao.EditaClassificacaoContabil(this, titulo, modoConsulta, classificacao);
        public bool EditaClienteFornecedor(ClienteFornecedorDTO fornecedor, bool modoConsulta) => ViewPadrao.EditaClienteFornecedor(this, fornecedor, modoConsulta);
        public bool EditaUnidadeDeMedida(UnidadeDeMedidaDTO unidade) => ViewPadrao.EditaUnidadeDeMedida(this, unidade);
        public UnidadeDeMedidaDTO SelecionaUnidadeDeMedida(List<UnidadeDeMedidaDTO> unidades) => ViewPadrao.SelecionaUnidadeDeMedida(this, unidades);
        public ContaContabilDTO SelecionaContaContabil(bool b) => ViewPadrao.SelecionaContaContabil(this, b);
        public DateTime? AjustaDataDeVencimento(DateTime vencimento) => ViewPadrao.AjustaDataDeVencimento(this, vencimento);
        public void ApresentaLancamentoContabil(LancamentoContabilDTO lancamento) => ViewPadrao.ApresentaLancamentoContabil(this, lancamento);
        public void ApresentaHistoricoDeTransacoes(string tabela, int idRegistro, string titulo) => ViewPadrao.ApresentaHistoricoDeTransacoes(this, tabela, idRegistro, titulo);
        public void ApresentaDocumentoPdf(string caminhoDoPdf) => ViewPadrao.ApresentaDocumentoPdf(caminhoDoPdf);
        public void ConsultaDocumentosVinculados(string nomeDoArquivo, string origem, int idOrigem) => ViewPadrao.ConsultaDocumentosVinculados(this, nomeDoArquivo, origem, idOrigem);
        public bool EditaArgumentosParaBusca(List<CampoDeBuscaVO> campos, ArgumentosParaBuscaDTO argumentos) => ViewPadrao.EditaArgumentosParaBusca(this, campos, argumentos);
    }
}
