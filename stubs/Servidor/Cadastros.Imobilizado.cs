// Part of the stand-in for the ERP server: the fixed assets and maintenance specialities the client caches read.
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class ImobilizadoAPI
    {
        [Rota("ImobilizadoAPI/ItensDeImobilizado")]
        public static List<ItemDeImobilizadoDTO> ListaItensDeImobilizado() => Banco.Conjunto<ItemDeImobilizadoDTO>("ItensDeImobilizado").OrderBy(i => i.Descricao).ToList();

        [Rota("ImobilizadoAPI/Especialidades")]
        public static List<string> ListaEspecialidades() => Banco.Conjunto<string>("Especialidades").OrderBy(e => e).ToList();
    }
}
