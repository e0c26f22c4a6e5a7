/*
 * Label and hint text for a table or one of its fields.
 */
namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public class SysDocumentationRecord
    {
        public string Element { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string Hint { get; set; }
    }
}
