/*
 * Keeps server lists in static fields, each fetched through RestClient on the first read of its
 * property and then reused for the life of the process. The ??= in every getter is the whole
 * loading rule: a null field triggers a fetch, and any non-null list, even an empty one, is
 * returned as it is.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.entity;
using WebserviceClients.Rest;

namespace Facilities.Caches
{
    // Lists loaded from the server on first read; setting one to null makes the next read load it again.
    public static class CacheLocal
    {
        private static List<CentroDeCusto> centrosDeCustos;
        /// <summary>
        /// Declared as IEnumerable because its setter accepts any sequence, not only a List.
        /// </summary>
        private static IEnumerable<CentroDeCusto> centrosDeCustosAtivos;
        private static List<InscricaoEstadualDTO> inscricoesEstaduais;
        private static IEnumerable<BalancaDTO> balancas;
        private static List<MotoristaDTO> motoristas;
        private static IEnumerable<TipoDeDocumentoDTO> tiposDeDocumentos;
        private static List<string> especialidades;
        private static List<OrigemDeIntegracaoDTO> origensDeIntegracao;
        private static List<ItemDeImobilizadoDTO> itensDeImobilizado;
        private static List<OperacaoAgricolaDTO> operacoesAgricolas;
        private static List<CulturaDTO> culturas;
        private static List<TabelaDeClassificacaoDeGraosDTO> tabelasDeClassificacaoDeGraos;
        private static List<CfopDTO> cfops;
        private static List<FazendaDTO> fazendas;

        /// <summary>
        /// Every read returns the same cached instance, typed as IEnumerable.
        /// </summary>
        public static IEnumerable<CentroDeCusto> CentrosDeCustos => centrosDeCustos ??= Lista<CentroDeCusto>("ContabilidadeAPI/CentrosDeCustos");
        /// <summary>
        /// Unlike CentrosDeCustos, this property has a setter, so code can put its own sequence in
        /// place of the cached one, and the getter then returns whatever was assigned.
        /// </summary>
        public static IEnumerable<CentroDeCusto> CentrosDeCustosAtivos { get => centrosDeCustosAtivos ??= Lista<CentroDeCusto>("ContabilidadeAPI/CentrosDeCustos/Ativos"); set => centrosDeCustosAtivos = value; }
        public static IEnumerable<InscricaoEstadualDTO> InscricoesEstaduais => inscricoesEstaduais ??= Lista<InscricaoEstadualDTO>("AdministracaoAPI/InscricoesEstaduais");
        public static IEnumerable<BalancaDTO> Balancas { get => balancas ??= Lista<BalancaDTO>("EstoquesAPI/Balancas"); set => balancas = value; }
        /// <summary>
        /// Motoristas and Especialidades expose the cached List itself, so an Add or Remove on the
        /// returned list changes what every later reader sees.
        /// </summary>
        public static List<MotoristaDTO> Motoristas { get => motoristas ??= Lista<MotoristaDTO>("ComprasAPI/Motoristas"); set => motoristas = value; }
        public static IEnumerable<TipoDeDocumentoDTO> TiposDeDocumentos { get => tiposDeDocumentos ??= Lista<TipoDeDocumentoDTO>("AdministracaoAPI/TiposDeDocumentos"); set => tiposDeDocumentos = value; }
        public static List<string> Especialidades { get => especialidades ??= Lista<string>("ImobilizadoAPI/Especialidades"); set => especialidades = value; }
        /// <summary>
        /// Properties without a setter, like this one, load once and keep that list until the
        /// process ends.
        /// </summary>
        public static IEnumerable<OrigemDeIntegracaoDTO> OrigensDeIntegracao => origensDeIntegracao ??= Lista<OrigemDeIntegracaoDTO>("AdministracaoAPI/OrigensDeIntegracao");
        public static List<ItemDeImobilizadoDTO> ItensDeImobilizado => itensDeImobilizado ??= Lista<ItemDeImobilizadoDTO>("ImobilizadoAPI/ItensDeImobilizado");
        public static IEnumerable<OperacaoAgricolaDTO> OperacoesAgricolas => operacoesAgricolas ??= Lista<OperacaoAgricolaDTO>("ControleAgricolaAPI/OperacoesAgricolas");
        public static IEnumerable<CulturaDTO> Culturas => culturas ??= Lista<CulturaDTO>("ControleAgricolaAPI/Culturas");
        public static IEnumerable<TabelaDeClassificacaoDeGraosDTO> TabelasDeClassificacaoDeGraos => tabelasDeClassificacaoDeGraos ??= Lista<TabelaDeClassificacaoDeGraosDTO>("ControleAgricolaAPI/TabelasDeClassificacaoDeGraos");
        public static IEnumerable<CfopDTO> Cfops => cfops ??= Lista<CfopDTO>("ContabilidadeAPI/Cfops");
        public static IEnumerable<FazendaDTO> Fazendas => fazendas ??= Lista<FazendaDTO>("ControleAgricolaAPI/Fazendas");

        private static List<T> Lista<T>(string rota)
        {
            // A null reply becomes an empty list. Since that list is non-null, the ??= getters
            // never request that route again.
            return RestClient.Get<List<T>>(rota) ?? new List<T>();
        }
    }
}
