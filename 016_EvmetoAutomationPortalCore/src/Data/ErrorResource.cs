using System.Collections.Generic;

namespace Evmeto.AutomationPortal.Core.Data
{
    /// <summary>
    /// Error returned from a request to the Automation Portal REST API
    /// </summary>
    public class ErrorResource : ResourceBase
    {
        /// <summary>
        /// Error texts from the response body. They are joined with "; " into the wrapping
        /// exception's message.
        /// </summary>
        public List<string> errorMessages { get; set; }
    }
}
