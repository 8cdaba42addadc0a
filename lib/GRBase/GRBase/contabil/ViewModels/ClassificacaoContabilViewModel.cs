/*
 * Wraps a ClassificacaoContabilDTO for editing. Each LinhaVM holds one of the DTO's own Item
 * objects, so grid edits change the DTO directly. Adding or removing a line updates both Itens and
 * Linhas together. The single-value properties read and write only the first line. Because LinhaVM
 * raises no change events, every change ends in Notifica, which resets the list bindings and
 * notifies all properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.selectable;
using Facilities.Caches;
using Facilities.classes;
using GRBase.generico;
using GRBase.viewModel;
using Infra.Type;

namespace GRBase.contabil.ViewModels
{
    // Edits an accounting split: lines of account, cost centre, business unit and value (with its
    // share of the total). The first line is the one the item screens set directly.
    public class ClassificacaoContabilViewModel : VmBase
    {
        private readonly IView view;
        private readonly ClassificacaoContabilDTO classificacao;
        private decimal valor;

        public ClassificacaoContabilViewModel(IView view, bool isModoConsulta, ClassificacaoContabilDTO classificacao)
        {
            this.view = view;
            IsModoConsulta = isModoConsulta;
            // Guarantees at least one item, so primeira's First() never fails. RemoveLinha and
            // SuprimeItensAdicionais keep that rule.
            this.classificacao = classificacao ?? new ClassificacaoContabilDTO();
            this.classificacao.Itens ??= new List<ClassificacaoContabilDTO.Item>();
            if (this.classificacao.Itens.Count == 0)
                this.classificacao.Itens.Add(new ClassificacaoContabilDTO.Item());
            // The total starts from the DTO's ValorTotal. Only the Valor setter and Distribui
            // change it afterwards.
            valor = this.classificacao.ValorTotal;
            Linhas = new ExtendedBindingList<LinhaVM>(this.classificacao.Itens.Select(i => new LinhaVM(this, i)));
        }

        public bool IsModoConsulta { get; }

        public ClassificacaoContabilDTO Classificacao => classificacao;

        // The lines, for the classification dialog's grid.
        public ExtendedBindingList<LinhaVM> Linhas { get; }

        private LinhaVM primeira => Linhas.First();

        // The total the lines must add up to; a new total is spread over the lines.
        public decimal Valor
        {
            get => valor;
            set
            {
                valor = value;
                // The spread itself is done by the DTO's RedistribuiValores.
                classificacao.RedistribuiValores(value);
                Notifica();
            }
        }

        public int? IdContaContabil
        {
            get => primeira.IdContaContabil;
            // IsCentroDeCustosVisivel depends on the first line's account, so it is notified as
            // well.
            set { primeira.IdContaContabil = value; notify(nameof(IdContaContabil)); notify(nameof(IsCentroDeCustosVisivel)); }
        }

        public int? IdCentroDeCustos
        {
            get => primeira.IdCentroDeCustos;
            set { primeira.IdCentroDeCustos = value; notify(nameof(IdCentroDeCustos)); }
        }

        public int? IdUnidadeDeNegocio
        {
            get => primeira.IdUnidadeDeNegocio;
            set { primeira.IdUnidadeDeNegocio = value; notify(nameof(IdUnidadeDeNegocio)); }
        }

        /// <summary>
        /// All lines share one rural property: AdicionaLinha copies it from the first line, and
        /// selecting or unlinking sets it on every item.
        /// </summary>
        public int? IdImovelRural => primeira.Item.IdImovelRural;

        /// <summary>
        /// Filled only by SelecionaImovelRural. An id loaded from the DTO starts with no name, and
        /// the view then shows the id.
        /// </summary>
        public string NomeDoImovelRural { get; private set; }

        // A cost centre is asked for when the first line's account requires one.
        public bool IsCentroDeCustosVisivel => Cache.ContaContabilCache.ConsultaContaPorId(primeira.IdContaContabil)?.ExigeCentroDeCustos ?? false;

        public bool IsUnidadeDeNegocioVisivel => Cache.ContaContabilCache.ConsultaContaPorId(primeira.IdContaContabil)?.ExigeUnidadeDeNegocios ?? false;

        /// <summary>
        /// Total 100 with lines of 60 and 30 gives 10. Lines adding up to more than the total give
        /// a negative difference.
        /// </summary>
        public decimal Diferenca => Valor - Linhas.Sum(l => l.Valor);

        public void AdicionaLinha()
        {
            var item = new ClassificacaoContabilDTO.Item { IdImovelRural = primeira.Item.IdImovelRural };
            classificacao.Itens.Add(item);
            Linhas.Add(new LinhaVM(this, item));
            Notifica();
        }

        public void RemoveLinha(int indice)
        {
            // Never removes the last line. Out-of-range indexes are ignored.
            if (Linhas.Count <= 1 || indice < 0 || indice >= Linhas.Count) return;
            classificacao.Itens.Remove(Linhas[indice].Item);
            Linhas.RemoveAt(indice);
            Notifica();
        }

        // Keeps only the first line, which takes the whole value.
        public void SuprimeItensAdicionais()
        {
            if (Linhas.Count <= 1) return;
            while (Linhas.Count > 1)
            {
                classificacao.Itens.Remove(Linhas[1].Item);
                Linhas.RemoveAt(1);
            }
            // The single remaining line takes the whole total.
            primeira.Item.Valor = valor;
            Notifica();
        }

        // Spreads valor over the lines in proportion to their values (equally when they are all zero).
        public void Distribui(decimal valor)
        {
            Valor = valor;
        }

        public void SelecionaImovelRural()
        {
            try
            {
                // showDefaultCursor runs again in finally, so the cursor is reset even when the
                // call fails.
                view.showWaitCursor();
                var imoveis = WebserviceClients.Services.Imobilizado.ListaImoveisHabilitadosParaLancamentos(Login.SessionId, classificacao.IdEmpresa);
                view.showDefaultCursor();
                var opcoes = new ExtendedSelectableListFactory().Create(imoveis?.Itens ?? new List<ImoveisRuraisDTO.Item>(), null);
                var imovel = view.SelecionaItem("Selecione o imóvel", primeira.Item.IdImovelRural, opcoes);
                // A cancelled selection changes nothing.
                if (imovel == null) return;
                foreach (var item in classificacao.Itens) item.IdImovelRural = imovel.Id;
                NomeDoImovelRural = imovel.Caption;
                Notifica();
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

        public void DesvinculaImovelRural()
        {
            foreach (var item in classificacao.Itens) item.IdImovelRural = null;
            NomeDoImovelRural = null;
            Notifica();
        }

        public void Notifica()
        {
            // LinhaVM does not report changes, so the list is reset to make the grid reread
            // derived columns such as names and percentages.
            Linhas.ResetBindings();
            NotifyAll();
        }

        // A line of the split as the dialog's grid shows it.
        public class LinhaVM
        {
            /// <summary>
            /// Gives Percentual access to the split's current total.
            /// </summary>
            private readonly ClassificacaoContabilViewModel dono;

            public LinhaVM(ClassificacaoContabilViewModel dono, ClassificacaoContabilDTO.Item item)
            {
                this.dono = dono;
                Item = item;
            }

            internal ClassificacaoContabilDTO.Item Item { get; }

            public int? IdContaContabil { get => Item.IdContaContabil; set => Item.IdContaContabil = value; }

            public int? CodigoDaContaContabil
            {
                get => conta?.CodigoReduzido;
                set
                {
                    if (value == null) { Item.IdContaContabil = null; return; }
                    // An unknown reduced code throws. The view's grid DataError handler shows this
                    // message.
                    Item.IdContaContabil = (Cache.ContaContabilCache.ConsultaContaPorCodigo(value.Value) ?? throw new Exception("Conta contábil não cadastrada!")).Id;
                }
            }

            public string NomeDaContaContabil => conta?.Nome;

            private ContaContabilDTO conta => Cache.ContaContabilCache.ConsultaContaPorId(Item.IdContaContabil);

            public int? IdCentroDeCustos { get => Item.IdCentroDeCustos; set => Item.IdCentroDeCustos = value; }

            public string NomeDoCentroDeCustos => CacheLocal.CentrosDeCustos.FirstOrDefault(c => c.Id == Item.IdCentroDeCustos)?.Nome;

            public int? IdUnidadeDeNegocio { get => Item.IdUnidadeDeNegocio; set => Item.IdUnidadeDeNegocio = value; }

            public string NomeDaUnidadeDeNegocio => Cache.UnidadeDeNegocioCache.Consulta(Item.IdUnidadeDeNegocio)?.Nome;

            /// <summary>
            /// Values are stored rounded to cents, whether they are typed or set through
            /// Percentual.
            /// </summary>
            public decimal Valor { get => Item.Valor; set => Item.Valor = decimal.Round(value, 2); }

            // Share of the split's total, in percent; setting it sets the value from the total.
            public decimal Percentual
            {
                // Total 200 and item 50 give 25.0000. Setting 33.3333 stores round(66.66666, 2) =
                // 66.67. With a zero total the share reads 0, and setting it stores 0.
                get => dono.Valor == 0 ? 0 : decimal.Round(Item.Valor * 100 / dono.Valor, 4);
                set => Item.Valor = decimal.Round(dono.Valor * value / 100, 2);
            }
        }
    }
}
