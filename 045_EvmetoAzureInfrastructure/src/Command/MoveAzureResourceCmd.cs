/*
 * Implements Move-AzureKaResource: it passes the resource IDs and a target resource group ID to a
 * MoveAzureResourceCmdProcessor created in its own AppDomain. The processor's list of strings is
 * written to the pipeline one entry at a time, and the domain is unloaded in a finally block.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.CustomAppDomain;

namespace Evmeto.Azure.Infrastructure.Command
{
    [Cmdlet(VerbsCommon.Move, "AzureKaResource")]
    [OutputType(typeof(string))]
    public class MoveAzureResourceCmd : AzureCmdBase
    {
        #region Parameters

        /// <summary>
        /// Bound from the pipeline, so every piped item runs a separate move with its own processor
        /// domain and license check.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public string[] ResourceId { get; set; }

        /// <summary>
        /// Gets or sets the new resource group Id.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string NewResourceGroupId { get; set; }

        #endregion

        #region Override Methods

        protected override void ProcessCmd()
        {
            var serviceConfig = ServiceConfig;
            var commandProcessor = CommandProcessorFactory.CreateCommandProcessor<MoveAzureResourceCmdProcessor>()
               .WithServiceConfig(serviceConfig)
               .WithResourceId(ResourceId)
               .WithNewResourceGroupId(NewResourceGroupId);
            try
            {
                // The processor takes no parameter set name here, since this cmdlet has only one
                // way to be called.
                IList<string> response = commandProcessor.ProcessCmd();
                // Enumerating writes each string as a separate pipeline item.
                WriteObject(response, true);
            }
            finally
            {
                // Unloads the domain whether or not the move succeeded.
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }

        #endregion
    }
}
