/*
 * Builds an .xlsx path in the temp folder from the current time to the second plus the first eight
 * hex digits of a new GUID, so two calls in the same second still differ.
 */
using System;
using System.IO;

namespace ExcelUtility
{
    public class ExcelFileNameGenerator
    {
        public string Name() => Path.Combine(Path.GetTempPath(), "Planilha-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".xlsx");
    }
}
