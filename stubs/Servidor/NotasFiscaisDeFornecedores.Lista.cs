// Part of the stand-in for the ERP server: the saves of the purchase-invoice list's dialogs and of its NF-e import (supplier equivalences, notes, input-application forms, herd movements).
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Servidor
{
    public static partial class EstoquesAPI
    {
        // Upsert on (supplier, class, value): the import saves the unit an XML abbreviation stands for.
        [Rota("EstoquesAPI/EquivalenciasFornecedores/Salva")]
        public static void SalvaEquivalenciaDeFornecedor(EquivalenciasFornecedorDTO.Item equivalencia)
        {
            var equivalencias = Banco.Conjunto<EquivalenciasFornecedorDTO.Item>("EquivalenciasFornecedores");
            equivalencias.RemoveAll(e => e.IdFornecedor == equivalencia.IdFornecedor && e.Classe == equivalencia.Classe && e.Valor == equivalencia.Valor);
            equivalencias.Add(equivalencia);
        }
    }

    public static partial class FerramentasAPI
    {
        [Rota("FerramentasAPI/Anotacoes/Salva")]
        public static IdentificadorDTO SalvaAnotacao(Anotacao anotacao)
        {
            var anotacoes = Banco.Conjunto<Anotacao>("Anotacoes");
            anotacao.Id = Banco.NovoId(anotacoes, a => a.Id);
            anotacoes.Add(anotacao);
            return new IdentificadorDTO { Id = anotacao.Id };
        }
    }

    public static partial class ControleAgricolaAPI
    {
        [Rota("ControleAgricolaAPI/FichasDeAplicacaoDeInsumos/Salva")]
        public static IdentificadorDTO SalvaFichaDeAplicacaoDeInsumos(FichaDeAplicacaoDeInsumos ficha)
        {
            var fichas = Banco.Conjunto<FichaDeAplicacaoDeInsumos>("FichasDeAplicacaoDeInsumos");
            ficha.Id = Banco.NovoId(fichas, f => f.Id);
            fichas.Add(ficha);
            return new IdentificadorDTO { Id = ficha.Id };
        }
    }

    public static partial class PecuariaAPI
    {
        // IdMovimento 0 inserts; an edit keeps the stored invoice link.
        [Rota("PecuariaAPI/MovimentosDeRebanho/Salva")]
        public static IdentificadorDTO SalvaMovimentoDeRebanho(MovimentoDeRebanho movimento)
        {
            if (movimento.IdMovimento == 0)
                movimento.IdMovimento = Banco.NovoId(Movimentos, m => m.IdMovimento);
            else
            {
                var armazenado = Movimento(movimento.IdMovimento);
                movimento.IdNotaDeFornecedor = armazenado.IdNotaDeFornecedor;
                Movimentos.Remove(armazenado);
            }
            Movimentos.Add(movimento);
            return new IdentificadorDTO { Id = movimento.IdMovimento };
        }
    }
}
