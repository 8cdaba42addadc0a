/*
 * Builds accounting classifications for a company. Every overload except the template one passes a
 * single item to the private cria helper, filling it with whichever of rural property id, account
 * id and value it receives. The template overload clones an existing classification and spreads a
 * new value over its items with RedistribuiValores.
 */
using System.Collections.Generic;
using DataTransfer.DTO;

namespace DataTransfer.Factory
{
    public class ClassificacaoContabilFactory
    {
        public ClassificacaoContabilDTO Cria(int idEmpresa)
        {
            return cria(idEmpresa, new ClassificacaoContabilDTO.Item());
        }
        public ClassificacaoContabilDTO Cria(int idEmpresa, int? idImovelRural)
        {
            return cria(idEmpresa, new ClassificacaoContabilDTO.Item {IdImovelRural = idImovelRural});
        }
        public ClassificacaoContabilDTO Cria(int idEmpresa, int? idImovelRural, decimal valor)
        {
            return cria(idEmpresa, new ClassificacaoContabilDTO.Item {IdImovelRural = idImovelRural, Valor = valor});
        }
        /// <summary>
        /// A call whose second argument is a plain int lands here, not on the int? idImovelRural
        /// overload, because int to int is the better conversion. Pass an int? to reach that other
        /// overload.
        /// </summary>
        public ClassificacaoContabilDTO Cria(int idEmpresa, int idContaContabil, decimal valor)
        {
            return cria(idEmpresa, new ClassificacaoContabilDTO.Item {IdContaContabil = idContaContabil, Valor = valor});
        }
        public ClassificacaoContabilDTO Cria(ClassificacaoContabilDTO modelo, decimal valor)
        {
            var classificacao = modelo.Clona();
            // A template with a null or empty item list gets one empty item, so RedistribuiValores
            // never runs on an empty list.
            if (classificacao.Itens == null || classificacao.Itens.Count == 0) classificacao.Itens = new List<ClassificacaoContabilDTO.Item> {new ClassificacaoContabilDTO.Item()};
            classificacao.RedistribuiValores(valor);
            return classificacao;
        }
        public ClassificacaoContabilDTO CriaClassificacao(int idEmpresa, decimal valor)
        {
            return cria(idEmpresa, new ClassificacaoContabilDTO.Item {Valor = valor});
        }
        private static ClassificacaoContabilDTO cria(int idEmpresa, ClassificacaoContabilDTO.Item item)
        {
            return new ClassificacaoContabilDTO {IdEmpresa = idEmpresa, Itens = new List<ClassificacaoContabilDTO.Item> {item}};
        }
    }
}
