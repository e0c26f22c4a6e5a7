/*
 * Implements the Get-HaloItsmAsset cmdlet, which fetches assets through an IDomainMapper supplied
 * by the base class. Under the ID parameter set, each bound asset ID is looked up one by one.
 * Under the Default set, the filter, paging and sort parameters are copied into a single list
 * request. Either way, the resulting sequence is written to the pipeline one asset at a time.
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
    /// Returns Halo ITSM asset information.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "HaloItsmAsset", DefaultParameterSetName="Default")]
    [OutputType(typeof(Asset))]
    public sealed class GetAssetCommand : HaloItsmCommandBase
    {
        /// <summary>
        /// Gets or sets the asset ID.
        /// </summary>
        [SmartParameter, Parameter(ParameterSetName="ID", Mandatory=true, ValueFromPipeline=true, ValueFromPipelineByPropertyName=true)]
        public int[] AssetId { get; set; }

        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public int? ClientId { get; set; }

        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public SwitchParameter IncludeInactive { get; set; }
        
        /// <summary>
        /// Gets or sets the maximum number of assets that will be returned.
        /// </summary>
        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public int Limit { get; set; } = DefaultLimit;

        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public string Search { get; set; }

        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public int? SiteId { get; set; }

        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public int? TicketId { get; set; }

        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public string Username { get; set; }

        /// <summary>
        /// ValidateNotNullOrEmpty only rejects an empty value when OrderBy is actually supplied;
        /// left unbound, it stays null.
        /// </summary>
        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false), ValidateNotNullOrEmpty]
        public string OrderBy { get; set; }

        [SmartParameter, Parameter(ParameterSetName="Default", Mandatory=false)]
        public SwitchParameter Descending { get; set; }

        /// <inheritdoc/>
        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            // enumerateCollection makes each asset a separate pipeline object, and because the ID
            // branch uses a lazy Select, the GetAsset calls run while WriteObject enumerates.
            WriteObject(GetAssets(mapper), enumerateCollection: true);
        }

        private IEnumerable<Asset> GetAssets(IDomainMapper mapper)
        {
            // AssetId is mandatory in the ID set, so it is always bound whenever this branch runs.
            if (ParameterSetName == "ID")
            {
                return AssetId.Select(mapper.GetAsset);
            }
            else
            {
                // The callback fills the mapper's request object: nullable filters that were not
                // supplied are passed as null, and an unset Limit carries DefaultLimit.
                return mapper.ListAssets(request =>
                    {
                        request.Limit = Limit;
                        request.SiteId = SiteId;
                        request.Search = Search;
                        request.ClientId = ClientId;
                        request.TicketId = TicketId;
                        request.Username = Username;
                        request.Descending = Descending;
                        request.OrderBy = OrderBy.GetJsonName<Asset>();
                        request.IncludeInactive = IncludeInactive;
                    });
            }
        }
    }
}
