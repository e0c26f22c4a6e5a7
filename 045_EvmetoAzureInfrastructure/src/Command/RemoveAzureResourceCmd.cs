/*
 * Implements Remove-AzureKaResource: the resource IDs and an optional API version go to a
 * RemoveAzureResourceCmdProcessor in its own AppDomain. Each item of the response is written to
 * the pipeline separately, and the domain is unloaded in a finally block.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.CustomAppDomain;

namespace Evmeto.Azure.Infrastructure.Command
{
    [Cmdlet(VerbsCommon.Remove, "AzureKaResource")]
    [OutputType(typeof(PSObject))]
    public class RemoveAzureResourceCmd : AzureCmdBase
    {
        #region Parameters

        /// <summary>
        /// Bound from the pipeline, so each piped ID or object with a ResourceId property runs its
        /// own removal with a new processor domain.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public string[] ResourceId { get; set; }

        /// <summary>
        /// Optional; when omitted, null is passed to WithApiVersion.
        /// </summary>
        [Parameter(Mandatory = false)]
        public string ApiVersion { get; set; }
      
        #endregion

        #region Override Methods

        protected override void ProcessCmd()
        {
            var serviceConfig = ServiceConfig;
            var commandProcessor = CommandProcessorFactory.CreateCommandProcessor<RemoveAzureResourceCmdProcessor>()
                .WithServiceConfig(serviceConfig)
                .WithResourceId(ResourceId)
                .WithApiVersion(ApiVersion);
            try
            {
                var response = commandProcessor.ProcessCmd();
                // Enumerating the response writes one pipeline item per element.
                WriteObject(response, true);
            }
            finally
            {
                // Unloads the domain even when the removal throws.
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }

        #endregion
    }
}
