using System;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph
{
    /// <summary>
    /// Exception from making a request to the Graph Service.
    /// </summary>
    public class GraphServiceException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphServiceException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public GraphServiceException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphServiceException"/> class.
        /// </summary>
        /// <param name="graphError">The Graph error.</param>
        public GraphServiceException(GraphError graphError) : base(graphError.Message)
        {
            // Message comes from graphError.Message, so graphError must not be null; the full
            // error stays reachable here for callers that need Code or InnerError.
            this.GraphError = graphError;
        }

        /// <summary>
        /// Gets or sets the Graph error.
        /// </summary>
        public GraphError GraphError { get; set; }
    }
}
