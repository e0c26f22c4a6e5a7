/*
 * Implements Remove-AzureKaResourceTag: it sends the resource IDs, the name of the tag to remove
 * and a wait time in seconds to a RemoveAzureResourceTagCmdProcessor in a separate AppDomain. The
 * response is written item by item, and the domain is unloaded in a finally block.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.CustomAppDomain;

namespace Evmeto.Azure.Infrastructure.Command
{
    [Cmdlet(VerbsCommon.Remove, "AzureKaResourceTag")]
    [OutputType(typeof(string))]
    public class RemoveAzureResourceTagCmd : AzureCmdBase
    {
        #region Parameters

        /// <summary>
        /// Bound from the pipeline, so each piped item gets its own removal, license check and
        /// processor domain.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public string[] ResourceId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TagName { get; set; }

        /// <summary>
        /// When not given, the int keeps its default of 0, and that 0 is what WithWait receives.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public int WaitSeconds { get; set; }

        #endregion

        #region Override Methods

        protected override void ProcessCmd()
        {
            var serviceConfig = ServiceConfig;
            var commandProcessor = CommandProcessorFactory.CreateCommandProcessor<RemoveAzureResourceTagCmdProcessor>()
                .WithServiceConfig(serviceConfig)
                .WithResourceId(ResourceId)
                .WithTagName(TagName)
                .WithWait(WaitSeconds);
            try
            {
                var response = commandProcessor.ProcessCmd();
                // Each element of the response becomes its own pipeline item.
                WriteObject(response, true);
            }
            finally
            {
                // Unloads the processor domain whether or not the call succeeded.
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }

        #endregion
    }
}
