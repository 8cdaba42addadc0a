// Part of the stand-in for the ERP server: the purchasing registers the client caches read (drivers, supplier equivalences).
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using DataTransfer.Requests;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        [Rota("ComprasAPI/Motoristas")]
        public static List<MotoristaDTO> ListaMotoristas() => Banco.Conjunto<MotoristaDTO>("Motoristas");

        // Valores null means every value of that supplier and class.
        [Rota("ComprasAPI/EquivalenciasDeFornecedor/ListaPorClasseEValor")]
        public static List<EquivalenciaFornecedorDTO> ListaEquivalenciasPorClasseEValor(EquivalenciasDeFornecedorPorClasseEValorRequest pedido)
        {
            return Banco.Conjunto<EquivalenciasFornecedorDTO.Item>("EquivalenciasFornecedores")
                .Where(e => e.IdFornecedor == pedido.IdFornecedor && e.Classe == pedido.Classe && (pedido.Valores == null || pedido.Valores.Contains(e.Valor)))
                .Select(e => new EquivalenciaFornecedorDTO { Valor = e.Valor, IdEquivalente = e.IdEquivalente }).ToList();
        }
    }
}
