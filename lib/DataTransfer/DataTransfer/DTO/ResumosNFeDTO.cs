/*
 * Wraps a list of ResumoNFeDTO summaries in a single object.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class ResumosNFeDTO
    {
        public List<ResumoNFeDTO> Resumos { get; set; }
    }
}
