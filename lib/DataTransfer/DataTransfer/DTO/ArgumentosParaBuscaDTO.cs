/*
 * Pairs a search field with the text to look for. The parameterless constructor leaves both null.
 */
using Constants.VO;

namespace DataTransfer.DTO
{
    public class ArgumentosParaBuscaDTO
    {
        public ArgumentosParaBuscaDTO() { }
        public ArgumentosParaBuscaDTO(CampoDeBuscaVO campo, string texto)
        {
            Campo = campo;
            Texto = texto;
        }
        public CampoDeBuscaVO Campo { get; set; }
        public string Texto { get; set; }
    }
}
