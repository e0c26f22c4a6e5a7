/*
 * Finalizes the update-ticket activity. The connection, ticket ID and asset display ID pass
 * through by name, and the dynamic field values are packed into a single PowerShell-formatted
 * hashtable expression. When a workspace was chosen, its ID is resolved at finalize time and
 * appended as a constant; otherwise the set is left as built.
 */
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class SetTicketFinalizer : FreshserviceFinalizer
    {
        public SetTicketFinalizer(IFinalizeContext context, IFreshservice service) : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            // Kept in a variable so the workspace step below can extend the same builder.
            var finalizer = Context.UseParameterSet(Names.ParameterSet.Default)
                                   .SetParameter(Names.Parameter.Connection)
                                   .ToParameter(Names.Parameter.Connection)
                                   .SetParameter(Names.Parameter.TicketId)
                                   .ToParameter(Names.Parameter.TicketId)
                                   .SetParameter(Names.Parameter.AssetDisplayId)
                                   .ToParameter(Names.Parameter.AssetDisplayId)
                                   .SetParameter(Names.Parameter.Values)
                                   .ToHashTableExpression(new PowerShellFormatProvider());
            var workspace = GetPropertyValue(Names.Discovery.Workspace);

            // No workspace chosen: no workspace ID is bound.
            if (workspace.IsNullOrEmpty())
            {
                return;
            }

            // The name-to-ID lookup goes through the shared provider and needs the service to
            // resolve it.
            var workspaceId = WorkspaceProvider.Instance.GetWorkspaceId(workspace, Service);
            finalizer.SetParameter(Names.Parameter.WorkspaceId).ToConstantValue(workspaceId);
        }
    }
}
