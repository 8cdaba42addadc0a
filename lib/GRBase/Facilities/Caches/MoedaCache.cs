using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Facilities.Caches
{
    public class MoedaCache : CacheBase
    {
        private List<MoedaDTO> moedas;

        public override void Carrega()
        {
            moedas = Lista<MoedaDTO>("FinanceiroAPI/Moedas");
        }

        // MoedaDTO carries no active flag: the currencies in the store are the active ones.
        public List<MoedaDTO> MoedasAtivas => Carregada(ref moedas).ToList();

        public MoedaDTO Consulta(int id)
        {
            return Carregada(ref moedas).FirstOrDefault(m => m.Id == id);
        }
    }
}
