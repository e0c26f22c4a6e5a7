using Newtonsoft.Json;
using System;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Request to the API <see cref="JiraOnlineApi.AddWorklogAsync(string,AddOrUpdateWorklogRequest, bool?)"/>
    /// </summary>
#endif
    [System.Serializable]
    public sealed class AddOrUpdateWorklogRequest
    {
        /// <summary>
        /// Comment for the worklog
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Date time that the work was started
        /// </summary>
        public DateTimeOffset? Started { get; set; }

        /// <summary>
        /// Worklog time
        /// </summary>
        public string TimeSpent { get; set; }

        /// <summary>
        /// New estimate of the work required
        /// </summary>
        public string NewEstimate { get; set; }

        /// <summary>
        /// How much to reduce the estimate by
        /// </summary>
        public string ReduceEstimate { get; set; }

        /// <summary>
        /// Visibility
        /// </summary>
        public string Visibility { get; set; }

        /// <summary>
        /// If <c>True</c>, leave the estimate
        /// </summary>
        public bool LeaveEstimate { get; set; }
    }
}
