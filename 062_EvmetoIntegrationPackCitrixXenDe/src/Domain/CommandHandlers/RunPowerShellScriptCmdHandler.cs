/*
 * Runs caller-supplied PowerShell text. Validate requires Script Text, and ExecuteCommand passes
 * that text unchanged to XenDesktop.ExecuteScript, then hands the result and the logger to a
 * PowerShellScriptResponsePublisher.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class RunPowerShellScriptCmdHandler : CmdHandlerBase
    {
        public RunPowerShellScriptCmdHandler(IPsGateway psGateway, IActivityLogger logger) : base(psGateway, logger)
        {
        }

        public override void Validate(ActivityCommand command)
        {
            base.Validate(command);
            ValidateRequiredProperty(command, "Script Text");
        }

        public override IPsObjectPublisher ExecuteCommand(ActivityCommand command)
        {
            // No resolve step or further check runs on the text between validation and execution.
            var scriptCode = command.GetPropertyValue<string>("Script Text");

            return new PowerShellScriptResponsePublisher(XenDesktop.ExecuteScript(scriptCode), Logger);
        }
    }
}
