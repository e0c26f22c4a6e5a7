/*
 * Opens a WSMan runspace, then loads snap-ins through a generated Add-PSSnapIn script, then
 * imports modules through an Import-Module request. Both loading steps run in that new runspace,
 * so it must be opened first.
 */
using System.Collections.Generic;
using Evmeto.Common.Integration.Activity.Log;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// PowerShell Gateway that runs commands in a runspace opened
    /// on a remote machine.
    /// </summary>
    public class RemoteGateway : PsGatewayBase
    {
        public RemoteGateway(PsConnectionInfo connInfo, IActivityLogger logger) : base(connInfo, logger)
        {
        }

        /// <summary>
        /// Reuses the other gateway's connection info and logger but not its runspace. The factory
        /// opens a new runspace for the copy.
        /// </summary>
        public RemoteGateway(RemoteGateway other) : base(other.ConnectionInfo, other.Logger)
        {
        }

        public override void OpenRunspace(ICollection<string> snapIns, ICollection<string> modules)
        {
            OpenRemoteRunspace();
            AddSnapIns(snapIns);
            ImportModules(modules);
        }

        private void AddSnapIns(ICollection<string> snapIns)
        {
            // A null or empty list skips the step, so no empty script is run.
            if (snapIns == null || snapIns.Count == 0)
            {
                return;
            }

            var script = MakeAddSnapinsScript(snapIns);
            ExecuteScript(script);
        }

        private void ImportModules(ICollection<string> modules)
        {
            if (modules == null || modules.Count == 0)
            {
                return;
            }

            var request = MakeImportModulesRequest(modules);
            Execute(request);
        }
    }
}
