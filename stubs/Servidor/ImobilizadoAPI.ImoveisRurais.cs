// Part of the stand-in for the ERP server: the rural properties a company may post entries to (IRPF).
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public class ImovelRural
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int IdEmpresa { get; set; }
        public bool HabilitadoParaLancamentos { get; set; }
    }

    public static partial class ImobilizadoAPI
    {
        [Rota("ImobilizadoAPI/ImoveisRurais/HabilitadosParaLancamentos")]
        public static ImoveisRuraisDTO ListaImoveisHabilitadosParaLancamentos(int idEmpresa)
        {
            // This stub reads the properties from Servidor.Banco's in-memory ImoveisRurais set.
            return new ImoveisRuraisDTO
            {
                Itens = Banco.Conjunto<ImovelRural>("ImoveisRurais")
                    .Where(i => i.IdEmpresa == idEmpresa && i.HabilitadoParaLancamentos)
                    .OrderBy(i => i.Nome)
                    .Select(i => new ImoveisRuraisDTO.Item { Id = i.Id, Nome = i.Nome }).ToList()
            };
        }
    }
}
