/*
 * Implements the Get-HaloItsmClient cmdlet on the same pattern as the asset command. The ID
 * parameter set resolves each bound client ID through the mapper, while the Default set builds one
 * list request from search, paging, top-level and sort options. Results are streamed to the
 * pipeline item by item.
 */
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;


namespace Evmeto.HaloItsm.Commands
{
    /// <summary>
    /// Returns Halo ITSM client records.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "HaloItsmClient", DefaultParameterSetName="Default")]
    [OutputType(typeof(Client))]
    public sealed class GetClientCommand : HaloItsmCommandBase
    {
        /// <summary>
        /// Gets or sets the ID of the client to be returned.
        /// </summary>
        [SmartParameter, Parameter(ParameterSetName="ID", Mandatory=true, ValueFromPipeline=true, ValueFromPipelineByPropertyName=true)]
        public int[] ClientId { get; set; }
        
        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public SwitchParameter IncludeInactive { get; set; }

        /// <summary>
        /// Search here also carries ValidateNotNullOrEmpty, so an empty search string is rejected
        /// at binding rather than sent.
        /// </summary>
        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false), ValidateNotNullOrEmpty]
        public string Search { get; set; }

        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public int Limit { get; set; } = DefaultLimit;

        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public int? TopLevelId { get; set; }

        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false), ValidateNotNullOrEmpty]
        public string OrderBy { get; set; }

        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public SwitchParameter Descending { get; set; }

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            // Each client is written as its own pipeline object, and in the ID branch the lookups
            // happen lazily during this enumeration.
            WriteObject(GetClients(mapper), enumerateCollection: true);            
        }

        private IEnumerable<Client> GetClients(IDomainMapper mapper)
        {
            if (ParameterSetName == "ID")
            {
                return ClientId.Select(mapper.GetClient);
            }
            else
            {                
                // Only the Default-set properties are copied into the request, and OrderBy is
                // passed through GetJsonName for the Client model rather than sent as typed.
                return mapper.ListClients(request =>
                {
                    request.Search = Search;
                    request.Limit = Limit;
                    request.Descending = Descending;
                    request.TopLevelId = TopLevelId;
                    request.IncludeInactive = IncludeInactive;
                    request.OrderBy = OrderBy.GetJsonName<Client>();
                });
            }
        }
    }
}
