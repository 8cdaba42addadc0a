using GRBase.contabil.ViewModels;
using GRBase.generico;

namespace ValnoVia.Views
{
    // The item and freight dialogs edit their accounting split in the base forms' classification dialog, on a copy whose
    // lines are then written back through the split's view model, so that its lines keep pointing at the split's items.
    internal static class EdicaoDaClassificacaoContabil
    {
        public static bool Edita(IView view, ClassificacaoContabilViewModel classificacaoViewModel, bool isModoConsulta)
        {
            var classificacao = classificacaoViewModel.Classificacao;
            var copia = classificacao.Clona();
            if (!view.EditaClassificacaoContabil(isModoConsulta, copia) || isModoConsulta) return false;
            while (classificacaoViewModel.Linhas.Count < copia.Itens.Count) classificacaoViewModel.AdicionaLinha();
            while (classificacaoViewModel.Linhas.Count > copia.Itens.Count && classificacaoViewModel.Linhas.Count > 1)
                classificacaoViewModel.RemoveLinha(classificacaoViewModel.Linhas.Count - 1);
            for (var i = 0; i < copia.Itens.Count && i < classificacao.Itens.Count; i++)
            {
                var origem = copia.Itens[i];
                var destino = classificacao.Itens[i];
                destino.IdContaContabil = origem.IdContaContabil;
                destino.IdCentroDeCustos = origem.IdCentroDeCustos;
                destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
                destino.IdImovelRural = origem.IdImovelRural;
                destino.IdClienteFornecedor = origem.IdClienteFornecedor;
                destino.Valor = origem.Valor;
            }
            classificacaoViewModel.Notifica();
            return true;
        }
    }
}
