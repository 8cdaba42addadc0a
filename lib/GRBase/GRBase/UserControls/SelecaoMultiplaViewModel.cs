/*
 * Each Item keeps a reference to its owning view model, so a user change on one item flows up
 * through Alterado and rebuilds the id list. Bulk changes from IdsSelecionados,
 * IsTodosSelecionados or AtribuiItens go down through marca, which updates an item without calling
 * back. Subclasses turn their DTO lists into Items through AtribuiItens.
 */
using System.Collections.Generic;
using System.Linq;
using GRBase.viewModel;

namespace GRBase.UserControls
{
    // The checked list behind the selection user controls: one Item per record; checking or unchecking one (or all)
    // rewrites IdsSelecionados and raises PropertyChanged("IdsSelecionados").
    public abstract class SelecaoMultiplaViewModel : VmBase
    {
        private List<int> idsSelecionados = new List<int>();

        public List<Item> Itens { get; private set; } = new List<Item>();

        public List<int> IdsSelecionados
        {
            get => idsSelecionados;
            set
            {
                // The list is copied, so later changes to the caller's list don't reach the
                // selection, and null becomes empty. Ids with no matching item stay in the list
                // until a user change rebuilds it: with [1,5] and items 1 and 2, item 1 is
                // checked, and then checking item 2 turns the list into [1,2].
                idsSelecionados = value?.ToList() ?? new List<int>();
                foreach (var item in Itens) item.marca(idsSelecionados.Contains(item.Id));
                notify();
                notify(nameof(IsTodosSelecionados));
            }
        }

        public bool? IsTodosSelecionados
        {
            get => Itens.Count > 0 && Itens.All(i => i.Selecionado) ? true : Itens.Any(i => i.Selecionado) ? (bool?)null : false;
            // True selects every item; false and null both clear the selection.
            set => IdsSelecionados = value == true ? Itens.Select(i => i.Id).ToList() : new List<int>();
        }

        protected void AtribuiItens(IEnumerable<Item> itens)
        {
            Itens = itens.ToList();
            foreach (var item in Itens)
            {
                item.dono = this;
                // Marks are restored from the current ids, so a selection set before the items
                // arrive, or kept across a reload, shows on the new items.
                item.marca(idsSelecionados.Contains(item.Id));
            }
            notify(nameof(Itens));
            notify(nameof(IsTodosSelecionados));
        }

        private void Alterado(Item item)
        {
            idsSelecionados = Itens.Where(i => i.Selecionado).Select(i => i.Id).ToList();
            notify(nameof(IdsSelecionados));
            notify(nameof(IsTodosSelecionados));
        }

        public class Item : VmBase
        {
            internal SelecaoMultiplaViewModel dono;
            private bool selecionado;

            public Item(int id, string descricao)
            {
                Id = id;
                Descricao = descricao;
            }

            public int Id { get; }
            public string Descricao { get; }

            public bool Selecionado
            {
                get => selecionado;
                set
                {
                    // An unchanged value returns here, so a binding that writes back the same
                    // state triggers no rebuild.
                    if (selecionado == value) return;
                    marca(value);
                    dono?.Alterado(this);
                }
            }

            internal void marca(bool valor)
            {
                selecionado = valor;
                notify(nameof(Selecionado));
            }
        }
    }

    public class SelecaoDeEmpresasViewModel : SelecaoMultiplaViewModel
    {
        private List<DataTransfer.DTO.EmpresaDTO> empresas;

        public List<DataTransfer.DTO.EmpresaDTO> Empresas
        {
            get => empresas;
            set
            {
                empresas = value;
                AtribuiItens((value ?? new List<DataTransfer.DTO.EmpresaDTO>()).Select(e => new Item(e.Id, e.Nome)));
                notify();
            }
        }
    }

    public class SelecaoDeClientesFornecedoresViewModel : SelecaoMultiplaViewModel
    {
        private List<DataTransfer.DTO.ClienteFornecedorDTO> clientesFornecedores;

        public List<DataTransfer.DTO.ClienteFornecedorDTO> ClientesFornecedores
        {
            get => clientesFornecedores;
            set
            {
                clientesFornecedores = value;
                AtribuiItens((value ?? new List<DataTransfer.DTO.ClienteFornecedorDTO>()).Select(c => new Item(c.Id, c.Nome)));
                notify();
            }
        }
    }
}
