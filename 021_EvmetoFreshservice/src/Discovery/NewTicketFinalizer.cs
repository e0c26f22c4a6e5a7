/*
 * Finalizes the create-ticket activity by binding the connection and packing the dynamic field
 * values into one hashtable expression formatted for PowerShell. A workspace ID is appended as a
 * constant only when a workspace was chosen at design time.
 */
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class NewTicketFinalizer : FreshserviceFinalizer
    {
        public NewTicketFinalizer(IFinalizeContext context, IFreshservice service) : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            var finalizer = Context.UseParameterSet(Names.ParameterSet.Default)
                                   .SetParameter(Names.Parameter.Connection)
                                   .ToParameter(Names.Parameter.Connection)
                                   .SetParameter(Names.Parameter.Values)
                                   .ToHashTableExpression(new PowerShellFormatProvider());
            var workspace = GetPropertyValue(Names.Discovery.Workspace);

            // No workspace chosen: the default set is left as built, without a workspace ID.
            if (workspace.IsNullOrEmpty())
            {
                return;
            }

            // Resolved from the workspace name at finalize time through the shared provider, then
            // bound as a constant instead of a runtime parameter.
            var workspaceId = WorkspaceProvider.Instance.GetWorkspaceId(workspace, Service);
            finalizer.SetParameter(Names.Parameter.WorkspaceId).ToConstantValue(workspaceId);
        }
    }
}
