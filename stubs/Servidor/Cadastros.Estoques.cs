// Part of the stand-in for the ERP server: stock registers read by the client caches (units, groups, items, storage locations, scales).
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public class LocalDeArmazenagem : LocalDeArmazenagemDTO
    {
        public List<int> IdsUsuarios { get; set; } = new List<int>();
    }

    public static partial class EstoquesAPI
    {
        [Rota("EstoquesAPI/UnidadesDeMedida")]
        public static List<UnidadeDeMedidaDTO> ListaUnidadesDeMedida() => Banco.Conjunto<UnidadeDeMedidaDTO>("UnidadesDeMedida").OrderBy(u => u.Abreviatura).ToList();

        [Rota("EstoquesAPI/GruposDeEstoque")]
        public static List<GrupoDeEstoqueDTO> ListaGruposDeEstoque() => Banco.Conjunto<GrupoDeEstoqueDTO>("GruposDeEstoque").OrderBy(g => g.Nome).ToList();

        // Each item carries its unit and group, taken from their sets at read time.
        [Rota("EstoquesAPI/ItensDeEstoque")]
        public static List<ItemDeEstoqueDTO> ListaItensDeEstoque()
        {
            var unidades = Banco.Conjunto<UnidadeDeMedidaDTO>("UnidadesDeMedida");
            var grupos = Banco.Conjunto<GrupoDeEstoqueDTO>("GruposDeEstoque");
            return Banco.Conjunto<ItemDeEstoqueDTO>("ItensDeEstoque").OrderBy(i => i.Nome).Select(Banco.Copia<ItemDeEstoqueDTO>).Select(i =>
            {
                i.Unidade = unidades.FirstOrDefault(u => u.Id == i.IdUnidade);
                i.Grupo = grupos.FirstOrDefault(g => g.Id == i.IdGrupo);
                return i;
            }).ToList();
        }

        [Rota("EstoquesAPI/LocaisDeArmazenagem")]
        public static List<LocalDeArmazenagem> ListaLocaisDeArmazenagem() => Banco.Conjunto<LocalDeArmazenagem>("LocaisDeArmazenagem").OrderBy(l => l.Nome).ToList();

        [Rota("EstoquesAPI/LocaisDeArmazenagem/IdsPermitidos")]
        public static List<int> ListaIdsDeLocaisDeArmazenagemPermitidos(int idUsuario) => Banco.Conjunto<LocalDeArmazenagem>("LocaisDeArmazenagem").Where(l => l.IdsUsuarios.Contains(idUsuario)).Select(l => l.Id).ToList();

        [Rota("EstoquesAPI/Balancas")]
        public static List<BalancaDTO> ListaBalancas() => Banco.Conjunto<BalancaDTO>("Balancas");
    }
}
