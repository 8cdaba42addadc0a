// Part of the stand-in for the ERP server: the saving of the stock and fixed-asset registers the invoice screens create
// (units of measure, stock items, stock lots, fixed assets), read back by the lists the client caches load.
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class EstoquesAPI
    {
        // Id 0 inserts; the abbreviation is required and unique.
        [Rota("EstoquesAPI/UnidadesDeMedida/Salva")]
        public static IdentificadorDTO SalvaUnidadeDeMedida(UnidadeDeMedidaDTO unidade)
        {
            var unidades = Banco.Conjunto<UnidadeDeMedidaDTO>("UnidadesDeMedida");
            var abreviatura = unidade.Abreviatura?.Trim();
            if (string.IsNullOrEmpty(abreviatura))
                throw new Exception("Informe a abreviatura da unidade de medida!");
            if (unidades.Any(u => u.Id != unidade.Id && string.Equals(u.Abreviatura, abreviatura, StringComparison.OrdinalIgnoreCase)))
                throw new Exception($"Unidade de medida {abreviatura} já cadastrada!");
            if (unidade.IdUnidadeBasica != null && !unidades.Any(u => u.Id == unidade.IdUnidadeBasica))
                throw new Exception($"Unidade básica {unidade.IdUnidadeBasica} não encontrada!");
            var registro = Banco.Copia<UnidadeDeMedidaDTO>(unidade);
            registro.Abreviatura = abreviatura;
            return Grava(unidades, registro, u => u.Id, (u, id) => u.Id = id, "Unidade de medida");
        }

        // Id 0 inserts; name and unit are required.
        [Rota("EstoquesAPI/ItensDeEstoque/Salva")]
        public static IdentificadorDTO SalvaItemDeEstoque(ItemDeEstoqueDTO item)
        {
            if (string.IsNullOrWhiteSpace(item.Nome))
                throw new Exception("Informe o nome do item de estoque!");
            if (!Banco.Conjunto<UnidadeDeMedidaDTO>("UnidadesDeMedida").Any(u => u.Id == item.IdUnidade))
                throw new Exception("Informe a unidade de medida do item de estoque!");
            var registro = Banco.Copia<ItemDeEstoqueDTO>(item);
            registro.Unidade = null;
            registro.Grupo = null;
            return Grava(Banco.Conjunto<ItemDeEstoqueDTO>("ItensDeEstoque"), registro, i => i.Id, (i, id) => i.Id = id, "Item de estoque");
        }

        [Rota("EstoquesAPI/LotesDeEstoque")]
        public static List<LoteDeEstoqueDTO> ListaLotesDeEstoque(int idItemDeEstoque)
        {
            return Banco.Conjunto<LoteDeEstoqueDTO>("LotesDeEstoque").Where(l => l.IdItemDeEstoque == idItemDeEstoque).OrderBy(l => l.Numero).ToList();
        }

        // Id 0 inserts; the number is required and unique per item; an update must carry the stored TimeStamp.
        [Rota("EstoquesAPI/LotesDeEstoque/Salva")]
        public static IdentificadorDTO SalvaLoteDeEstoque(LoteDeEstoqueDTO lote)
        {
            var lotes = Banco.Conjunto<LoteDeEstoqueDTO>("LotesDeEstoque");
            if (string.IsNullOrWhiteSpace(lote.Numero))
                throw new Exception("Informe o número do lote!");
            if (lotes.Any(l => l.Id != lote.Id && l.IdItemDeEstoque == lote.IdItemDeEstoque && string.Equals(l.Numero, lote.Numero.Trim(), StringComparison.OrdinalIgnoreCase)))
                throw new Exception($"Lote {lote.Numero} já cadastrado para este item!");
            var atual = lotes.FirstOrDefault(l => l.Id == lote.Id);
            if (lote.Id != 0 && atual != null && !(atual.TimeStamp ?? new byte[0]).SequenceEqual(lote.TimeStamp ?? new byte[0]))
                throw new Exception($"O lote {atual.Numero} foi alterado por outro usuário. Atualize os dados e tente novamente.");
            var registro = Banco.Copia<LoteDeEstoqueDTO>(lote);
            registro.Numero = registro.Numero.Trim();
            registro.TimeStamp = Banco.NovoTimeStamp();
            var gravado = Grava(lotes, registro, l => l.Id, (l, id) => l.Id = id, "Lote");
            gravado.TimeStamp = registro.TimeStamp;
            return gravado;
        }

        // Inserts (Id 0, given the next Id) or replaces the record with the same Id.
        internal static IdentificadorDTO Grava<T>(List<T> conjunto, T registro, Func<T, int> id, Action<T, int> atribuiId, string nome)
        {
            if (id(registro) == 0)
            {
                atribuiId(registro, Banco.NovoId(conjunto, id));
                conjunto.Add(registro);
            }
            else
            {
                var indice = conjunto.FindIndex(r => id(r) == id(registro));
                if (indice < 0)
                    throw new Exception($"{nome} {id(registro)} não encontrado!");
                conjunto[indice] = registro;
            }
            return new IdentificadorDTO { Id = id(registro), TimeStamp = Banco.NovoTimeStamp() };
        }
    }

    public static partial class ImobilizadoAPI
    {
        // Id 0 inserts; description is required and the fleet code, when given, unique.
        [Rota("ImobilizadoAPI/ItensDeImobilizado/Salva")]
        public static IdentificadorDTO SalvaItemDeImobilizado(ItemDeImobilizadoDTO item)
        {
            var itens = Banco.Conjunto<ItemDeImobilizadoDTO>("ItensDeImobilizado");
            if (string.IsNullOrWhiteSpace(item.Descricao))
                throw new Exception("Informe a descrição do bem!");
            if (!string.IsNullOrWhiteSpace(item.CodigoDeFrota) && itens.Any(i => i.Id != item.Id && string.Equals(i.CodigoDeFrota, item.CodigoDeFrota.Trim(), StringComparison.OrdinalIgnoreCase)))
                throw new Exception($"Código de frota {item.CodigoDeFrota} já cadastrado!");
            var registro = Banco.Copia<ItemDeImobilizadoDTO>(item);
            return EstoquesAPI.Grava(itens, registro, i => i.Id, (i, id) => i.Id = id, "Bem do imobilizado");
        }
    }
}
