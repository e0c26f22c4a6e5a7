/*
 * Implements Get-AzureKaResourceGroup: the cmdlet collects a group name or tag criteria and hands
 * them, together with the active parameter set name, to a GetAzureResourceGroupCmdProcessor in its
 * own AppDomain. The results are written to the pipeline item by item, and the domain is unloaded
 * afterwards whether or not the call succeeds.
 */
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.CustomAppDomain;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Command
{
    /// <summary>
    /// No parameter belongs to "Default", so a call that gives only Connection resolves to that
    /// set, and its name is passed to the processor.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "AzureKaResourceGroup", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetAzureResourceGroupCmd : AzureCmdBase
    {
        #region Properties
        /// <summary>
        /// Only set in GetByName; in the other sets it stays null and is still passed to WithName.
        /// </summary>
        [Parameter(ParameterSetName = "GetByName", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Name { get; set; }

        [Parameter(ParameterSetName = "GetByTagName", Mandatory = true)]
        [Parameter(ParameterSetName = "GetByTagNameAndValue", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TagName { get; set; }

        /// <summary>
        /// Mandatory in its set, yet null or an empty string is accepted and passed on unchanged.
        /// </summary>
        [Parameter(ParameterSetName = "GetByTagNameAndValue", Mandatory = true)]
        [AllowNull]        
        [AllowEmptyString]
        public string TagValue { get; set; }
        #endregion

        #region Override Methods

        protected override void ProcessCmd()
        {
            var serviceConfig = ServiceConfig;
            var commandProcessor = CommandProcessorFactory.CreateCommandProcessor<GetAzureResourceGroupCmdProcessor>()
                .WithServiceConfig(serviceConfig)
                .WithName(Name)
                .WithTagName(TagName)
                .WithTagValue(TagValue);

            try
            {
                // The parameter set name is what lets the processor tell a name lookup from the
                // tag lookups.
                var response = commandProcessor.ProcessCmd(ParameterSetName);
                WriteObject(response, true);
            }
            finally
            {
                // Unloads the processor's domain even when ProcessCmd throws.
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }
        #endregion
    }
}
