using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Facilities.Caches
{
    public class TagCache : CacheBase
    {
        private List<Associacao> associacoes;

        public override void Carrega()
        {
            associacoes = Lista<Associacao>("AdministracaoAPI/AssociacoesDeTags");
        }

        // Null when no tag is associated under that name.
        public AssociacaoDeTagDTO ConsultaAssociacao(string nomeDaAssociacao)
        {
            return Carregada(ref associacoes).FirstOrDefault(a => a.Nome == nomeDaAssociacao);
        }

        public TagDTO ConsultaTagAssociada(string nomeDaAssociacao)
        {
            return Carregada(ref associacoes).FirstOrDefault(a => a.Nome == nomeDaAssociacao)?.Tag;
        }

        // The record as the server sends it: the association's name, label, flag and tag.
        private class Associacao : AssociacaoDeTagDTO
        {
            public string Nome { get; set; }
            public TagDTO Tag { get; set; }
        }
    }
}
