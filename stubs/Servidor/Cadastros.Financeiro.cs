// Part of the stand-in for the ERP server: the parties (customers and suppliers) and currencies the client caches read.
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Infra.TypeExtension;

namespace Servidor
{
    public static partial class FinanceiroAPI
    {
        // Municipality, supplier account and CNPJ/CPF (digits, which the client formats and the list's rows expect) are filled from the other sets at read time.
        [Rota("FinanceiroAPI/ClientesFornecedores")]
        public static List<ClienteFornecedorDTO> ListaClientesFornecedores()
        {
            var municipios = Banco.Conjunto<Municipio>("Municipios");
            var contas = Banco.Conjunto<ContaContabilDTO>("ContasContabeis");
            return Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").OrderBy(c => c.Nome).Select(Banco.Copia<ClienteFornecedorDTO>).Select(c =>
            {
                c.Municipio = municipios.FirstOrDefault(m => m.Id == c.IdMunicipio);
                c.ContaContabilFornecedor = contas.FirstOrDefault(k => k.Id == c.IdContaFornecedor);
                c.CpfCnpj = (c.Juridica ? c.Cnpj : c.Cpf) ?? c.CpfCnpj.DesformataCnpjCpf();
                return c;
            }).ToList();
        }

        [Rota("FinanceiroAPI/Moedas")]
        public static List<MoedaDTO> ListaMoedas() => Banco.Conjunto<MoedaDTO>("Moedas");
    }
}
