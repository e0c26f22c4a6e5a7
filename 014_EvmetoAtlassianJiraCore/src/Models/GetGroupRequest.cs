using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// A request for the <see cref="JiraOnlineApi.GetGroupsAsync"/> API
    /// </summary>
#endif
    [System.Serializable]
    public sealed class GetGroupRequest
    {
        private List<string> _groupNames;
        private List<string> _groupIds;

        /// <summary>
        /// Group names
        /// </summary>
        public List<string> GroupNames
        {
            get { return _groupNames ?? (_groupNames = new List<string>()); }
            set { _groupNames = value; }
        }

        /// <summary>
        /// Group IDs
        /// </summary>
        public List<string> GroupIds
        {
            get { return _groupIds ?? (_groupIds = new List<string>()); }
            set { _groupIds = value; }
        }

        /// <summary>
        /// Access type
        /// </summary>
        public string AccessType { get; set; }

        /// <summary>
        /// Application key
        /// </summary>
        public string ApplicationKey { get; set; }

        /// <summary>
        /// Result limit
        /// </summary>
        public int Limit { get; set; } = 50;
    }
}
