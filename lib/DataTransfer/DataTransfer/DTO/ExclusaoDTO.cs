/*
 * Groups a list of Ids with one JustificativaDTO shared by all of them.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class ExclusaoDTO
    {
        public List<int> Ids { get; set; }
        public JustificativaDTO Justificativa { get; set; }
    }
}
