/*
 * Implements Get-AzureKaResource, which looks up resources by ID, by tag name, by tag name and
 * value, or by a filter list. The cmdlet only gathers parameters; the lookup runs in a
 * GetAzureResourceCmdProcessor in a separate AppDomain, and the active parameter set name tells
 * that processor which query to run.
 */
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.CustomAppDomain;

namespace Evmeto.Azure.Infrastructure.Command
{
    [Cmdlet(VerbsCommon.Get, "AzureKaResource")]
    [OutputType(typeof(PSObject))]
    public class GetAzureResourceCmd : AzureCmdBase
    {
        #region Parameters

        /// <summary>
        /// Bound from the pipeline, so each piped ID or each object with a ResourceId property
        /// triggers its own ProcessRecord pass and a processor domain of its own.
        /// </summary>
        [Parameter(ParameterSetName = "GetById", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public string[] ResourceId { get; set; }

        [Parameter(ParameterSetName = "GetByTagName", Mandatory = true)]
        [Parameter(ParameterSetName = "GetByTagNameAndValue", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TagName { get; set; }

        /// <summary>
        /// Mandatory, yet it may be null or empty; it is passed unchanged to the tag-and-value
        /// query.
        /// </summary>
        [Parameter(ParameterSetName = "GetByTagNameAndValue", Mandatory = true)]
        [AllowNull]
        [AllowEmptyString]
        public string TagValue { get; set; }

        /// <summary>
        /// Only in the Default set; the processor turns these objects into one filter string for
        /// the general resource query.
        /// </summary>
        [Parameter(ParameterSetName = "Default")]
        [AllowEmptyCollection]
        public PSObject[] Filters { get; set; }

        #endregion

        #region Override Methods

        protected override void ProcessCmd()
        {
            var serviceConfig = ServiceConfig;
            var commandProcessor = CommandProcessorFactory.CreateCommandProcessor<GetAzureResourceCmdProcessor>()
                .WithServiceConfig(serviceConfig)
                .WithResourceId(ResourceId)
                .WithTagName(TagName)
                .WithTagValue(TagValue)
                .WithFilters(Filters);

            try
            {
                // The set name picks the query; any name other than the three tag or ID sets leads
                // to the filtered listing.
                var resources = commandProcessor.ProcessCmd(ParameterSetName);
                // With enumerate set to true, each resource object is written to the pipeline as
                // its own item rather than as a single list.
                WriteObject(resources, true);
            }
            finally
            {
                // Runs even when the query throws, so the processor domain does not outlive this
                // record.
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }

        #endregion
    }
}
