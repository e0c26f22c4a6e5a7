/*
 * Cmdlet that returns the history entries for the given alert IDs. It uses a
 * GetAzureAlertHistoryCmdProcessor created in a fresh AppDomain for each pipeline record and
 * released afterwards.
 */
using Evmeto.Azure.Monitor.CustomAppDomain;
using System.Management.Automation;

namespace Evmeto.Azure.Monitor.Command
{
    [Cmdlet(VerbsCommon.Get, "AzureKaAlertHistory")]
    [OutputType(typeof(PSObject))]
    public class GetAzureAlertHistory : AzureCmdBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public string[] AlertId { get; set; }

        protected override void ProcessCmd()
        {
            var commandProcessor = CommandProcessorFactory.CreateCommandProcessor<GetAzureAlertHistoryCmdProcessor>();

            try
            {
                // Configuration is read inside the try, so a missing connection field still leads
                // to the processor's disposal and the domain's unload.
                commandProcessor
                    .WithServiceConfig(AzureServiceConfig)
                    .WithAlertId(AlertId);
                var result = commandProcessor.ProcessCmd();
                WriteObject(result, enumerateCollection: true);
            }
            finally
            {
                commandProcessor.Dispose();
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }
    }
}
