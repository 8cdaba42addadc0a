/*
 * Batch of DocZip entries, which starts as an empty list rather than null.
 */
using System.Collections.Generic;

namespace Infra.NFe.Conector
{
    public class LoteDistDFeInt
    {
        public List<DocZip> DocsZip { get; set; } = new List<DocZip>();
    }
}
