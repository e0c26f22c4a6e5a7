/*
 * Workspace list response that exposes workspaces as the generic Records. An empty list passes;
 * only a null list fails.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetWorkspacesResponse : GetRecordsResponse
    {
        public List<Dictionary<string, object>> workspaces { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && workspaces != null;
        }

        public override List<Dictionary<string, object>> Records => workspaces;
    }
}
