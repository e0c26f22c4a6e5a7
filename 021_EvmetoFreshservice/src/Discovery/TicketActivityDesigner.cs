/*
 * Shared base for ticket designers that depend on a workspace. DesignWorkspace adds the workspace
 * discovery and returns the selection, and GetTicketFields uses that selection to load
 * workspace-scoped or unscoped fields. Callers therefore design the workspace before fetching
 * fields.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Extensions;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.Freshservice.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public abstract class TicketActivityDesigner : FreshserviceDesigner
    {
        protected TicketActivityDesigner(IDesignContext context, IFreshservice service) : base(context, service)
        {
        }

        protected string DesignWorkspace()
        {
            // With zero or one workspace no choice is offered and null is returned, so callers
            // fall back to unscoped fields.
            if (WorkspaceProvider.Instance.GetWorkspaceNames(Service).Count <= 1)
            {
                return null;
            }

            // May be empty until the user picks one; the discovery is marked optional, so leaving
            // it blank is allowed.
            var selectedWorkspace = Context.GetSelection(Names.Discovery.Workspace);

            Context.AddDiscovery(Names.Discovery.Workspace)
                   .WithOptions(WorkspaceOptions)
                   .WithValue(selectedWorkspace)
                   .IsOptional(true);

            return selectedWorkspace;
        }

        private IEnumerable<string> WorkspaceOptions => WorkspaceProvider.Instance.GetWorkspaceNames(Service);

        protected List<Core.Data.FieldInfo> GetTicketFields(string workspace)
        {
            // A null or empty workspace loads the unscoped field list; otherwise the name is
            // resolved to an ID first.
            if (workspace.IsNullOrEmpty())
            {
                return Service.GetTicketFields().ToList();
            }

            var workspaceId = WorkspaceProvider.Instance.GetWorkspaceId(workspace, Service);
            return Service.GetTicketFields(workspaceId).ToList();
        }
    }
}
