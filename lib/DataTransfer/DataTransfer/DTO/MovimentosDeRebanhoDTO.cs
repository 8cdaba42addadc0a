namespace DataTransfer.DTO
{
    public class MovimentosDeRebanhoDTO
    {
        public class Movimento
        {
            public int IdMovimento { get; set; }
        }
    }
}
