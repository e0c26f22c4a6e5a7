namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using EnsureThat;
    using Evmeto.BMC.Helix.Itsm.Activities;
    using Evmeto.BMC.Helix.Itsm.Core;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Newtonsoft.Json;

    /// <summary>
    /// Class GetEntriesRequest.
    /// </summary>
    public sealed class GetEntriesRequest
    {
        /// <summary>
        /// Gets or sets a the internal query. This should conform to the FIQL query format:
        /// https://docs.jboss.org/resteasy/docs/3.0.19.Final/userguide/html_single/index.html#fiql_advanced
        /// </summary>
        /// <value>The query.</value>
        public string InternalQuery { get; set; }

        /// <summary>
        /// Gets or sets a the external query - used when submitting the query to the monitor event queue. This should conform to the FIQL query format:
        /// https://docs.jboss.org/resteasy/docs/3.0.19.Final/userguide/html_single/index.html#fiql_advanced
        /// </summary>
        /// <value>The query.</value>
        public string ExternalQuery { get; set; }

        /// <summary>
        /// Gets or sets the limit.
        /// </summary>
        /// <value>The limit.</value>
        public int? Limit { get; set; }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public int? Offset { get; set; }

        /// <summary>
        /// Gets or sets the sort.
        /// </summary>
        /// <value>The sort.</value>
        public string Sort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GetEntriesRequest"/> is ascending.
        /// </summary>
        /// <value><c>true</c> if this <see cref="GetEntriesRequest"/> is ascending; otherwise, <c>false</c>.</value>
        public bool IsAscending { get; set; }

        /// <summary>
        /// Gets or sets the filters to apply to the result set.
        /// </summary>
        public IFilterCollection Filters { get; set; }

        /// <summary>
        /// Gets or sets the fields.
        /// </summary>
        /// <value>The fields.</value>
        public string Fields { get; set; }
    }
}
