/*
 * Maps the issuer block of an NF-e info object, of type nfe200, nfe310 or nfe400, to an
 * EmitenteDeNotaFiscalDTO. The three branches copy the same fields one for one, so a change to one
 * must be repeated in the other two. Only the tax id, CNPJ or else CPF, has its non-digits
 * removed; names, address, phone and registrations are copied exactly as they come. Any other
 * input type throws ArgumentException.
 */
using System;
using DataTransfer.DTO;
using Infra.TypeExtension;

namespace Domain.Compras
{
    public class EmitenteDeNotaFiscalFactory
    {
        public EmitenteDeNotaFiscalDTO CriaEmitente(object nfe)
        {
            switch (nfe)
            {
                // emit must be present because it is read without null checks, while a missing
                // enderEmit only leaves the address and phone fields null.
                case nfe200.TNFeInfNFe n:
                    return new EmitenteDeNotaFiscalDTO
                    {
                        CnpjCpf = (n.emit.CNPJ ?? n.emit.CPF).RemoveNonNumericChars(),
                        Nome = n.emit.xNome,
                        NomeFantasia = n.emit.xFant,
                        Logradouro = n.emit.enderEmit?.xLgr,
                        Numero = n.emit.enderEmit?.nro,
                        Complemento = n.emit.enderEmit?.xCpl,
                        Bairro = n.emit.enderEmit?.xBairro,
                        CodigoDoMunicipio = n.emit.enderEmit?.cMun,
                        NomeDoMunicipio = n.emit.enderEmit?.xMun,
                        Cep = n.emit.enderEmit?.CEP,
                        Telefone = n.emit.enderEmit?.fone,
                        InscricaoEstadual = n.emit.IE,
                        InscricaoMunicipal = n.emit.IM
                    };
                // Same mapping and the same emit requirement as the nfe200 branch.
                case nfe310.TNFeInfNFe n:
                    return new EmitenteDeNotaFiscalDTO
                    {
                        CnpjCpf = (n.emit.CNPJ ?? n.emit.CPF).RemoveNonNumericChars(),
                        Nome = n.emit.xNome,
                        NomeFantasia = n.emit.xFant,
                        Logradouro = n.emit.enderEmit?.xLgr,
                        Numero = n.emit.enderEmit?.nro,
                        Complemento = n.emit.enderEmit?.xCpl,
                        Bairro = n.emit.enderEmit?.xBairro,
                        CodigoDoMunicipio = n.emit.enderEmit?.cMun,
                        NomeDoMunicipio = n.emit.enderEmit?.xMun,
                        Cep = n.emit.enderEmit?.CEP,
                        Telefone = n.emit.enderEmit?.fone,
                        InscricaoEstadual = n.emit.IE,
                        InscricaoMunicipal = n.emit.IM
                    };
                // Same mapping and the same emit requirement as the nfe200 branch.
                case nfe400.TNFeInfNFe n:
                    return new EmitenteDeNotaFiscalDTO
                    {
                        CnpjCpf = (n.emit.CNPJ ?? n.emit.CPF).RemoveNonNumericChars(),
                        Nome = n.emit.xNome,
                        NomeFantasia = n.emit.xFant,
                        Logradouro = n.emit.enderEmit?.xLgr,
                        Numero = n.emit.enderEmit?.nro,
                        Complemento = n.emit.enderEmit?.xCpl,
                        Bairro = n.emit.enderEmit?.xBairro,
                        CodigoDoMunicipio = n.emit.enderEmit?.cMun,
                        NomeDoMunicipio = n.emit.enderEmit?.xMun,
                        Cep = n.emit.enderEmit?.CEP,
                        Telefone = n.emit.enderEmit?.fone,
                        InscricaoEstadual = n.emit.IE,
                        InscricaoMunicipal = n.emit.IM
                    };
                // Unknown types and null both reach this branch, because a type pattern never
                // matches null.
                default:
                    throw new ArgumentException("Versão de NF-e não suportada!");
            }
        }
    }
}
