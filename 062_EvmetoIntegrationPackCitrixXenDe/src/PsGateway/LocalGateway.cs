/*
 * Runs PowerShell commands in a runspace on the local machine. OpenRunspace opens the runspace and
 * then loads the snap-in named by SnapinName, so the snap-in's commands are available to later
 * Execute calls.
 */
using System;
using System.Globalization;
using System.Management.Automation.Runspaces;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    public class LocalGateway : PsGatewayBase

    {
        public LocalGateway(IActivityLogger logger) : base(logger)
        {
        }

        public override void OpenRunspace()
        {
            // The snap-in is added through ExecuteScript, which needs the runspace opened just
            // before.
            OpenLocalRunspace();
            AddXenDesktopPsSnapin();
        }

        private void AddXenDesktopPsSnapin()
        {
            string commandText = string.Format(CultureInfo.InvariantCulture, "Add-PSSnapIn -Name {0}", SnapinName);
            ExecuteScript(commandText);
        }

        private void OpenLocalRunspace()
        {
            try
            {
                Runspace = RunspaceFactory.CreateRunspace();
                Logger.LogInfo("Trying to open a local runspace.");
                Runspace.Open();
                Logger.LogInfo("Successfully opened a local runspace.");
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.PowerShellOpenLocalRunspaceException(ex);
            }
        }
    }
}
