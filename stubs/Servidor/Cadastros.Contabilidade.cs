// Part of the stand-in for the ERP server: accounting registers read by the client caches (accounts, cost centres, business units, CFOPs).
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.entity;
using Newtonsoft.Json.Linq;

namespace Servidor
{
    public class CentroDeCustos : CentroDeCusto
    {
        public bool Ativo { get; set; }
    }

    public class UnidadeDeNegocio : UnidadeDeNegocioDTO
    {
        public int? IdUnidadeMae { get; set; }
    }

    public static partial class ContabilidadeAPI
    {
        [Rota("ContabilidadeAPI/ContasContabeis")]
        public static List<ContaContabilDTO> ListaContasContabeis() => Banco.Conjunto<ContaContabilDTO>("ContasContabeis").OrderBy(c => c.Classificacao).ToList();

        [Rota("ContabilidadeAPI/CentrosDeCustos")]
        public static List<CentroDeCustos> ListaCentrosDeCustos() => Banco.Conjunto<CentroDeCustos>("CentrosDeCustos").OrderBy(c => c.Nome).ToList();

        [Rota("ContabilidadeAPI/CentrosDeCustos/Ativos")]
        public static List<CentroDeCustos> ListaCentrosDeCustosAtivos() => ListaCentrosDeCustos().Where(c => c.Ativo).ToList();

        [Rota("ContabilidadeAPI/UnidadesDeNegocio")]
        public static List<UnidadeDeNegocio> ListaUnidadesDeNegocio() => Banco.Conjunto<UnidadeDeNegocio>("UnidadesDeNegocio").OrderBy(u => u.Nome).ToList();

        // Each correspondence names its entry CFOP by Id; the whole entry CFOP is filled in at read time.
        [Rota("ContabilidadeAPI/Cfops")]
        public static List<CfopDTO> ListaCfops()
        {
            var cfops = Banco.Conjunto<CfopDTO>("Cfops");
            return cfops.OrderBy(c => c.Id).Select(Banco.Copia<CfopDTO>).Select(c =>
            {
                foreach (var correspondencia in c.Correspondencias ?? new List<CfopDTO.CorrespondenciaDTO>())
                {
                    var entrada = Banco.Copia<CfopDTO>(cfops.FirstOrDefault(e => e.Id == correspondencia.Cfop?.Id));
                    if (entrada != null) entrada.Correspondencias = null;
                    correspondencia.Cfop = entrada;
                }
                return c;
            }).ToList();
        }

        [Rota("ContabilidadeAPI/RegrasDeContabilizacaoDORNEVO")]
        public static List<JObject> ListaRegrasDeContabilizacaoDORNEVO() => Banco.Conjunto<JObject>("RegrasDeContabilizacaoDORNEVO");
    }
}
