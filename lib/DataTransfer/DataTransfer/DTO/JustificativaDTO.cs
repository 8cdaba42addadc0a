/*
 * Carries the settings and entered text for a justification: a title, a text, minimum and maximum
 * lengths, and two flags.
 */
namespace DataTransfer.DTO
{
    public class JustificativaDTO
    {
        public string Titulo { get; set; }
        public string Texto { get; set; }
        public int ComprimentoMinimo { get; set; }
        public int ComprimentoMaximo { get; set; }
        public bool IsAceitarReturn { get; set; }
        public bool IsTextoObrigatorio { get; set; }
    }
}
