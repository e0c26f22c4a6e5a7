/*
 * Cmdlet that fetches alerts by ID, by a named time range, by a start/end pair or with no range,
 * optionally filtered and sorted. It forwards every parameter to a GetAzureAlertCmdProcessor built
 * in its own AppDomain and passes ParameterSetName so the processor knows which values were bound.
 * It writes each result item to the pipeline, then disposes the processor and unloads its domain.
 */
using Evmeto.Azure.Monitor.CustomAppDomain;
using System;
using System.Management.Automation;

namespace Evmeto.Azure.Monitor.Command
{
    [Cmdlet(VerbsCommon.Get, "AzureKaAlert", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetAzureAlert : AzureCmdBase
    {
        [Parameter(Mandatory = true, ParameterSetName = "GetById", ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public string[] AlertId { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "TimeRange")]
        [ValidateNotNullOrEmpty]
        public string TimeRange { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "CustomTimeRange")]
        [ValidateNotNull]
        public DateTime Start { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "CustomTimeRange")]
        [ValidateNotNull]
        public DateTime End { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "TimeRange")]
        [Parameter(Mandatory = false, ParameterSetName = "CustomTimeRange")]
        public PSObject[] Filters { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "TimeRange")]
        [Parameter(Mandatory = false, ParameterSetName = "CustomTimeRange")]
        public string SortBy { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "TimeRange")]
        [Parameter(Mandatory = false, ParameterSetName = "CustomTimeRange")]

        public SwitchParameter Ascending { get; set; } = false;

        protected override void ProcessCmd()
        {
            // Reading AzureServiceConfig here, before the processor's AppDomain is created, means
            // a missing connection field throws while no domain exists yet.
            var serviceConfig = AzureServiceConfig;
            // Start and End are passed even outside the CustomTimeRange set, where they hold
            // default(DateTime); unbound arrays and strings arrive as null.
            var commandProcessor = CommandProcessorFactory.CreateCommandProcessor<GetAzureAlertCmdProcessor>()
                .WithServiceConfig(serviceConfig)
                .WithAlertId(AlertId)
                .WithTimeRange(TimeRange)
                .WithCustomTimeRange(Start, End)
                .WithFilters(Filters)
                .WithSortBy(SortBy)
                .WithAscending(Ascending.IsPresent);

            try
            {
                // The set name, such as "GetById" or "Default", is the only signal of which passed
                // values the user actually bound.
                var result = commandProcessor.ProcessCmd(ParameterSetName);
                WriteObject(result, enumerateCollection: true);
            }
            finally
            {
                // Dispose runs through the proxy into the child domain, so it must come before the
                // unload; the AppDomain property is also read while that domain still exists.
                commandProcessor.Dispose();
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }
    }
}
