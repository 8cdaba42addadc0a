/*
 * The outer class has no members of its own and only nests Movimento. Movimento repeats the scalar
 * fields of MovimentoDeRebanhoDTO but has no UnidadeDoPreco and no Itens.
 */
namespace DataTransfer.DTO
{
    public class MovimentosDeRebanhoDTO
    {
        public class Movimento
        {
            public int IdMovimento { get; set; }
            public System.DateTime Data { get; set; }
            public string Natureza { get; set; }
            public string Descricao { get; set; }
            public decimal Quantidade { get; set; }
            public decimal Valor { get; set; }
        }
    }
}
