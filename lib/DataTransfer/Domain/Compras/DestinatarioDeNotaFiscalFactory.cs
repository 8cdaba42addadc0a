/*
 * Reads the recipient's tax id and state registration from an NF-e info object of type nfe200,
 * nfe310 or nfe400, and returns both with non-digits removed.
 */
using System;
using DataTransfer.DTO;
using Infra.TypeExtension;

namespace Domain.Compras
{
    public class DestinatarioDeNotaFiscalFactory
    {
        public DestinatarioDeNotaFiscalDTO CriaDestinatario(object nfe)
        {
            switch (nfe)
            {
                // CNPJ wins when both CNPJ and CPF are set. A missing dest yields nulls, which go
                // to RemoveNonNumericChars unchanged. The next two branches behave the same way.
                case nfe200.TNFeInfNFe n: return cria(n.dest?.CNPJ ?? n.dest?.CPF, n.dest?.IE);
                case nfe310.TNFeInfNFe n: return cria(n.dest?.CNPJ ?? n.dest?.CPF, n.dest?.IE);
                case nfe400.TNFeInfNFe n: return cria(n.dest?.CNPJ ?? n.dest?.CPF, n.dest?.IE);
                // Any other object type, including null, ends here because type patterns never
                // match null.
                default: throw new ArgumentException("Versão de NF-e não suportada!");
            }
        }

        private static DestinatarioDeNotaFiscalDTO cria(string cnpjCpf, string inscricaoEstadual)
        {
            return new DestinatarioDeNotaFiscalDTO
            {
                CnpjCpf = cnpjCpf.RemoveNonNumericChars(),
                InscricaoEstadual = inscricaoEstadual.RemoveNonNumericChars()
            };
        }
    }
}
