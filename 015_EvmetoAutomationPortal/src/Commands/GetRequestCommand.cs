/*
 * Gets automation requests, either one at a time by ID or as a filtered, sorted and limited list,
 * depending on which parameter set was bound. ProcessRecordCore receives a DomainMapper from the
 * base class and picks the path. In the ID path, each ID gets its own mapper call, and secure data
 * can be included. In the list path, the parameters are copied into the mapper's list options.
 */
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;
using System;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Get, "AutomationRequest", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class GetRequestCommand : AutomationPortalCommandBase
    {
        /// <summary>
        /// Defaults to an empty array rather than null, so BuildFilters always receives a
        /// collection.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [ValidateNotNull]
        [AllowEmptyCollection]
        public PSObject[] Filters { get; set; } = Array.Empty<PSObject>();

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int Limit { get; set; } = 500;

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string OrderBy { get; set; } = "ID";

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public SwitchParameter Descending { get; set; }

        /// <summary>
        /// Bound from the pipeline, so ProcessRecordCore runs once for each piped record.
        /// </summary>
        [Parameter(ParameterSetName = "RequestId", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public int[] RequestId { get; set; }

        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        public SwitchParameter IncludeSecureData { get; set; }

        protected override void ProcessRecordCore( DomainMapper mapper )
        {
            if (ParameterSetName == "RequestId")
            {
                GetRequest( mapper );
            }
            else
            {
                ListRequests( mapper );
            }
        }

        private void GetRequest( DomainMapper mapper )
        {
            // Requests are written in the order the IDs were given, one object per ID.
            foreach (var id in RequestId )
            {
                var request = mapper.GetRequest( id, IncludeSecureData );

                // Pass the response on to the pipeline
                WriteObject( request );
            }
        }

        private void ListRequests( DomainMapper mapper )
        {
            AutomationRequest[] requests = mapper.ListRequests( options =>
            {
                options.Limit = Limit;
                options.Descending = Descending;
                // The OrderBy text, "ID" by default, is resolved against AutomationRequest's
                // members.
                options.OrderBy = ResolveSortOrder<AutomationRequest>( OrderBy );
                options.Filters = FilterBuilder<AutomationRequest>.BuildFilters( Filters ).ToList();
            } );

            // The true argument enumerates the array, so each request is written separately; an
            // empty result writes nothing.
            WriteObject( requests, true );
        }
    }
}
