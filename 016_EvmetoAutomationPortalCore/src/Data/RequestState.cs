using System;
using System.ComponentModel;

namespace Evmeto.AutomationPortal.Core.Data
{
    /// <summary>
    /// Underlying numbers follow member order, so keep the obsolete members in place; removing them
    /// would shift every later value. Descriptions hold the display text, which differs from the
    /// member name for InProgress, PendingApproval, RequestDetected and RunbookProcessing.
    /// </summary>
    public enum RequestState
    {
        /// <summary>
        /// The request has been approved and is awaiting processing.
        /// </summary>
        [Description( "Approved" )]
        Approved,

        /// <summary>
        /// The request is closed and cannot be run.
        /// </summary>
        [Description( "Closed" )]
        Closed,

        /// <summary>
        /// The request has completed successfully.
        /// </summary>
        [Description( "Complete" )]
        Complete,

        /// <summary>
        /// [This state is not implemented in AA]
        /// </summary>
        [Description( "Error" )]
        [Obsolete]
        Error,

        /// <summary>
        /// The request has failed. This may be because of a failed step, or a failure in the request's execution.
        /// </summary>
        [Description( "Failed" )]
        Failed,

        /// <summary>
        /// Request execution is in progress.
        /// </summary> 
        [Description( "In Progress" )]
        InProgress,

        /// <summary>
        /// The request has been created, but not submitted for processing yet.
        /// </summary>
        [Description( "New" )]
        New,

        /// <summary>
        /// The request is awaiting approval from one or more approvers.
        /// </summary>
        [Description( "Pending Approval" )]
        PendingApproval,

        /// <summary>
        /// The request has been rejected.
        /// </summary>
        [Description( "Rejected" )]
        Rejected,

        /// <summary>
        /// [This state is not implemented in AA]
        /// </summary>
        [Description( "Request Detected" )]
        [Obsolete]
        RequestDetected,
        
        /// <summary>
        /// [This state is not implemented in AA]
        /// </summary>
        [Description( "Runbook Processing" )]
        [Obsolete]
        RunbookProcessing
    }
}
