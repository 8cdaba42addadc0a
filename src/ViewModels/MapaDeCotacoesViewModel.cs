/*
 * Lets users edit quotation maps, one tab per map, where each map pairs a list of products with up
 * to six suppliers and each supplier's price and selection per product. MapaDeCotacoesViewModel
 * holds the open maps and runs every user action through executa, which turns any thrown Exception
 * into an error message, so throwing is how validation stops an action. Each MapaVM wraps one
 * MapaDeCotacoesDTO loaded over RestClient, and each CotacaoVM row wraps one of that DTO's
 * CotacaoDTO entries, so edits write straight into the DTO. Suppliers sit in slots by list
 * position (0 to 5), while prices are keyed by supplier id, so they follow the supplier when the
 * slots shift. Saving posts the DTO and reloads it through carrega, which replaces Mapa and every
 * row; code holding older objects must read them again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using DataTransfer.DTO;
using Facilities.Caches;
using GRBase;
using GRBase.Interfaces;
using GRBase.viewModel;
using Infra.Type;
using PdfUtility;
using ValnoVia.Interfaces;
using ValnoVia.Writers;
using WebserviceClients.Rest;

namespace ValnoVia.ViewModels
{
    /// <summary>
    /// The quotation maps open in the control, one tab each. The view is not an IView: errors and
    /// confirmations go through ViewServices.
    /// </summary>
    public class MapaDeCotacoesViewModel : VmBase
    {
        /// <summary>
        /// The cap matches the six slot properties in MapaVM and CotacaoVM (indices 0 to 5);
        /// AdicionaFornecedores refuses more.
        /// </summary>
        private const int MaximoDeFornecedores = 6;

        private readonly IMapaDeCotacoesView view;
        /// <summary>
        /// Built here rather than passed in; executa shows errors through it, and ExcluiMapa asks
        /// for confirmation through it.
        /// </summary>
        private readonly IViewServices viewServices = new ViewServices();

        public MapaDeCotacoesViewModel(IMapaDeCotacoesView view)
        {
            this.view = view;
            // Read once when the view model is built. It gates AdicionaItensDeEstoque and the
            // requisition check in Salva, and decides whether linking or unlinking a requisition
            // clears the products.
            IsInclusaoDeMapaSemRequisicaoPermitida = Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("PERMITIR_MAPA_DE_COTACOES_SEM_REQUISICAO");
        }

        public ObservableCollection<MapaVM> Mapas { get; } = new ObservableCollection<MapaVM>();

        public bool IsInclusaoDeMapaSemRequisicaoPermitida { get; }

        public void CriaNovoMapa()
        {
            executa(() =>
            {
                // A new map has Id 0, which ExcluiMapa treats as never stored; carrega fills in
                // any list the new DTO leaves null.
                Mapas.Add(new MapaVM(this, new MapaDeCotacoesDTO { DataDeCriacao = DateTime.Today }));
                // The new tab was appended, so its index is Count - 1.
                view.AtivaMapa(Mapas.Count - 1);
            });
        }

        public void AbreMapa()
        {
            executa(() =>
            {
                var id = view.SelecionaMapa();
                // Null means the user picked nothing.
                if (id == null)
                    return;
                // Opening a map that is already in a tab only activates that tab instead of
                // loading a second copy.
                var aberto = Mapas.FirstOrDefault(m => m.Mapa.Id == id);
                if (aberto == null)
                {
                    aberto = new MapaVM(this, RestClient.Get<MapaDeCotacoesDTO>("ComprasAPI/MapasDeCotacoes/Mapa", id.Value));
                    Mapas.Add(aberto);
                }
                // IndexOf covers both the reused tab and the one just appended.
                view.AtivaMapa(Mapas.IndexOf(aberto));
            });
        }

        public void ExcluiMapa(MapaVM mapa)
        {
            executa(() =>
            {
                if (mapa == null)
                    return;
                // A map with Id 0 was never saved, so its tab is dropped without confirmation or a
                // server call.
                if (mapa.Mapa.Id != 0)
                {
                    if (!viewServices.Confirm($"Confirma a exclusão do mapa de cotações {mapa.Mapa.Id}?"))
                        return;
                    RestClient.Post("ComprasAPI/MapasDeCotacoes/Exclui", mapa.Mapa.Id);
                }
                // The tab is removed only after the delete request returns; if the request throws,
                // executa shows the error and the tab stays.
                Mapas.Remove(mapa);
            });
        }

        public void FechaMapa(MapaVM mapa)
        {
            // Not wrapped in executa and asks nothing: unsaved edits are discarded, and a map that
            // is not in the list is ignored by Remove.
            Mapas.Remove(mapa);
        }

        public void AdicionaItensDeEstoque(MapaVM mapa)
        {
            executa(() =>
            {
                if (mapa == null)
                    return;
                if (!IsInclusaoDeMapaSemRequisicaoPermitida)
                    throw new Exception("Os produtos do mapa vêm da requisição de compra vinculada.");
                // Products already on the map are left out of the choices, and the rest are sorted
                // by name.
                var itens = Cache.ItemDeEstoqueCache.ItensAtivos.Where(i => mapa.Cotacoes.All(c => c.Codigo != i.Id)).OrderBy(i => i.Nome).ToList();
                var selecionados = view.SelecionaItensDeEstoque(itens);
                if (selecionados == null)
                    return;
                // The Where is evaluated lazily against the current rows, so a product added
                // earlier in this loop is skipped if the selection holds it again. New rows start
                // with quantity 0.
                foreach (var item in selecionados.Where(i => mapa.Cotacoes.All(c => c.Codigo != i.Id)))
                    mapa.AdicionaCotacao(item, 0);
            });
        }

        public void AdicionaFornecedores(MapaVM mapa)
        {
            executa(() =>
            {
                if (mapa == null)
                    return;
                // The current supplier ids go to the selection dialog together with the active
                // suppliers sorted by name.
                var idsAtuais = mapa.Mapa.Fornecedores.Select(f => f.IdFornecedor).ToList();
                var ids = view.SelecionaFornecedores(Cache.ClienteFornecedorCache.FornecedoresAtivos.OrderBy(f => f.Nome).ToList(), idsAtuais);
                if (ids == null)
                    return;
                // Duplicates are removed before counting, so seven picks with one repeated id
                // count as six and pass.
                ids = ids.Distinct().ToList();
                if (ids.Count > MaximoDeFornecedores)
                    throw new Exception($"O mapa de cotações admite no máximo {MaximoDeFornecedores} fornecedores!");
                // DefineFornecedores throws before changing anything if a supplier with a
                // generated order was left out, so the columns stay as they were.
                mapa.DefineFornecedores(ids);
                // Slots may have been added or shifted, so column visibility is worked out again.
                view.AtribuiVisibilidadeDasColunas();
            });
        }

        /// <summary>
        /// Selects, in each product, the supplier with the lowest price (the first one on a tie), and
        /// only it.
        /// </summary>
        public void DestacaMenoresPrecos(MapaVM mapa)
        {
            executa(() =>
            {
                if (mapa == null)
                    return;
                // Each product is handled on its own; a product with no price ends up with no
                // selection at all.
                foreach (var cotacao in mapa.Cotacoes)
                    cotacao.SelecionaMenorPreco();
            });
        }

        public void RemoveDestaques(MapaVM mapa)
        {
            executa(() =>
            {
                if (mapa == null)
                    return;
                // Clears every selection of every product; prices stay.
                foreach (var cotacao in mapa.Cotacoes)
                    cotacao.RemoveSelecoes();
            });
        }

        public void ExportaParaExcel(MapaVM mapa)
        {
            executa(() =>
            {
                // The writer's result is handed to PdfViewer.View, the same viewer the PDF export
                // uses.
                if (mapa != null)
                    PdfViewer.View(new MapaDeCotacoesExcelWriter().Write(mapa));
            });
        }

        public void ExportaParaPdf(MapaVM mapa)
        {
            executa(() =>
            {
                if (mapa != null)
                    PdfViewer.View(FileWriter.Write(MapaDeCotacoesPdfWriter.GeraPdf(mapa)));
            });
        }

        /// <summary>
        /// Opens the price breakdown of a product for the supplier in the given slot (0 to 5). Read-only
        /// once the supplier has an order generated by this map.
        /// </summary>
        public void DetalhaCotacao(CotacaoVM cotacao, int indiceDoFornecedor)
        {
            executa(() =>
            {
                // A null row or an empty slot ends quietly, because ?. yields null for both.
                var fornecedor = cotacao?.Mapa.Fornecedor(indiceDoFornecedor);
                if (fornecedor == null)
                    return;
                var preco = cotacao.PrecoDoFornecedor(fornecedor.IdFornecedor);
                // Without a stored breakdown, a new one is seeded with the slot's price as both
                // unit value and price (0 when there is none). With one, a copy is edited, so a
                // cancelled dialog leaves the stored breakdown untouched.
                var detalhamento = preco?.Detalhamento == null
                    ? new DetalhamentoDeCotacaoDTO { ValorUnitario = preco?.Preco ?? 0, Preco = preco?.Preco ?? 0 }
                    : copia(preco.Detalhamento);
                // Names are set on the copy every time, so the dialog shows the current product
                // name and supplier nickname.
                detalhamento.NomeDoProduto = cotacao.NomeDoProduto;
                detalhamento.NomeDoFornecedor = fornecedor.NomeFantasia;
                // A supplier that already has a generated order opens read-only, and the result is
                // discarded even when the dialog is confirmed.
                var isModoConsulta = fornecedor.IdOrdemDeCompra != null;
                if (!view.EditaDetalhamentoDeCotacao(detalhamento, isModoConsulta) || isModoConsulta)
                    return;
                // DefineDetalhamento creates the price entry if it is missing and makes the slot's
                // price equal to the breakdown's Preco.
                cotacao.DefineDetalhamento(indiceDoFornecedor, detalhamento);
            });
        }

        /// <summary>
        /// Gives the nested MapaVM access to the dialogs and to the column-visibility refresh.
        /// </summary>
        internal IMapaDeCotacoesView View => view;

        private static DetalhamentoDeCotacaoDTO copia(DetalhamentoDeCotacaoDTO detalhamento)
        {
            // Deep copy through a Newtonsoft.Json round trip; only members the serializer writes
            // carry over.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DetalhamentoDeCotacaoDTO>(Newtonsoft.Json.JsonConvert.SerializeObject(detalhamento));
        }

        /// <summary>
        /// Returns false after showing any exception, and true otherwise, including when acao
        /// returns early on a cancel. When a nested call fails (for example, Salva inside
        /// GeraOrdemDeCompra), the inner call shows the error and returns false, and the outer
        /// action just stops, so the error is shown once.
        /// </summary>
        internal bool executa(Action acao)
        {
            try
            {
                acao();
                return true;
            }
            catch (Exception ex)
            {
                viewServices.ShowError(ex);
                return false;
            }
        }

        /// <summary>
        /// One map (one tab): its date, requisition, suppliers in six slots and one row per product.
        /// </summary>
        public class MapaVM : VmBase
        {
            /// <summary>
            /// The owner supplies executa, the view and the system parameter.
            /// </summary>
            private readonly MapaDeCotacoesViewModel dono;
            /// <summary>
            /// JSON snapshot taken by carrega after null lists are filled; DesfazAlteracoes reloads
            /// it, so undo goes back to the last load or save.
            /// </summary>
            private string original;
            /// <summary>
            /// Kept as text so the user can type freely; it reaches Mapa.DataDeCriacao only when
            /// Salva parses it.
            /// </summary>
            private string dataDeCriacao;

            internal MapaVM(MapaDeCotacoesViewModel dono, MapaDeCotacoesDTO mapa)
            {
                this.dono = dono;
                carrega(mapa);
            }

            /// <summary>
            /// Replaced as a whole by every carrega, so a FornecedorDTO or CotacaoDTO held from
            /// before a reload no longer belongs to the map.
            /// </summary>
            public MapaDeCotacoesDTO Mapa { get; private set; }

            public string DataDeCriacao
            {
                get { return dataDeCriacao; }
                set
                {
                    if (dataDeCriacao == value)
                        return;
                    dataDeCriacao = value;
                    notify();
                }
            }

            public string Titulo => Mapa.Titulo;

            public string Requisicao => Mapa.DescricaoDaRequisicao;

            public ExtendedBindingList<CotacaoVM> Cotacoes { get; } = new ExtendedBindingList<CotacaoVM>();

            /// <summary>
            /// A column shows while its slot holds a supplier: with two suppliers, columns 1 and 2
            /// show and 3 to 6 hide.
            /// </summary>
            public bool IsFornecedor1Visivel => Fornecedor(0) != null;
            public bool IsFornecedor2Visivel => Fornecedor(1) != null;
            public bool IsFornecedor3Visivel => Fornecedor(2) != null;
            public bool IsFornecedor4Visivel => Fornecedor(3) != null;
            public bool IsFornecedor5Visivel => Fornecedor(4) != null;
            public bool IsFornecedor6Visivel => Fornecedor(5) != null;

            /// <summary>
            /// These edit the slot supplier's NomeFantasia in the DTO; an empty slot reads as null
            /// and ignores writes.
            /// </summary>
            public string NomeFornecedor1 { get { return nome(0); } set { defineNome(0, value); } }
            public string NomeFornecedor2 { get { return nome(1); } set { defineNome(1, value); } }
            public string NomeFornecedor3 { get { return nome(2); } set { defineNome(2, value); } }
            public string NomeFornecedor4 { get { return nome(3); } set { defineNome(3, value); } }
            public string NomeFornecedor5 { get { return nome(4); } set { defineNome(4, value); } }
            public string NomeFornecedor6 { get { return nome(5); } set { defineNome(5, value); } }

            internal MapaDeCotacoesDTO.FornecedorDTO Fornecedor(int indice)
            {
                // Any index outside the list, negative ones included, yields null, which every
                // caller treats as an empty slot.
                return indice >= 0 && indice < Mapa.Fornecedores.Count ? Mapa.Fornecedores[indice] : null;
            }

            /// <summary>
            /// Sends the map to the store and reads it back. True when saved.
            /// </summary>
            public bool Salva()
            {
                return dono.executa(() =>
                {
                    // Exact format with the invariant culture: day and month need two digits and
                    // the year four, so a one-digit day is rejected.
                    if (!DateTime.TryParseExact(DataDeCriacao, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var data))
                        throw new Exception("Informe uma data de criação válida (dd/mm/aaaa)!");
                    // Both checks run before anything is sent, so a refused save changes nothing.
                    if (!dono.IsInclusaoDeMapaSemRequisicaoPermitida && Mapa.IdRequisicao == null)
                        throw new Exception("Vincule uma requisição de compra ao mapa!");
                    Mapa.DataDeCriacao = data;
                    // The server returns the map's id, which is new when Id was 0. Reloading by
                    // that id refreshes Id, the suppliers' order links and the undo snapshot.
                    var id = RestClient.Post<int>("ComprasAPI/MapasDeCotacoes/Salva", Mapa);
                    // carrega rebuilds the rows, so CotacaoVM objects held from before are no
                    // longer in Cotacoes.
                    carrega(RestClient.Get<MapaDeCotacoesDTO>("ComprasAPI/MapasDeCotacoes/Mapa", id));
                });
            }

            public void DesfazAlteracoes()
            {
                dono.executa(() =>
                {
                    // Parsing the snapshot gives a fresh DTO, so rows, suppliers and the typed
                    // date all go back to the last loaded state.
                    carrega(Newtonsoft.Json.JsonConvert.DeserializeObject<MapaDeCotacoesDTO>(original));
                    dono.View.AtribuiVisibilidadeDasColunas();
                });
            }

            /// <summary>
            /// Links an approved requisition (one not linked to another map) and brings its products
            /// in with the requested quantities.
            /// </summary>
            public void VinculaRequisicao()
            {
                dono.executa(() =>
                {
                    // The map's own Id is sent; it is 0 for a map never saved.
                    var requisicoes = RestClient.Get<RequisicoesDeComprasProxyDTO>("ComprasAPI/RequisicoesDeCompras/ListaParaCotacao", Mapa.Id);
                    var selecionada = dono.View.SelecionaRequisicaoDeCompra(requisicoes);
                    if (selecionada == null)
                        return;
                    var requisicao = RestClient.Get<RequisicaoDeCompraDTO>("ComprasAPI/RequisicoesDeCompras/Requisicao", selecionada.Id);
                    // When maps need a requisition, the old products are cleared so the map holds
                    // only the requisition's products. Otherwise they stay, and matching ones take
                    // the requisition's quantity.
                    if (!dono.IsInclusaoDeMapaSemRequisicaoPermitida)
                        removeCotacoes();
                    Mapa.IdRequisicao = requisicao.Id;
                    Mapa.DescricaoDaRequisicao = selecionada.Descricao;
                    Mapa.Titulo = requisicao.Titulo;
                    // Requisition items without a stock item are skipped.
                    foreach (var item in requisicao.Itens.Where(i => i.IdItemDeEstoque != null))
                    {
                        var existente = Cotacoes.FirstOrDefault(c => c.Codigo == item.IdItemDeEstoque);
                        // An existing row keeps its prices and selections; only the quantity is
                        // overwritten.
                        if (existente != null)
                            existente.Quantidade = item.Quantidade;
                        else
                            AdicionaCotacao(Cache.ItemDeEstoqueCache.Consulta(item.IdItemDeEstoque) ?? throw new Exception($"Produto {item.NomeDoItem} não encontrado!"), item.Quantidade);
                    }
                    notify(nameof(Requisicao));
                    notify(nameof(Titulo));
                });
            }

            /// <summary>
            /// Unlinks the requisition. Where a map may not go without one, its products go with it.
            /// </summary>
            public void DesvinculaRequisicao()
            {
                // With no linked requisition nothing changes, and no notification is sent.
                if (Mapa.IdRequisicao == null)
                    return;
                Mapa.IdRequisicao = null;
                Mapa.DescricaoDaRequisicao = null;
                Mapa.Titulo = null;
                if (!dono.IsInclusaoDeMapaSemRequisicaoPermitida)
                    removeCotacoes();
                notify(nameof(Requisicao));
                notify(nameof(Titulo));
            }

            public void ExcluiFornecedor(int indice)
            {
                dono.executa(() =>
                {
                    var fornecedor = Fornecedor(indice);
                    if (fornecedor == null)
                        return;
                    // A supplier whose order this map generated cannot leave its slot.
                    if (fornecedor.IdOrdemDeCompra != null)
                        throw new Exception($"O fornecedor {fornecedor.NomeFantasia} tem a ordem de compra {fornecedor.IdOrdemDeCompra} gerada por este mapa e não pode ser retirado!");
                    // The remaining ids keep their slot order, so later suppliers move left:
                    // removing slot 1 from A, B, C leaves B, C, and each price follows its
                    // supplier id.
                    DefineFornecedores(Mapa.Fornecedores.Where(f => f != fornecedor).Select(f => f.IdFornecedor).ToList());
                    dono.View.AtribuiVisibilidadeDasColunas();
                });
            }

            /// <summary>
            /// Saves the map, then opens a new order for the products selected for the supplier at
            /// their quoted prices; the order is stored when the user confirms it.
            /// </summary>
            public void GeraOrdemDeCompra(int indice)
            {
                dono.executa(() =>
                {
                    var fornecedor = Fornecedor(indice);
                    if (fornecedor == null)
                        return;
                    // Each supplier gets at most one order from the map; AlteraOrdemDeCompra
                    // handles an existing one.
                    if (fornecedor.IdOrdemDeCompra != null)
                        throw new Exception($"O fornecedor {fornecedor.NomeFantasia} já tem a ordem de compra {fornecedor.IdOrdemDeCompra} gerada por este mapa. Use Alterar OC.");
                    // Saving first gives the map an Id for salvaOrdem and stores the current
                    // prices; a failed save has already shown its error, so this just stops.
                    if (!Salva())
                        return;
                    // Read again by index, because the save's carrega replaced every
                    // FornecedorDTO.
                    fornecedor = Fornecedor(indice);
                    var cadastro = Cache.ClienteFornecedorCache.Consulta(fornecedor.IdFornecedor);
                    // A supplier missing from the cache leaves the order's supplier fields null
                    // instead of failing.
                    var municipio = cadastro == null ? null : Cache.MunicipioCache.Consulta(cadastro.IdMunicipio);
                    // A null company from the cache fails on the next line, and executa shows the
                    // error.
                    var empresa = Cache.EmpresaCache.Consulta(idDaEmpresa());
                    var ordem = new OrdemDeCompraDTO
                    {
                        TipoDeOrdem = "Materiais",
                        Empresa = new OrdemDeCompraDTO.EmpresaDTO { Id = empresa.Id, RazaoSocial = empresa.RazaoSocial, CnpjCpf = empresa.CnpjCpf, IsPessoaJuridica = !empresa.IsFisica },
                        Fornecedor = new OrdemDeCompraDTO.FornecedorDTO
                        {
                            Nome = cadastro?.Nome,
                            Cnpj = cadastro?.Cnpj,
                            Cpf = cadastro?.Cpf,
                            Logradouro = cadastro?.Logradouro,
                            Bairro = cadastro?.Bairro,
                            Cep = cadastro?.Cep,
                            NomeDoMunicipio = municipio?.Nome,
                            SiglaDoEstado = municipio?.SiglaDoEstado,
                            Telefone = cadastro?.Telefone
                        },
                        InscricaoEstadual = cadastro?.InscricaoEstadual,
                        Itens = itensSelecionados(fornecedor, new List<OrdemDeCompraDTO.Item>())
                    };
                    // The order total is the sum of the items' ValorDaCompra.
                    ordem.Total = ordem.Itens.Sum(i => i.ValorDaCompra);
                    // If the dialog is cancelled, the map stays saved but no order is stored.
                    if (!dono.View.EditaOrdemDeCompra(ordem, false))
                        return;
                    salvaOrdem(fornecedor, ordem);
                });
            }

            /// <summary>
            /// Reopens the supplier's order with its items brought up to the map's current selection
            /// and prices (an item already in the order keeps what was edited in it). An approved order
            /// opens read-only.
            /// </summary>
            public void AlteraOrdemDeCompra(int indice)
            {
                dono.executa(() =>
                {
                    var fornecedor = Fornecedor(indice);
                    if (fornecedor == null)
                        return;
                    if (fornecedor.IdOrdemDeCompra == null)
                        throw new Exception($"O fornecedor {fornecedor.NomeFantasia} não tem ordem de compra gerada por este mapa. Use Gerar OC.");
                    var ordem = RestClient.Get<OrdemDeCompraDTO>("ComprasAPI/OrdensDeCompras/Ordem", fornecedor.IdOrdemDeCompra.Value);
                    // An order with an approval is only shown; the map is not saved, and the order
                    // is neither changed nor stored.
                    var isModoConsulta = ordem.Aprovacao != null;
                    if (isModoConsulta)
                    {
                        dono.View.EditaOrdemDeCompra(ordem, true);
                        return;
                    }
                    // The map is saved only when the order can still be edited.
                    if (!Salva())
                        return;
                    fornecedor = Fornecedor(indice);
                    // Only products still selected for this supplier stay in the order. Items that
                    // match by product are reused, so their other fields survive, but quantity,
                    // price and totals are recomputed.
                    ordem.Itens = itensSelecionados(fornecedor, ordem.Itens ?? new List<OrdemDeCompraDTO.Item>());
                    ordem.Total = ordem.Itens.Sum(i => i.ValorDaCompra);
                    if (!dono.View.EditaOrdemDeCompra(ordem, false))
                        return;
                    salvaOrdem(fornecedor, ordem);
                });
            }

            /// <summary>
            /// The row is appended both to the DTO list and to Cotacoes so the two stay in step.
            /// The unit abbreviation comes from the item's Unidade, or else from the cache by
            /// IdUnidade.
            /// </summary>
            internal void AdicionaCotacao(ItemDeEstoqueDTO item, decimal quantidade)
            {
                var cotacao = new MapaDeCotacoesDTO.CotacaoDTO
                {
                    IdItemDeEstoque = item.Id,
                    NomeDoProduto = item.Nome,
                    AbreviaturaDaUnidadeDeMedida = item.Unidade?.Abreviatura ?? Cache.UnidadeDeMedidaCache.Consulta(item.IdUnidade)?.Abreviatura,
                    Quantidade = quantidade,
                    Precos = new List<MapaDeCotacoesDTO.PrecoDTO>()
                };
                Mapa.Cotacoes.Add(cotacao);
                Cotacoes.Add(new CotacaoVM(this, cotacao));
            }

            internal void RemoveCotacao(CotacaoVM cotacao)
            {
                // Both lists are changed together, the same pairing that AdicionaCotacao keeps.
                Mapa.Cotacoes.Remove(cotacao.Cotacao);
                Cotacoes.Remove(cotacao);
            }

            /// <summary>
            /// The suppliers, in slot order, become the given ones: those kept stay in their order, new
            /// ones go after them, and the prices of those taken out go with them.
            /// </summary>
            internal void DefineFornecedores(List<int> ids)
            {
                // Checked before anything changes, so a refusal leaves suppliers and prices
                // intact.
                var retirado = Mapa.Fornecedores.FirstOrDefault(f => f.IdOrdemDeCompra != null && !ids.Contains(f.IdFornecedor));
                if (retirado != null)
                    throw new Exception($"O fornecedor {retirado.NomeFantasia} tem a ordem de compra {retirado.IdOrdemDeCompra} gerada por este mapa e não pode ser retirado!");
                // Kept suppliers keep their current order, not the order of ids; new ones are
                // appended in ids order. Example: current A, B, C with ids C, D, A gives A, C, D.
                var fornecedores = Mapa.Fornecedores.Where(f => ids.Contains(f.IdFornecedor)).ToList();
                foreach (var id in ids.Where(i => fornecedores.All(f => f.IdFornecedor != i)))
                {
                    // The slot name falls back to Nome when NomeFantasia is blank.
                    var cadastro = Cache.ClienteFornecedorCache.Consulta(id) ?? throw new Exception("Fornecedor não encontrado!");
                    fornecedores.Add(new MapaDeCotacoesDTO.FornecedorDTO
                    {
                        IdFornecedor = id,
                        NomeFantasia = string.IsNullOrWhiteSpace(cadastro.NomeFantasia) ? cadastro.Nome : cadastro.NomeFantasia
                    });
                }
                Mapa.Fornecedores = fornecedores;
                // Prices of removed suppliers are deleted, so a supplier added back later starts
                // with no prices.
                foreach (var cotacao in Mapa.Cotacoes)
                    cotacao.Precos.RemoveAll(p => !ids.Contains(p.IdFornecedor));
                NotifyAll();
                foreach (var cotacao in Cotacoes)
                    cotacao.NotifyAll();
            }

            private void carrega(MapaDeCotacoesDTO mapa)
            {
                // Null lists are replaced so the rest of the code can enumerate without null
                // checks. This runs before the snapshot, so the undo copy has them too.
                mapa.Fornecedores = mapa.Fornecedores ?? new List<MapaDeCotacoesDTO.FornecedorDTO>();
                mapa.Cotacoes = mapa.Cotacoes ?? new List<MapaDeCotacoesDTO.CotacaoDTO>();
                mapa.DocumentosAnexados = mapa.DocumentosAnexados ?? new List<ArquivoDTO>();
                foreach (var cotacao in mapa.Cotacoes)
                    cotacao.Precos = cotacao.Precos ?? new List<MapaDeCotacoesDTO.PrecoDTO>();
                original = Newtonsoft.Json.JsonConvert.SerializeObject(mapa);
                Mapa = mapa;
                // The date text is rebuilt from the DTO, so any unsaved typed date is discarded.
                dataDeCriacao = mapa.DataDeCriacao.ToString("dd/MM/yyyy");
                // Rows are rebuilt over the new DTO's entries.
                Cotacoes.Replace(mapa.Cotacoes.Select(c => new CotacaoVM(this, c)));
                NotifyAll();
            }

            private void removeCotacoes()
            {
                Mapa.Cotacoes.Clear();
                Cotacoes.ClearAll();
            }

            // The company of the linked requisition; without one, the first company of the register.
            private int idDaEmpresa()
            {
                // The requisition is fetched from the server on each call just to read its
                // IdEmpresa.
                if (Mapa.IdRequisicao != null)
                    return RestClient.Get<RequisicaoDeCompraDTO>("ComprasAPI/RequisicoesDeCompras/Requisicao", Mapa.IdRequisicao.Value).IdEmpresa;
                // Picks the active company with the lowest Id; First throws when there is none,
                // and executa shows the error.
                return Cache.EmpresaCache.EmpresasAtivas.OrderBy(e => e.Id).First().Id;
            }

            /// <summary>
            /// Builds order items from the products selected for the supplier, reusing matching
            /// items from atuais.
            /// </summary>
            private List<OrdemDeCompraDTO.Item> itensSelecionados(MapaDeCotacoesDTO.FornecedorDTO fornecedor, List<OrdemDeCompraDTO.Item> atuais)
            {
                var itens = new List<OrdemDeCompraDTO.Item>();
                foreach (var cotacao in Cotacoes)
                {
                    var preco = cotacao.PrecoDoFornecedor(fornecedor.IdFornecedor);
                    // Unselected products, and products without a price entry for this supplier,
                    // are skipped.
                    if (preco == null || !preco.IsSelecionado)
                        continue;
                    // A selected product with no price, or one of zero or less, aborts the whole
                    // order.
                    if (preco.Preco == null || preco.Preco <= 0)
                        throw new Exception($"Informe o preço de {cotacao.NomeDoProduto} para o fornecedor {fornecedor.NomeFantasia}!");
                    // Matched by stock item, so an item already in the order keeps its other
                    // fields, such as destination and discounts.
                    var item = atuais.FirstOrDefault(i => i.IdItemDeEstoque == cotacao.Codigo) ?? new OrdemDeCompraDTO.Item
                    {
                        IdItemDeEstoque = cotacao.Codigo,
                        NomeDoItem = cotacao.NomeDoProduto,
                        Destino = "Estoque",
                        Origens = new List<OrdemDeCompraDTO.OrigemDeItem>(),
                        IdUnidadeDeMedida = Cache.ItemDeEstoqueCache.Consulta(cotacao.Codigo)?.IdUnidade ?? 0,
                        AbreviaturaDaUnidade = cotacao.AbreviaturaDaUnidadeDeMedida
                    };
                    item.Quantidade = cotacao.Quantidade;
                    item.PrecoUnitario = preco.Preco;
                    // Math.Round on decimal rounds half to even: quantity 3 at 2.335 gives 7.005,
                    // which rounds to 7.00.
                    item.ValorBruto = Math.Round(cotacao.Quantidade * preco.Preco.Value, 2);
                    // Discounts are whatever the item already carries, so a reused item keeps its
                    // edited discounts.
                    item.ValorDaCompra = item.ValorBruto - item.Desconto - item.ValorRateioDesconto;
                    // A quantity of 0 gives 0 instead of dividing by zero; 7.00 over 3 gives
                    // 2.3333.
                    item.ValorUnitarioMedio = cotacao.Quantidade == 0 ? 0 : Math.Round(item.ValorDaCompra / cotacao.Quantidade, 4);
                    itens.Add(item);
                }
                // An order with no items is refused.
                if (itens.Count == 0)
                    throw new Exception($"Nenhum produto selecionado para o fornecedor {fornecedor.NomeFantasia}!");
                return itens;
            }

            private void salvaOrdem(MapaDeCotacoesDTO.FornecedorDTO fornecedor, OrdemDeCompraDTO ordem)
            {
                // The map id, supplier id and order go in one request, and the returned value is
                // not used. The map is then reloaded so its slots show what the server stored.
                RestClient.Post<int>("ComprasAPI/MapasDeCotacoes/SalvaOrdemDeCompra", new { IdMapa = Mapa.Id, fornecedor.IdFornecedor, Ordem = ordem });
                carrega(RestClient.Get<MapaDeCotacoesDTO>("ComprasAPI/MapasDeCotacoes/Mapa", Mapa.Id));
            }

            private string nome(int indice) => Fornecedor(indice)?.NomeFantasia;

            private void defineNome(int indice, string valor)
            {
                var fornecedor = Fornecedor(indice);
                if (fornecedor == null || fornecedor.NomeFantasia == valor)
                    return;
                fornecedor.NomeFantasia = valor;
                // The property name comes from the index: index 2 notifies "NomeFornecedor3".
                notify("NomeFornecedor" + (indice + 1));
            }
        }

        /// <summary>
        /// One product of a map. Slot N (1 to 6) is the map's supplier N; a price and a selection
        /// belong to the supplier, so they follow it when the slots move.
        /// </summary>
        public class CotacaoVM : VmBase
        {
            /// <summary>
            /// The row shares its CotacaoDTO with Mapa.Mapa.Cotacoes, so its setters write straight
            /// into the map's DTO.
            /// </summary>
            internal CotacaoVM(MapaVM mapa, MapaDeCotacoesDTO.CotacaoDTO cotacao)
            {
                Mapa = mapa;
                Cotacao = cotacao;
            }

            internal MapaVM Mapa { get; }

            internal MapaDeCotacoesDTO.CotacaoDTO Cotacao { get; }

            public int Codigo => Cotacao.IdItemDeEstoque;

            public string Descricao => Cotacao.NomeDoProduto;

            public string NomeDoProduto => Cotacao.NomeDoProduto;

            public string AbreviaturaDaUnidadeDeMedida => Cotacao.AbreviaturaDaUnidadeDeMedida;

            public decimal Quantidade
            {
                get { return Cotacao.Quantidade; }
                set
                {
                    if (Cotacao.Quantidade == value)
                        return;
                    Cotacao.Quantidade = value;
                    // All properties are notified because QuantidadeN and every ValorTotal depend
                    // on the quantity.
                    NotifyAll();
                }
            }

            /// <summary>
            /// Getters read the price of the slot's supplier. Setting a value creates the price
            /// entry if needed; setting null never creates one.
            /// </summary>
            public decimal? PrecoFornecedor1 { get { return preco(0); } set { definePreco(0, value); } }
            public decimal? PrecoFornecedor2 { get { return preco(1); } set { definePreco(1, value); } }
            public decimal? PrecoFornecedor3 { get { return preco(2); } set { definePreco(2, value); } }
            public decimal? PrecoFornecedor4 { get { return preco(3); } set { definePreco(3, value); } }
            public decimal? PrecoFornecedor5 { get { return preco(4); } set { definePreco(4, value); } }
            public decimal? PrecoFornecedor6 { get { return preco(5); } set { definePreco(5, value); } }

            public bool IsSelecionadoFornecedor1 { get { return isSelecionado(0); } set { defineSelecao(0, value); } }
            public bool IsSelecionadoFornecedor2 { get { return isSelecionado(1); } set { defineSelecao(1, value); } }
            public bool IsSelecionadoFornecedor3 { get { return isSelecionado(2); } set { defineSelecao(2, value); } }
            public bool IsSelecionadoFornecedor4 { get { return isSelecionado(3); } set { defineSelecao(3, value); } }
            public bool IsSelecionadoFornecedor5 { get { return isSelecionado(4); } set { defineSelecao(4, value); } }
            public bool IsSelecionadoFornecedor6 { get { return isSelecionado(5); } set { defineSelecao(5, value); } }

            /// <summary>
            /// Read-only mirrors of PrecoFornecedorN.
            /// </summary>
            public decimal? Preco1 => preco(0);
            public decimal? Preco2 => preco(1);
            public decimal? Preco3 => preco(2);
            public decimal? Preco4 => preco(3);
            public decimal? Preco5 => preco(4);
            public decimal? Preco6 => preco(5);

            /// <summary>
            /// The quantity is shown only in slots that have a price; otherwise it is null.
            /// </summary>
            public decimal? Quantidade1 => quantidade(0);
            public decimal? Quantidade2 => quantidade(1);
            public decimal? Quantidade3 => quantidade(2);
            public decimal? Quantidade4 => quantidade(3);
            public decimal? Quantidade5 => quantidade(4);
            public decimal? Quantidade6 => quantidade(5);

            /// <summary>
            /// Price times quantity rounded to 2 places: 2.335 × 3 gives 7.00, and no price gives
            /// null.
            /// </summary>
            public decimal? ValorTotal1 => valorTotal(preco(0));
            public decimal? ValorTotal2 => valorTotal(preco(1));
            public decimal? ValorTotal3 => valorTotal(preco(2));
            public decimal? ValorTotal4 => valorTotal(preco(3));
            public decimal? ValorTotal5 => valorTotal(preco(4));
            public decimal? ValorTotal6 => valorTotal(preco(5));

            public decimal? ValorTotalAoMenorPreco => valorTotal(menorPreco()?.Preco);

            public void Exclui()
            {
                Mapa.RemoveCotacao(this);
            }

            internal MapaDeCotacoesDTO.PrecoDTO PrecoDoFornecedor(int idFornecedor)
            {
                // The first entry wins; precoDoSlot adds an entry only when none exists for the
                // supplier.
                return Cotacao.Precos.FirstOrDefault(p => p.IdFornecedor == idFornecedor);
            }

            internal void SelecionaMenorPreco()
            {
                var menor = menorPreco();
                foreach (var preco in Cotacao.Precos)
                    preco.IsSelecionado = preco == menor;
                NotifyAll();
            }

            internal void RemoveSelecoes()
            {
                foreach (var preco in Cotacao.Precos)
                    preco.IsSelecionado = false;
                NotifyAll();
            }

            internal void DefineDetalhamento(int indice, DetalhamentoDeCotacaoDTO detalhamento)
            {
                var preco = precoDoSlot(indice, true);
                preco.Preco = detalhamento.Preco;
                preco.Detalhamento = detalhamento;
                NotifyAll();
            }

            // Among the map's suppliers, the lowest price quoted; the first slot wins a tie.
            private MapaDeCotacoesDTO.PrecoDTO menorPreco()
            {
                // Only suppliers currently on the map count. OrderBy keeps the original order on
                // ties, so with slot 1 and slot 3 both at 10, slot 1 wins.
                return Mapa.Mapa.Fornecedores.Select(f => PrecoDoFornecedor(f.IdFornecedor))
                    .Where(p => p?.Preco != null)
                    .OrderBy(p => p.Preco)
                    .FirstOrDefault();
            }

            private MapaDeCotacoesDTO.PrecoDTO precoDoSlot(int indice, bool cria)
            {
                var fornecedor = Mapa.Fornecedor(indice);
                if (fornecedor == null)
                    return null;
                var preco = PrecoDoFornecedor(fornecedor.IdFornecedor);
                // Entries are created only when asked, so reading an empty slot never adds one.
                if (preco == null && cria)
                {
                    preco = new MapaDeCotacoesDTO.PrecoDTO { IdFornecedor = fornecedor.IdFornecedor };
                    Cotacao.Precos.Add(preco);
                }
                return preco;
            }

            private decimal? preco(int indice) => precoDoSlot(indice, false)?.Preco;

            private decimal? quantidade(int indice) => preco(indice) == null ? (decimal?)null : Quantidade;

            private decimal? valorTotal(decimal? preco) => preco == null ? (decimal?)null : Math.Round(preco.Value * Quantidade, 2);

            private bool isSelecionado(int indice) => precoDoSlot(indice, false)?.IsSelecionado ?? false;

            // A price typed over a breakdown that gave another value drops the breakdown.
            private void definePreco(int indice, decimal? valor)
            {
                // Clearing a slot without an entry creates nothing. With an entry, the price
                // becomes null, and the entry and its selection stay.
                var preco = precoDoSlot(indice, valor != null);
                if (preco == null || preco.Preco == valor)
                    return;
                preco.Preco = valor;
                // Example: with a breakdown priced 12.50, typing 12.00 drops the breakdown, while
                // typing 12.50 returns early above and keeps it.
                if (preco.Detalhamento != null && preco.Detalhamento.Preco != valor)
                    preco.Detalhamento = null;
                NotifyAll();
            }

            // One supplier per product: selecting one clears the others.
            private void defineSelecao(int indice, bool valor)
            {
                // Deselecting a slot without an entry does nothing; selecting one creates an entry
                // with no price.
                var preco = precoDoSlot(indice, valor);
                if (preco == null || preco.IsSelecionado == valor)
                    return;
                if (valor)
                    foreach (var outro in Cotacao.Precos)
                        outro.IsSelecionado = false;
                preco.IsSelecionado = valor;
                NotifyAll();
            }
        }
    }
}
