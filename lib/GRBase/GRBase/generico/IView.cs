/*
 * The window operations shared by GenericFormChild and GenericFormModal, both of which forward
 * them to ViewPadrao: cursor, messages, confirmation, closing, and the common pick, edit and
 * display dialogs.
 */
using System;
using System.Collections.Generic;
using Constants.VO;
using DataTransfer.DTO;
using Domain.selectable;

namespace GRBase.generico
{
    public interface IView
    {
        void showWaitCursor();
        void showDefaultCursor();
        void showMessage(Exception ex);
        void showMessage(string mensagem);
        void showInfo(string mensagem);
        /// <summary>
        /// In both implementations, true only when the user answers Yes.
        /// </summary>
        bool Confirma(string pergunta);
        /// <summary>
        /// Sets DialogResult to OK when ok is true, otherwise to Cancel, then closes the window.
        /// </summary>
        void Fecha(bool ok);
        void AtribuiPermissoes();
        /// <summary>
        /// Returns null when the selection is cancelled.
        /// </summary>
        SelectableItem SelecionaItem(string titulo, ExtendedSelectableList itens);
        SelectableItem SelecionaItem(string titulo, int? idItemPadrao, ExtendedSelectableList itens, bool b1 = false, bool b2 = false);
        bool SelecionaOpcoesDeAutoFiltro(SelectableList opcoes);
        /// <summary>
        /// True only when confirmed. Only then are the period's dates changed, and the dialog
        /// refuses spans longer than maximoDeDias.
        /// </summary>
        bool EditaPeriodo(PeriodoDTO periodo, int maximoDeDias);
        bool EditaClassificacaoContabil(bool modoConsulta, ClassificacaoContabilDTO classificacao);
        bool EditaClassificacaoContabil(string titulo, bool modoConsulta, ClassificacaoContabilDTO classificacao);
        bool EditaClienteFornecedor(ClienteFornecedorDTO fornecedor, bool modoConsulta);
        bool EditaUnidadeDeMedida(UnidadeDeMedidaDTO unidade);
        UnidadeDeMedidaDTO SelecionaUnidadeDeMedida(List<UnidadeDeMedidaDTO> unidades);
        ContaContabilDTO SelecionaContaContabil(bool b);
        DateTime? AjustaDataDeVencimento(DateTime vencimento);
        void ApresentaLancamentoContabil(LancamentoContabilDTO lancamento);
        void ApresentaHistoricoDeTransacoes(string tabela, int idRegistro, string titulo);
        void ApresentaDocumentoPdf(string caminhoDoPdf);
        void ConsultaDocumentosVinculados(string nomeDoArquivo, string origem, int idOrigem);
        bool EditaArgumentosParaBusca(List<CampoDeBuscaVO> campos, ArgumentosParaBuscaDTO argumentos);
    }
}
