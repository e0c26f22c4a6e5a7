/*
 * Implements Remove-AzureKaVm: it passes VM IDs and three switches, for disks, network interfaces
 * and public IPs, to a RemoveAzureVmCmdProcessor in its own AppDomain. Each item of the response
 * is written to the pipeline, and the domain is unloaded afterwards even on failure.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.CustomAppDomain;

namespace Evmeto.Azure.Infrastructure.Command
{
    [Cmdlet(VerbsCommon.Remove, "AzureKaVm")]
    [OutputType(typeof(PSObject))]
    public class RemoveAzureVmCmd : AzureCmdBase
    {
        #region Parameters

        /// <summary>
        /// The ResourceId alias lets objects that carry a ResourceId property bind by property
        /// name, and each piped item runs a separate removal.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [Alias("ResourceId")]
        public string[] VmId { get; set; }

        /// <summary>
        /// Omitted switches stay off, with IsPresent false, and are still passed to the processor
        /// so it gets an explicit value for each option.
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter RemoveDisks { get; set; }

        [Parameter(Mandatory = false)]        
        public SwitchParameter RemoveNics { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter RemovePublicIps { get; set; }

      
        #endregion

        #region Override Methods

        protected override void ProcessCmd()
        {
            var serviceConfig = ServiceConfig;
            var commandProcessor = CommandProcessorFactory.CreateCommandProcessor<RemoveAzureVmCmdProcessor>()
                .WithServiceConfig(serviceConfig)
                .WithVmId(VmId)
                .WithRemoveDisks(RemoveDisks)
                .WithRemoveNics(RemoveNics)
                .WithRemovePublicIps(RemovePublicIps);
            try
            {
                var response = commandProcessor.ProcessCmd();
                // Enumeration writes each element of the response as a separate pipeline item.
                WriteObject(response, true);
            }
            finally
            {
                // Unloads the domain even if the removal throws.
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }

        #endregion
    }
}
