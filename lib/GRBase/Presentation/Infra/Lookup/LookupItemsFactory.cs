/*
 * Maps lists of DTOs and proxies to LookupItem lists, pairing each record's Id with a display
 * caption. There is one overload per record type, and input order is kept.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using DataTransfer.Proxy;

namespace Presentation.Infra.Lookup
{
    // Builds the lists of the lookups from the cached records, one item per record.
    public class LookupItemsFactory
    {
        public List<LookupItem> Cria(IEnumerable<AnoAgricolaDTO> anos)
        {
            return anos.Select(a => new LookupItem(a.Id, a.AnoFormatado)).ToList();
        }

        public List<LookupItem> Cria(IEnumerable<ClienteFornecedorDTO> fornecedores)
        {
            // The trade name is preferred; a null or empty one falls back to Nome.
            return fornecedores.Select(f => new LookupItem(f.Id, string.IsNullOrEmpty(f.NomeFantasia) ? f.Nome : f.NomeFantasia)).ToList();
        }

        public List<LookupItem> Cria(IEnumerable<UnidadeDeNegocioDTO> unidades)
        {
            return unidades.Select(u => new LookupItem(u.Id, u.Nome)).ToList();
        }

        public List<LookupItem> Cria(IEnumerable<ItemDeEstoqueDTO> itens)
        {
            // The code is prefixed when present, giving a caption such as "A12 - name". Otherwise
            // only the name is shown.
            return itens.Select(i => new LookupItem(i.Id, string.IsNullOrEmpty(i.Codigo) ? i.Nome : $"{i.Codigo} - {i.Nome}")).ToList();
        }

        public List<LookupItem> Cria(IEnumerable<UnidadeDeMedidaDTO> unidades)
        {
            return unidades.Select(u => new LookupItem(u.Id, u.Abreviatura)).ToList();
        }

        public List<LookupItem> Cria(IEnumerable<LocalDeArmazenagemDTO> locais)
        {
            return locais.Select(l => new LookupItem(l.Id, l.Nome)).ToList();
        }

        public List<LookupItem> Cria(IEnumerable<ItemDeImobilizadoProxy> itens)
        {
            // Uses the same prefix rule as stock items, with the fleet code in front of the
            // description.
            return itens.Select(i => new LookupItem(i.Id, string.IsNullOrEmpty(i.CodigoDeFrota) ? i.Descricao : $"{i.CodigoDeFrota} - {i.Descricao}")).ToList();
        }

        // The weighings, captioned as the invoice describes its weighing; with b the balance still to
        // link is shown too.
        public List<LookupItem> Cria(SumariosDePesagensDTO pesagens, bool b)
        {
            // A null summary or a null Itens gives an empty list. The ticket number is padded to
            // three digits, so 7 becomes "007". Weights use thousands grouping with no decimals,
            // under the current culture.
            return (pesagens?.Itens ?? new List<SumariosDePesagensDTO.Item>()).Select(p => new LookupItem(p.Id,
                $"{p.PrefixoDaBalanca}/{p.NumeroDoTicket:000} - {p.DataEHoraDaEmissaoDoTicket:dd/MM/yyyy HH:mm} - {p.PrimeiraPlaca} - {p.PesoLiquido:#,##0} Kg"
                + (b ? $" (saldo {p.Saldo:#,##0} Kg)" : string.Empty))).ToList();
        }

        public List<LookupItem> CriaComNomeFantasia(List<EmpresaDTO> empresas)
        {
            // Each company is captioned with its Nome.
            return empresas.Select(e => new LookupItem(e.Id, e.Nome)).ToList();
        }
    }
}
