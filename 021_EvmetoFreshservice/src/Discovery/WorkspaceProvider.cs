/*
 * Caches, for the whole process, the workspace list returned by an IFreshservice. It serves sorted
 * workspace names and maps a workspace name or ID text to its numeric ID. Both public methods read
 * through GetWorkspaceList, which keeps the last list together with the service instance it came
 * from. A call with a different service instance replaces the cache. The single instance is
 * created on first access through Lazy<T>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Service;

namespace Evmeto.Freshservice.Discovery
{
    public sealed class WorkspaceProvider
    {
        private static readonly Lazy<WorkspaceProvider> Lazy = new Lazy<WorkspaceProvider>(() => new WorkspaceProvider());
        public static WorkspaceProvider Instance => Lazy.Value;

        private IList<WorkspaceInfo> _workspaceList = new List<WorkspaceInfo>();
        private IFreshservice _workspaceService;

        private WorkspaceProvider() { }

        public IList<string> GetWorkspaceNames(IFreshservice service)
        {
            var workspaceNames = GetWorkspaceList(service).Select(ws => ws.Name).ToList();
            // List.Sort with no comparer uses the default string comparison, which is
            // culture-sensitive.
            workspaceNames.Sort();
            return workspaceNames;
        }

        public long GetWorkspaceId(string name, IFreshservice service)
        {
            // The name may be a workspace name or an ID written as text. The first workspace in
            // list order wins, so "42" matches a workspace named "42" or one with ID 42, whichever
            // comes first.
            var workspaceInfo = GetWorkspaceList(service).FirstOrDefault(ws => ws.Name.Equals(name, StringComparison.Ordinal) || ws.Id.ToString().Equals(name, StringComparison.Ordinal));
            if (workspaceInfo == null)
            {
                throw new ApplicationException("Cannot get workspace ID");
            }

            return workspaceInfo.Id;
        }

        private IList<WorkspaceInfo> GetWorkspaceList(IFreshservice service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            // The list is fetched once per service and then reused for that service; an empty
            // result is not cached, so the service is asked again on the next call.
            if (_workspaceList.Any() && ReferenceEquals(_workspaceService, service))
            {
                return _workspaceList;
            }

            // List and service are stored together, so the next call with this same instance
            // reuses the list.
            _workspaceList = service.GetWorkspaceList();
            _workspaceService = service;
            return _workspaceList;
        }
    }
}
