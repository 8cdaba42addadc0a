/*
 * Edits an incoming-invoice filter DTO in place. The constructor maps the DTO onto the date
 * pickers and two selection controls, which list the cached companies ordered by name and the
 * suppliers ordered by trade name. Only OK writes anything back, so a cancelled dialog leaves the
 * caller's DTO as it was.
 */
using System;
using System.Linq;
using System.Windows;
using DataTransfer.DTO;
using Facilities.Caches;

namespace ValnoVia.Views
{
    /// <summary>
    /// Edits the incoming-invoice filter in place: the period, the companies and the suppliers. DialogResult is true on OK.
    /// </summary>
    public partial class FiltroDeNotasFiscaisDeEntradaView : Window
    {
        /// <summary>
        /// The caller's own instance; OK writes into it rather than returning a new filter.
        /// </summary>
        private readonly FiltroDeNotasFiscaisDeEntradaDTO filtro;

        public FiltroDeNotasFiscaisDeEntradaView(FiltroDeNotasFiscaisDeEntradaDTO filtro)
        {
            InitializeComponent();
            this.filtro = filtro;
            // DateTime.MinValue in the DTO means no bound and shows as an empty picker; btOk_Click
            // turns an empty picker back into MinValue.
            dpDataInicial.SelectedDate = filtro.Periodo == null || filtro.Periodo.DataInicial == DateTime.MinValue ? (DateTime?)null : filtro.Periodo.DataInicial;
            dpDataFinal.SelectedDate = filtro.Periodo == null || filtro.Periodo.DataFinal == DateTime.MinValue ? (DateTime?)null : filtro.Periodo.DataFinal;
            selecaoDeEmpresas.ViewModel.Empresas = Cache.EmpresaCache.Empresas.OrderBy(e => e.Nome).ToList();
            selecaoDeEmpresas.ViewModel.IdsSelecionados = filtro.IdsEmpresas;
            selecaoDeFornecedores.ViewModel.ClientesFornecedores = Cache.ClienteFornecedorCache.Fornecedores.OrderBy(f => f.NomeFantasia).ToList();
            selecaoDeFornecedores.ViewModel.IdsSelecionados = filtro.IdsFornecedores;
        }

        // None or all of a list selected means no restriction, as in the list's own filter.
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            filtro.Periodo = new BasicPeriodoDTO(dpDataInicial.SelectedDate ?? DateTime.MinValue, dpDataFinal.SelectedDate ?? DateTime.MinValue);
            // ToList takes a new list, so later changes to the selection control do not alter the
            // filter.
            filtro.IdsEmpresas = selecaoDeEmpresas.ViewModel.IdsSelecionados.ToList();
            // With 5 companies listed, selecting 3 gives true, while selecting 0 or 5 gives false.
            filtro.IsFiltrarEmpresas = filtro.IdsEmpresas.Any() && filtro.IdsEmpresas.Count != selecaoDeEmpresas.ViewModel.Empresas.Count;
            filtro.IdsFornecedores = selecaoDeFornecedores.ViewModel.IdsSelecionados.ToList();
            filtro.IsFiltrarFornecedores = filtro.IdsFornecedores.Any() && filtro.IdsFornecedores.Count != selecaoDeFornecedores.ViewModel.ClientesFornecedores.Count;
            DialogResult = true;
        }
    }
}
