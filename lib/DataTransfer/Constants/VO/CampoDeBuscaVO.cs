/*
 * Search-field value whose private constructor lets Newtonsoft.Json create instances and then set
 * Nome.
 */
using Newtonsoft.Json;

namespace Constants.VO
{
    public class CampoDeBuscaVO
    {
        [JsonConstructor]
        private CampoDeBuscaVO()
        {
        }

        internal CampoDeBuscaVO(string nome)
        {
            Nome = nome;
        }

        public string Nome { get; set; }
    }
}
