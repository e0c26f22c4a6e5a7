/*
 * Cmdlet that sets the given alerts to NewState through a SetAzureAlertStateCmdProcessor running
 * in its own AppDomain. It writes the processor's string results to the pipeline one by one.
 */
using Evmeto.Azure.Monitor.CustomAppDomain;
using System.Management.Automation;

namespace Evmeto.Azure.Monitor.Command
{
    [Cmdlet(VerbsCommon.Set, "AzureKaAlertState")]
    [OutputType(typeof(string))]
    public class SetAzureAlertState : AzureCmdBase
    {
        /// <summary>
        /// Because IDs can come from the pipeline, each piped record repeats the license check and
        /// creates a new AppDomain.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public string[] AlertId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string NewState { get; set; }

        protected override void ProcessCmd()
        {
            var commandProcessor = CommandProcessorFactory.CreateCommandProcessor<SetAzureAlertStateCmdProcessor>();

            try
            {
                commandProcessor
                    .WithServiceConfig(AzureServiceConfig)
                    .WithAlertId(AlertId)
                    .WithNewState(NewState);

                var result = commandProcessor.ProcessCmd();
                WriteObject(result, enumerateCollection: true);
            }
            finally
            {
                // Dispose must precede the unload, because the processor is a proxy into the
                // domain being unloaded.
                commandProcessor.Dispose();
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }
    }
}
