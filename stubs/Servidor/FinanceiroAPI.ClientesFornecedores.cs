// Part of the stand-in for the ERP server: the saving of parties (customers and suppliers), read back by FinanceiroAPI/ClientesFornecedores.
using System;
using System.Linq;
using DataTransfer.DTO;
using Infra.TypeExtension;

namespace Servidor
{
    public static partial class FinanceiroAPI
    {
        // Id 0 inserts (a CNPJ/CPF already registered is refused), otherwise updates when the TimeStamp is the stored one.
        // The store keeps the digits of the CNPJ/CPF and the Ids; municipality, account and formatted number are filled at read time.
        [Rota("FinanceiroAPI/ClientesFornecedores/SalvaClienteFornecedor")]
        public static IdentificadorDTO SalvaClienteFornecedor(ClienteFornecedorDTO parte)
        {
            var partes = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores");
            if (string.IsNullOrWhiteSpace(parte.Nome))
                throw new Exception("Informe o nome!");
            var registro = Banco.Copia<ClienteFornecedorDTO>(parte);
            var digitos = (registro.Juridica ? registro.Cnpj : registro.Cpf).DesformataCnpjCpf();
            if (string.IsNullOrEmpty(digitos)) digitos = registro.CpfCnpj.DesformataCnpjCpf();
            registro.Cnpj = registro.Juridica ? digitos : null;
            registro.Cpf = registro.Juridica ? null : digitos;
            registro.CpfCnpj = null;
            if (registro.Municipio != null) registro.IdMunicipio = registro.Municipio.Id;
            if (registro.ContaContabilFornecedor != null && registro.IdContaFornecedor == null) registro.IdContaFornecedor = registro.ContaContabilFornecedor.Id;
            registro.Municipio = null;
            registro.ContaContabilFornecedor = null;
            if (!string.IsNullOrEmpty(digitos) && partes.Any(p => p.Id != registro.Id && (p.Juridica ? p.Cnpj : p.Cpf).DesformataCnpjCpf() == digitos))
                throw new Exception($"CNPJ/CPF {digitos.FormataCnpjCpf()} já cadastrado!");
            registro.TimeStamp = Banco.NovoTimeStamp();
            if (registro.Id == 0)
            {
                registro.Id = Banco.NovoId(partes, p => p.Id);
                partes.Add(registro);
            }
            else
            {
                var indice = partes.FindIndex(p => p.Id == registro.Id);
                if (indice < 0)
                    throw new Exception($"Cliente/fornecedor {registro.Id} não encontrado!");
                if (!(partes[indice].TimeStamp ?? new byte[0]).SequenceEqual(parte.TimeStamp ?? new byte[0]))
                    throw new Exception($"O cadastro de {partes[indice].Nome} foi alterado por outro usuário. Atualize os dados e tente novamente.");
                partes[indice] = registro;
            }
            return new IdentificadorDTO { Id = registro.Id, TimeStamp = registro.TimeStamp };
        }
    }
}
