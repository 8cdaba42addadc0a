// Part of the stand-in for the ERP server: administration registers read by the client caches (companies, municipalities, parameters, tags...).
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public class Municipio : MunicipioDTO
    {
        public string CodigoDoIBGE { get; set; }
    }

    public class ParametroDeSistema : ParametroDeSistemaDTO
    {
        public string Nome { get; set; }
    }

    public class AssociacaoDeTag : AssociacaoDeTagDTO
    {
        public string Nome { get; set; }
        public TagDTO Tag { get; set; }
    }

    public static partial class AdministracaoAPI
    {
        [Rota("AdministracaoAPI/Empresas")]
        public static List<EmpresaDTO> ListaEmpresas() => Banco.Conjunto<EmpresaDTO>("Empresas").OrderBy(e => e.Nome).ToList();

        [Rota("AdministracaoAPI/InscricoesEstaduais")]
        public static List<InscricaoEstadualDTO> ListaInscricoesEstaduais() => Banco.Conjunto<InscricaoEstadualDTO>("InscricoesEstaduais");

        [Rota("AdministracaoAPI/Municipios")]
        public static List<Municipio> ListaMunicipios() => Banco.Conjunto<Municipio>("Municipios").OrderBy(m => m.Nome).ToList();

        [Rota("AdministracaoAPI/ParametrosDeSistema")]
        public static List<ParametroDeSistema> ListaParametrosDeSistema() => Banco.Conjunto<ParametroDeSistema>("ParametrosDeSistema");

        [Rota("AdministracaoAPI/AssociacoesDeTags")]
        public static List<AssociacaoDeTag> ListaAssociacoesDeTags() => Banco.Conjunto<AssociacaoDeTag>("AssociacoesDeTags");

        [Rota("AdministracaoAPI/TiposDeDocumentos")]
        public static List<TipoDeDocumentoDTO> ListaTiposDeDocumentos() => Banco.Conjunto<TipoDeDocumentoDTO>("TiposDeDocumentos").OrderBy(t => t.Nome).ToList();

        [Rota("AdministracaoAPI/OrigensDeIntegracao")]
        public static List<OrigemDeIntegracaoDTO> ListaOrigensDeIntegracao() => Banco.Conjunto<OrigemDeIntegracaoDTO>("OrigensDeIntegracao");
    }
}
