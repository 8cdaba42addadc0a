// Part of the stand-in for the ERP server: farming registers read by the client caches (crop years, crops, operations, farms, grading tables).
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class ControleAgricolaAPI
    {
        [Rota("ControleAgricolaAPI/AnosAgricolas")]
        public static List<AnoAgricolaDTO> ListaAnosAgricolas() => Banco.Conjunto<AnoAgricolaDTO>("AnosAgricolas").OrderBy(a => a.DataInicial).ToList();

        [Rota("ControleAgricolaAPI/Culturas")]
        public static List<CulturaDTO> ListaCulturas() => Banco.Conjunto<CulturaDTO>("Culturas");

        [Rota("ControleAgricolaAPI/OperacoesAgricolas")]
        public static List<OperacaoAgricolaDTO> ListaOperacoesAgricolas() => Banco.Conjunto<OperacaoAgricolaDTO>("OperacoesAgricolas");

        [Rota("ControleAgricolaAPI/Fazendas")]
        public static List<FazendaDTO> ListaFazendas() => Banco.Conjunto<FazendaDTO>("Fazendas");

        [Rota("ControleAgricolaAPI/TabelasDeClassificacaoDeGraos")]
        public static List<TabelaDeClassificacaoDeGraosDTO> ListaTabelasDeClassificacaoDeGraos() => Banco.Conjunto<TabelaDeClassificacaoDeGraosDTO>("TabelasDeClassificacaoDeGraos");
    }
}
