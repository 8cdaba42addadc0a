namespace DataTransfer.DTO
{
    public class SumariosDePesagensDTO
    {
    }
}
