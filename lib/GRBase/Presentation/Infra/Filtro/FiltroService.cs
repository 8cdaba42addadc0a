using System.Collections.Generic;
using Domain.selectable;
using Domain.service;

namespace Presentation.Infra.Filtro
{
    // Column auto-filter over a copy of the data: each property's options keep or exclude the rows
    // with that value (the rule of Domain.service.FilterManager).
    public class FiltroService<T>
    {
        private readonly FilterManager<T> filtro = new FilterManager<T>();

        public IEnumerable<T> FilteredData => filtro.FilteredData;

        public SelectableList GetOptions(string nomeDaPropriedade) => filtro.GetOptions(nomeDaPropriedade);

        public void ApplyFilters() => filtro.ApplyFilters();

        public bool IsFiltered(string nomeDaPropriedade) => filtro.IsFiltered(nomeDaPropriedade);

        public void ReplaceOriginalData(IEnumerable<T> dados) => filtro.ReplaceOriginalData(dados);
    }
}
