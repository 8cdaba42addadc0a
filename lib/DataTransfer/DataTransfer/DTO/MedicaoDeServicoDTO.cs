namespace DataTransfer.DTO
{
    public class MedicaoDeServicoDTO
    {
    }
}
