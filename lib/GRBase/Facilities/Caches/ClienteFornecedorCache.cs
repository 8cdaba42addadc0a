/*
 * Holds all clients and suppliers from the server in one list and filters it on every read, so
 * each filtered property builds a new list. Look-ups work by Id or by CNPJ/CPF, and Adiciona puts
 * a created or edited record into the cached list.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Infra.TypeExtension;

namespace Facilities.Caches
{
    public class ClienteFornecedorCache : CacheBase
    {
        private List<ClienteFornecedorDTO> todos;

        public override void Carrega()
        {
            todos = Lista<ClienteFornecedorDTO>("FinanceiroAPI/ClientesFornecedores");
        }

        private List<ClienteFornecedorDTO> Todos => Carregada(ref todos);
        public List<ClienteFornecedorDTO> Fornecedores => Todos.Where(c => c.IsFornecedor).ToList();
        public List<ClienteFornecedorDTO> FornecedoresAtivos => Todos.Where(c => c.IsFornecedor && c.Ativo).ToList();
        public List<ClienteFornecedorDTO> ClientesFornecedoresAtivos => Todos.Where(c => c.Ativo).ToList();

        public ClienteFornecedorDTO Consulta(int? id)
        {
            return id == null ? null : Todos.FirstOrDefault(c => c.Id == id);
        }

        public ClienteFornecedorDTO ConsultaPeloCnpjCpf(string cnpjCpf)
        {
            var digitos = cnpjCpf.DesformataCnpjCpf();
            // An argument that reduces to nothing returns null instead of matching records whose
            // document fields are empty.
            if (string.IsNullOrEmpty(digitos)) return null;
            // All three document fields of a record go through the same DesformataCnpjCpf as the
            // argument, and a match on any one of them returns that record.
            return Todos.FirstOrDefault(c => new[] { c.CpfCnpj, c.Cnpj, c.Cpf }.Any(d => d.DesformataCnpjCpf() == digitos));
        }

        public void Adiciona(ClienteFornecedorDTO fornecedor)
        {
            lock (this)
            {
                // Removing by Id before adding keeps one record per Id, so an edited record takes
                // the place of its stale copy instead of sitting beside it.
                Todos.RemoveAll(c => c.Id == fornecedor.Id);
                Todos.Add(fornecedor);
            }
        }
    }
}
