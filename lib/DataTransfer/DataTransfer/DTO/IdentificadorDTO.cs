/*
 * Pairs an Id with a TimeStamp byte array.
 */
namespace DataTransfer.DTO
{
    public class IdentificadorDTO
    {
        public int Id { get; set; }
        public byte[] TimeStamp { get; set; }
    }
}
