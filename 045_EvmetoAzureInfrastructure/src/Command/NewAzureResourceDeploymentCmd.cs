/*
 * Implements New-AzureKaResourceDeployment: it forwards a deployment name, an optional location, a
 * resource group, a template and a parameter table to a NewAzureResourceDeploymentCmdProcessor in
 * a separate AppDomain. It writes that processor's single result and then unloads the domain.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.CustomAppDomain;

namespace Evmeto.Azure.Infrastructure.Command
{
    [Cmdlet(VerbsCommon.New, "AzureKaResourceDeployment")]
    [OutputType(typeof (PSObject))]
    public class NewAzureResourceDeploymentCmd : AzureCmdBase
    {
        #region Parameters
        
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string DeploymentName { get; set; }

        /// <summary>
        /// Optional; when omitted it stays null and is still passed to WithLocation.
        /// </summary>
        [Parameter(Mandatory = false)]
        public string Location { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string ResourceGroup { get; set; }
        
        /// <summary>
        /// Taken as text and passed to the processor unchanged; this cmdlet does not parse or check
        /// it.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Template { get; set; }

        /// <summary>
        /// The table must be present but may be empty; its entries go to the processor as given.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Parameters { get; set; }

        #endregion

        #region Override Methods

        protected override void ProcessCmd()
        {
            var serviceConfig = ServiceConfig;
            var commandProcessor = CommandProcessorFactory.CreateCommandProcessor<NewAzureResourceDeploymentCmdProcessor>()
                .WithServiceConfig(serviceConfig)
                .WithDeploymentName(DeploymentName)
                .WithLocation(Location)
                .WithResourceGroup(ResourceGroup)
                .WithTemplate(Template)
                .WithParameters(Parameters);
            try
            {
                var result = commandProcessor.ProcessCmd();
                // Written without enumeration, so the result goes to the pipeline as one object
                // even if it is a collection.
                WriteObject(result);
            }
            finally
            {
                // Unloads the processor domain on both success and failure.
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }

        #endregion
    }
}
