/*
 * Presents one purchase order for viewing or editing. Header text is derived from the DTO, an item
 * list is bound over the order's own item list, and the budget checks are fetched lazily. Editing
 * an item works on a JSON copy; once the edit is confirmed, the copy replaces the line, the order
 * total is recomputed from the items, and the cached budget checks are cleared so the next read
 * posts the updated order. Printing fetches the currency from the store and the company from the
 * cache before rendering and opening a PDF.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;
using Facilities.Caches;
using GRBase.viewModel;
using Newtonsoft.Json;
using PdfUtility;
using ValnoVia.Interfaces;
using ValnoVia.Writers;
using WebserviceClients.Rest;

namespace ValnoVia.ViewModels
{
    public class OrdemDeCompraViewModel : VmBase
    {
        private readonly IOrdemDeCompraView view;

        public OrdemDeCompraViewModel(IOrdemDeCompraView view, OrdemDeCompraDTO ordem, bool isModoConsulta)
        {
            this.view = view;
            Ordem = ordem;
            IsModoConsulta = isModoConsulta;
            // BindingList wraps the list it is given, so every change made through Itens also
            // lands in Ordem.Itens; the null case needs a real list to wrap.
            if (ordem.Itens == null) ordem.Itens = new List<OrdemDeCompraDTO.Item>();
            Itens = new BindingList<OrdemDeCompraDTO.Item>(ordem.Itens);
        }

        public OrdemDeCompraDTO Ordem { get; }
        public bool IsModoConsulta { get; }
        public BindingList<OrdemDeCompraDTO.Item> Itens { get; }
        // Read from the store the first time the budget checks are shown, and again after an item changes.
        public IEnumerable VerificacoesOrcamentarias
        {
            get
            {
                try
                {
                    // Only a successful result is kept. After a failure nothing is cached, so the
                    // next read posts again, and this read returns an empty list.
                    return verificacoesOrcamentarias ?? (verificacoesOrcamentarias = RestClient.Post<List<VerificacaoOrcamentariaDTO>>("ComprasAPI/OrdensDeCompras/VerificacoesOrcamentarias", Ordem));
                }
                catch (Exception ex)
                {
                    view.showMessage(ex);
                    return new List<VerificacaoOrcamentariaDTO>();
                }
            }
        }
        private List<VerificacaoOrcamentariaDTO> verificacoesOrcamentarias;
        public string Titulo => string.Format("Ordem de compra {0}", Ordem.IdOrdem);
        public string NomeDaEmpresa => Ordem.Empresa?.RazaoSocial;
        public string NomeDoFornecedor => Ordem.Fornecedor?.Nome;
        public string SituacaoDaAprovacao => Ordem.Aprovacao == null ? "Pendente de aprovação" : string.Format("Aprovada por {0} em {1:dd/MM/yyyy}", Ordem.Aprovacao.NomeDoAprovador, Ordem.Aprovacao.Data);
        /// <summary>
        /// Street, number and complement are joined with spaces, then joined with district, city
        /// and state using " - ". Blank parts are skipped at both levels, so an address with only a
        /// city and a state gives just those two joined by " - ".
        /// </summary>
        public string EnderecoDeEntrega => Ordem.EnderecoDeEntrega == null ? null : string.Join(" - ", new[] { string.Join(" ", new[] { Ordem.EnderecoDeEntrega.Logradouro, Ordem.EnderecoDeEntrega.Numero, Ordem.EnderecoDeEntrega.Complemento }.Where(s => !string.IsNullOrWhiteSpace(s))), Ordem.EnderecoDeEntrega.Bairro, Ordem.EnderecoDeEntrega.Cidade, Ordem.EnderecoDeEntrega.Estado }.Where(s => !string.IsNullOrWhiteSpace(s)));
        public string PrazoDeEntrega => Ordem.PrazoDeEntrega;
        public string CondicaoDePagamento => Ordem.CondicaoDePagamento;
        public string Observacoes => Ordem.Observacoes;
        public decimal Desconto => Ordem.Desconto;
        public decimal Total => Ordem.Total;

        public void EditaItem(int indice)
        {
            try
            {
                // Out-of-range indices, including -1 for no selection, are ignored without a
                // message.
                if (indice < 0 || indice >= Itens.Count) return;
                if (IsModoConsulta)
                {
                    // In consultation mode the order's own item is passed, flagged read-only, and
                    // the view's answer is not used.
                    view.EditaItem(Ordem, Itens[indice], true);
                    return;
                }

                // The item view edits a copy, so cancelling it leaves the order's line untouched.
                var item = JsonConvert.DeserializeObject<OrdemDeCompraDTO.Item>(JsonConvert.SerializeObject(Itens[indice]));
                // False means the user cancelled, so neither the line nor the total changes.
                if (!view.EditaItem(Ordem, item, false)) return;
                // Assigning through the BindingList raises ListChanged for the grid and also
                // writes into Ordem.Itens.
                Itens[indice] = item;
                // The total becomes the sum of the items' ValorDaCompra, replacing the value the
                // store sent.
                Ordem.Total = Itens.Sum(i => i.ValorDaCompra);
                notify(nameof(Total));
                // The cache is cleared before the notification so that the binding's re-read goes
                // through the getter and posts the edited order.
                verificacoesOrcamentarias = null;
                notify(nameof(VerificacoesOrcamentarias));
            }
            catch (Exception ex)
            {
                view.showMessage(ex);
            }
        }

        public void Imprime()
        {
            try
            {
                view.showWaitCursor();
                var moeda = RestClient.Get<MoedaDTO>("ComprasAPI/OrdensDeCompras/Moeda", Ordem.IdOrdem);
                var empresa = Cache.EmpresaCache.Consulta(Ordem.Empresa.Id);
                // The PDF bytes go through FileWriter to a file, which PdfViewer then opens; any
                // failure along the way only shows a message.
                PdfViewer.View(FileWriter.Write(OrdemDeCompraPdfWriter.Write(Ordem, moeda, empresa)));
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

        public void Finaliza()
        {
            // Closes with true only in editing mode, so the caller can tell that the order may
            // have changed.
            view.Fecha(!IsModoConsulta);
        }
    }
}
