/*
 * Holds the companies from the server and looks them up by Id or by CNPJ/CPF. For a CNPJ/CPF
 * match, both sides go through DesformataCnpjCpf before comparing.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Infra.TypeExtension;

namespace Facilities.Caches
{
    public class EmpresaCache : CacheBase
    {
        private List<EmpresaDTO> empresas;

        public override void Carrega()
        {
            empresas = Lista<EmpresaDTO>("AdministracaoAPI/Empresas");
        }

        public List<EmpresaDTO> Empresas => Carregada(ref empresas);
        // EmpresaDTO carries no active flag: the companies in the store are the active ones.
        public List<EmpresaDTO> EmpresasAtivas => Empresas.ToList();

        public EmpresaDTO Consulta(int? id)
        {
            return id == null ? null : Empresas.FirstOrDefault(e => e.Id == id);
        }

        public List<EmpresaDTO> ListaEmpresasAtivasPeloCnpjCpf(string cnpjCpf)
        {
            var digitos = cnpjCpf.DesformataCnpjCpf();
            // Several companies can share one document, so this returns every match in a new list,
            // which may be empty.
            return EmpresasAtivas.Where(e => e.CnpjCpf.DesformataCnpjCpf() == digitos).ToList();
        }

        public IEnumerable<EmpresaDTO> ListaEmpresasDistintasAtivas()
        {
            // Groups companies by their DesformataCnpjCpf result and keeps the first of each group
            // in list order, so companies sharing a document appear once.
            return EmpresasAtivas.GroupBy(e => e.CnpjCpf.DesformataCnpjCpf()).Select(g => g.First()).ToList();
        }
    }
}
