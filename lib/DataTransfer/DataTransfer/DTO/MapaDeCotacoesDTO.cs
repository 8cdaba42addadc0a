using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class MapaDeCotacoesDTO
    {
        public int Id { get; set; }
        public List<FornecedorDTO> Fornecedores { get; set; }
        public List<ArquivoDTO> DocumentosAnexados { get; set; }
        public class FornecedorDTO
        {
            public string NomeFantasia { get; set; }
            public string NomeDoContato { get; set; }
        }
    }
}
