using System;

namespace Evmeto.AutomationPortal.Core.Data
{
    /// <summary>
    /// REST API Resource that represents identifying information on a field in an offering or a request.
    /// </summary>
    public class FieldDetails
    {
        /// <summary>
        /// Filled by Newtonsoft through the public setters; JSON names match these properties
        /// ignoring case.
        /// </summary>
        public int Id { get; set; }
        public DateTimeOffset Created { get; set; }
        public DateTimeOffset Updated { get; set; }
        public string Name { get; set; }
        public string HelpText { get; set; }
        public FieldType Type { get; set; }
    }
}
