/*
 * CFOP with its credit flags and the correspondence rules used to pick another CFOP from a main
 * activity and a procedencia value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataTransfer.DTO
{
    public class CfopDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public bool GeraCreditoIcms { get; set; }
        public bool GeraCreditoIcmsSt { get; set; }
        public bool GeraCreditoIpi { get; set; }
        public List<CorrespondenciaDTO> Correspondencias { get; set; }
        /// <summary>
        /// Keeps the rules whose Procedencia matches, then takes the first whose AtividadePrincipal
        /// equals the argument ignoring case. Failing that, it takes the first rule with a null or
        /// empty activity, so such rules act as the fallback. With no match, or with null
        /// Correspondencias, it returns null.
        /// </summary>
        public CfopDTO CorrespondenteCfop(string atividadePrincipal, int procedencia)
        {
            var candidatas = (Correspondencias ?? new List<CorrespondenciaDTO>()).Where(c => c.Procedencia == procedencia).ToList();
            return (candidatas.FirstOrDefault(c => string.Equals(c.AtividadePrincipal, atividadePrincipal, StringComparison.OrdinalIgnoreCase))
                    ?? candidatas.FirstOrDefault(c => string.IsNullOrEmpty(c.AtividadePrincipal)))?.Cfop;
        }
        public class CorrespondenciaDTO
        {
            public string AtividadePrincipal { get; set; }
            public int Procedencia { get; set; }
            public CfopDTO Cfop { get; set; }
        }
    }
}
