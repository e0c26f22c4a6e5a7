/*
 * Implements Set-AzureKaResourceTag: it passes resource IDs, a tag name, an optional tag value and
 * a wait time to a SetAzureResourceTagCmdProcessor in a separate AppDomain. Each item of the
 * response is written to the pipeline, and the domain is unloaded in a finally block.
 */
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.CustomAppDomain;

namespace Evmeto.Azure.Infrastructure.Command
{
    [Cmdlet(VerbsCommon.Set, "AzureKaResourceTag", DefaultParameterSetName = "Default")]
    [OutputType(typeof(string))]
    public class SetAzureResourceTagCmd : AzureCmdBase
    {
        #region Parameters

        /// <summary>
        /// Unlike the other resource cmdlets, this one takes no pipeline input, and it accepts an
        /// empty array, which is passed on as is.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [ValidateNotNull]
        [AllowEmptyCollection]
        public string[] ResourceId { get; set; }

        /// <summary>
        /// Mandatory, but an empty string is allowed and reaches WithTagName unchanged.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [AllowEmptyString]
        public string TagName { get; set; }

        /// <summary>
        /// ValidateNotNull only checks a value that is actually given; when the parameter is
        /// omitted it stays null and is passed on as null.
        /// </summary>
        [Parameter(ParameterSetName = "Default")]
        [ValidateNotNull]
        public string TagValue { get; set; }

        /// <summary>
        /// An omitted wait reaches WithWait as the int default of 0.
        /// </summary>
        [Parameter(ParameterSetName = "Default")]
        [ValidateNotNull]
        public int WaitSeconds { get; set; }

        #endregion

        #region Override Methods

        protected override void ProcessCmd()
        {
            var serviceConfig = ServiceConfig;
            var commandProcessor = CommandProcessorFactory.CreateCommandProcessor<SetAzureResourceTagCmdProcessor>()
                .WithServiceConfig(serviceConfig)
                .WithResourceId(ResourceId)
                .WithTagName(TagName)
                .WithTagValue(TagValue)
                .WithWait(WaitSeconds);
            try
            {
                var response = commandProcessor.ProcessCmd();
                // Enumerating writes one pipeline item per element of the response.
                WriteObject(response, true);
            }
            finally
            {
                // Unloads the processor domain whether the call succeeds or throws.
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }

        #endregion
    }
}
