/*
 * Opens a local runspace through the base class, then prepares it by adding snap-ins and importing
 * modules. Each step is skipped when its list is null or empty.
 */
using System.Collections.Generic;
using Evmeto.Common.Integration.Activity.Log;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// Gateway that provides an API to local PowerShell.
    /// </summary>
    public class LocalGateway : PsGatewayBase
    {
        public LocalGateway(IActivityLogger logger)
            : base(logger)
        { }

        /// <summary>
        /// The runspace must be open before either step runs, since both execute commands. Snap-ins
        /// are added by a generated script, and modules through a request object.
        /// </summary>
        public override void OpenRunspace(ICollection<string> snapIns, ICollection<string> modules)
        {
            OpenLocalRunspace();

            AddSnapIns(snapIns);

            ImportModules(modules);
        }

        private void AddSnapIns(ICollection<string> snapIns)
        {
            if (snapIns == null || snapIns.Count == 0)
            {
                return;
            }

            string script = MakeAddSnapinsScript(snapIns);
            ExecuteScript(script);
        }

        private void ImportModules(ICollection<string> modules)
        {
            if (modules == null || modules.Count == 0)
            {
                return;
            }

            PsRequest request = MakeImportModulesRequest(modules);
            Execute(request);
        }
    }
}
