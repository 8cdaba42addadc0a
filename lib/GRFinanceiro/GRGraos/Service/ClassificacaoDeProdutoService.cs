/*
 * Works on the table and classification DTOs given to the constructor. CalculaDescontos writes the
 * base quantity into every item and the summed discount into the classification, changing both in
 * place.
 */
using System.Linq;
using DataTransfer.DTO;

namespace GRGraos.Service
{
    // Grain grading: each variable of the table discounts its percentage of the graded quantity;
    // the classification's discount is their sum.
    public class ClassificacaoDeProdutoService
    {
        private readonly TabelaDeClassificacaoDeGraosDTO tabela;
        private readonly ClassificacaoDeProdutoDTO classificacao;

        public ClassificacaoDeProdutoService(TabelaDeClassificacaoDeGraosDTO tabela, ClassificacaoDeProdutoDTO classificacao)
        {
            this.tabela = tabela;
            this.classificacao = classificacao;
        }

        public void CalculaDescontos()
        {
            // A null base quantity counts as 0, which makes every discount 0.
            var quantidadeBase = classificacao.QuantidadeBase ?? 0;
            // A table with a null variable list applies no filter, so every item counts.
            var variaveis = tabela.Variaveis?.Select(v => v.Id).ToList();
            decimal total = 0;
            foreach (var item in classificacao.Itens ?? Enumerable.Empty<ClassificacaoDeProdutoDTO.Item>())
            {
                // Set before the filter, so items whose variable is not in the table still receive
                // the base quantity.
                item.QuantidadeBase = quantidadeBase;
                if (variaveis != null && !variaveis.Contains(item.IdVariavel)) continue;
                // Each item is rounded to whole units before summing. For example, 30,000 at 1.25%
                // gives 375, and 1,234 at 0.5% gives 6.17, which rounds to 6.
                total += decimal.Round(quantidadeBase * item.PercentagemDesconto / 100, 0);
            }
            classificacao.QuantidadeDesconto = total;
        }
    }
}
