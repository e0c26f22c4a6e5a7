using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Response to <see cref="JiraAuthenticatedApi.GetTransitionsAsync"/>
    /// </summary>
#endif
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class GetTransitionsResponse
    {
        private List<IssueTransition> _transitions;

        /// <summary>
        /// List of transitions
        /// </summary>
        [JsonProperty("transitions")]
        public List<IssueTransition> Transitions
        {
            get { return _transitions ?? (_transitions = new List<IssueTransition>()); }
            set { _transitions = value; }
        }
    }
}
