/*
 * Loads the measurements of one purchase order from the REST store, wraps each in a row model, and
 * adds a computed summary row at the end. The view can then open one row or delete a selection.
 * Rows are addressed by grid index, and the summary row is recognised by its null Id, so the index
 * helper leaves it out. Every deletion attempt ends with a full reload, which also rebuilds the
 * summary. The constructor loads straight away, so the view must already handle cursor and message
 * calls when the view model is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using Facilities.classes;
using GRBase.viewModel;
using Infra.Type;
using ValnoVia.Interfaces;
using WebserviceClients.Rest;

namespace ValnoVia.ViewModels
{
    /// <summary>
    /// The measurements of a service order ("012 - Consulta de medições"), in the store's order, with a summary row last.
    /// </summary>
    public class MedicoesDeServicosViewModel : VmBase
    {
        // Deleting measurements: the code names no number for it; this one is outside those it uses.
        public const int PermissaoDeExclusaoDeMedicoes = 1306;

        /// <summary>
        /// Receives the cursor, message, confirmation and editing calls; it is used from the
        /// constructor onwards.
        /// </summary>
        private readonly IMedicoesDeServicosView view;
        /// <summary>
        /// Only its IdOrdem is read, as the key for the list request.
        /// </summary>
        private readonly OrdemDeCompraDTO ordem;

        /// <summary>
        /// Replaced as a whole on each successful load, so the summary is always the last element;
        /// a failed load leaves the previous contents in place.
        /// </summary>
        public ExtendedBindingList<MedicaoVM> Medicoes { get; } = new ExtendedBindingList<MedicaoVM>();

        /// <summary>
        /// Read from Login on every access, so it follows the current user rather than the one at
        /// construction.
        /// </summary>
        public bool IsExclusaoPermitida => Login.PodeAcessar(PermissaoDeExclusaoDeMedicoes);

        public MedicoesDeServicosViewModel(IMedicoesDeServicosView view, OrdemDeCompraDTO ordem)
        {
            this.view = view;
            this.ordem = ordem;
            carregaMedicoes();
        }

        private void carregaMedicoes()
        {
            try
            {
                view.showWaitCursor();
                // ToList materialises the rows before Sumario runs, so the summary is computed
                // over the same MedicaoVM objects that are shown.
                var medicoes = RestClient.Get<List<MedicaoDeServicoDTO>>("ComprasAPI/MedicoesDeServicos/ListaMedicoesDaOrdem", ordem.IdOrdem)
                    .Select(m => new MedicaoVM(m)).ToList();
                // For example, three measurements give four rows, and index 3 is the summary.
                Medicoes.Replace(medicoes.Concat(new[] { MedicaoVM.Sumario(medicoes) }));
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
            finally
            {
                view.showDefaultCursor();
            }
        }

        // The Delete key reaches here even with the button disabled, so the permission is checked here too.
        public void ExcluiMedicoes(IEnumerable<int> indices)
        {
            // An empty selection, or one holding only the summary row, returns here before the
            // permission check, so it shows no message at all.
            var selecionadas = medicoesEm(indices);
            if (selecionadas.Count == 0)
                return;
            if (!IsExclusaoPermitida)
            {
                view.showMessage("Você não tem permissão para excluir medições!");
                return;
            }
            // One row gets the singular wording; two or more get the plural with the count, for
            // example "das 3 medições".
            if (!view.Confirma(selecionadas.Count == 1 ? "Confirma a exclusão da medição selecionada?" : $"Confirma a exclusão das {selecionadas.Count} medições selecionadas?"))
                return;
            try
            {
                // Value cannot be reached with a null Id, because medicoesEm drops the rows
                // without one.
                RestClient.Post("ComprasAPI/MedicoesDeServicos/ExcluiMedicoes", selecionadas.Select(m => m.Id.Value).ToList());
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
            // Runs whether or not the post failed, so the grid reflects what the store now holds.
            carregaMedicoes();
        }

        public void ConsultaMedicao(IEnumerable<int> indices)
        {
            // Only the first valid index, in the order given, is opened; a selection of just the
            // summary row opens nothing.
            var medicao = medicoesEm(indices).FirstOrDefault();
            if (medicao != null)
                view.EditaMedicao(medicao.Medicao);
        }

        // The selected rows other than the summary row.
        private List<MedicaoVM> medicoesEm(IEnumerable<int> indices)
        {
            // Negative and past-the-end indices are dropped silently, and duplicate indices are
            // kept. For example, {0, 0, 9} on a four-row list yields row 0 twice.
            return indices.Where(i => i >= 0 && i < Medicoes.Count).Select(i => Medicoes[i]).Where(m => m.Id != null).ToList();
        }

        /// <summary>
        /// One grid row. It is built either from a DTO or, for the summary, through the
        /// parameterless constructor, which leaves Medicao and Id null.
        /// </summary>
        public class MedicaoVM
        {
            internal MedicaoDeServicoDTO Medicao { get; }

            public int? Id { get; private set; }
            public DateTime? DataDeRealizacao { get; private set; }
            public string DiscriminacaoDoServico { get; private set; }
            public string SituacaoDaAprovacao { get; private set; }
            public decimal? QuantidadeMedida { get; private set; }
            public string AbreviaturaDaUnidadeDeMedida { get; private set; }
            public decimal? ValorTotal { get; private set; }
            /// <summary>
            /// For the summary row Medicao is null, so it counts as neither cancelled, pending nor
            /// refused.
            /// </summary>
            public bool IsCancelada => Medicao?.IsCancelada ?? false;
            /// <summary>
            /// Cancellation takes precedence, so a cancelled measurement is never pending or
            /// refused, whatever its approval code.
            /// </summary>
            public bool IsPendente => !IsCancelada && Medicao?.IdSituacaoDaAprovacao == SituacaoDeAprovacaoVO.Pendente.Codigo;
            public bool IsIndeferida => !IsCancelada && Medicao?.IdSituacaoDaAprovacao == SituacaoDeAprovacaoVO.Indeferida.Codigo;

            public MedicaoVM() { }

            public MedicaoVM(MedicaoDeServicoDTO medicao)
            {
                Medicao = medicao;
                Id = medicao.Id;
                DataDeRealizacao = medicao.DataDeRealizacao;
                DiscriminacaoDoServico = medicao.DiscriminacaoDoServico;
                // An approval code that SituacaoDeAprovacaoVO does not resolve leaves the status
                // text null.
                SituacaoDaAprovacao = medicao.IsCancelada ? "Cancelada" : SituacaoDeAprovacaoVO.Situacao(medicao.IdSituacaoDaAprovacao)?.Nome;
                QuantidadeMedida = medicao.QuantidadeMedida;
                AbreviaturaDaUnidadeDeMedida = medicao.AbreviaturaDaUnidadeDeMedida;
                ValorTotal = medicao.ValorTotal;
            }

            // Totals of the measurements that still count (pending or approved); the quantity only when they share one unit.
            public static MedicaoVM Sumario(IEnumerable<MedicaoVM> medicoes)
            {
                // Pending and approved rows remain, along with any other non-cancelled status that
                // is not refused.
                var validas = medicoes.Where(m => !m.IsCancelada && !m.IsIndeferida).ToList();
                // Distinct counts a null unit as a value of its own, so one row without a unit
                // mixed with rows in "m" gives two units.
                var unidades = validas.Select(m => m.AbreviaturaDaUnidadeDeMedida).Distinct().ToList();
                // For example, valid rows of 10 m and 5 m give a quantity of 15 in m; if one of
                // them were in kg, both fields would be null. A null ValorTotal adds 0, and with
                // no valid rows the value is 0 and the quantity null.
                return new MedicaoVM
                {
                    DiscriminacaoDoServico = "Total das medições pendentes e aprovadas",
                    QuantidadeMedida = unidades.Count == 1 ? validas.Sum(m => m.QuantidadeMedida) : null,
                    AbreviaturaDaUnidadeDeMedida = unidades.Count == 1 ? unidades[0] : null,
                    ValorTotal = validas.Sum(m => m.ValorTotal ?? 0)
                };
            }
        }
    }
}
