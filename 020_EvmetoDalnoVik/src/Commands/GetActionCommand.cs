/*
 * Reads actions either one at a time by id or as a single filtered, sorted and size-limited query.
 * Both paths take the output field list from the provider and turn each returned record into a
 * PSObject shaped by those outputs. In the query path, the user's field, filter and sort names are
 * resolved against provider metadata, and the cmdlet name is passed along for error reporting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.DalnoVik.Common;
using static Evmeto.DalnoVik.Common.Strings.ParameterSets;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.DalnoVik.Commands
{
    [Cmdlet(VerbsCommon.Get, "DalnoVikAction")]
    [OutputType(typeof(PSObject))]
    public class GetActionCommand : DalnoVikCommandBase
    {
        /// <summary>
        /// Row cap used when -Limit is not given; it is sent to the service as MaxRows.
        /// </summary>
        public const int LimitDefault = 1000;

        [Parameter(
            ParameterSetName = ByActionId,
            Mandatory = true,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [Alias("Action ID")]
        public long[] ActionId { get; set; }

        [Parameter(
            ParameterSetName = ByFilter,
            Mandatory = true)]
        [ValidateNotNull]
        public PSObject[] Filters { get; set; }

        [Parameter(
            ParameterSetName = Default,
            Mandatory = false)]
        [Parameter(
            ParameterSetName = ByFilter,
            Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string OrderBy { get; set; }

        [Parameter(
            ParameterSetName = Default,
            Mandatory = false)]
        [Parameter(
            ParameterSetName = ByFilter,
            Mandatory = false)]
        public SwitchParameter Descending { get; set; } = false;

        [Parameter(
            ParameterSetName = Default,
            Mandatory = false)]
        [Parameter(
            ParameterSetName = ByFilter,
            Mandatory = false)]
        public int Limit { get; set; } = LimitDefault;
        
        [Parameter(
            ParameterSetName = Default,
            Mandatory = false)]
        [Parameter(
            ParameterSetName = ByFilter,
            Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Fields { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var service = new DalnoVikService(ServiceConfig);
            var provider = new DalnoVikProvider(service);
            var outputs = provider.GetActionOutputs;
            var metadata = provider.Metadata;
            
            if (ParameterSetName == ByActionId)
            {
                GetAction(service, outputs);
                return;
            }

            GetActions(service, outputs, metadata);
        }

        void GetAction(IDalnoVikService service, IList<OutputInfo> outputs)
        {
            // Makes one service call per id and writes each result as soon as it arrives.
            foreach (var reqNo in ActionId)
            {
                var evRecord = service.GetAction(reqNo);
                WriteObject(ToPsObject(evRecord, outputs));
            }
        }

        void GetActions(IDalnoVikService service, IList<OutputInfo> outputs, DalnoVikMetadata metadata)
        {
            var getParams = new GetParams { MaxRows = Limit };
            // With -Fields, the user's list is resolved through metadata. Otherwise the field
            // names are taken from the output definitions.
            getParams.Fields = !Fields.IsNullOrEmpty()
                ? GetFieldNames("Get-DalnoVikAction", Fields, metadata)
                : GetFieldNames(outputs);
            // Filters are bound only in the ByFilter set, so the default set runs an unfiltered
            // query.
            if (!Filters.IsNullOrEmpty())
            {
                getParams.Filters = BuildDalnoVikFilters("Get-DalnoVikAction", Filters, metadata);
            }
            if (!OrderBy.IsNullOrEmpty())
            {
                getParams.SortField = GetFullName("Get-DalnoVikAction", OrderBy, metadata);
                getParams.Descending = Descending;
            }

            var actions = service.GetActions(getParams).Records;
            // Select converts records lazily, and because enumeration is on they are written one
            // by one.
            WriteObject(actions.Select(record => ToPsObject(record, outputs)), true);
        }
    }
}
