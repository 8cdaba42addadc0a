/*
 * Carries an agricultural operation's id, name and active flag.
 */
namespace DataTransfer.DTO
{
    public class OperacaoAgricolaDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public bool IsAtiva { get; set; }
    }
}
