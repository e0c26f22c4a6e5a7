using System;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// On hold scheduler info.
    /// </summary>
    public sealed class OnHoldSchedulerInfo
    {
        /// <summary>
        /// Gets or sets the scheduled time.
        /// </summary>
        /// <value>
        /// The scheduled time.
        /// </value>
        public DateTimeOffset ScheduledTime { get; set; }

        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        /// <value>
        /// The comments.
        /// </value>
        public string Comments { get; set; }

        /// <summary>
        /// Gets the heldby.
        /// </summary>
        /// <value>
        /// The heldby.
        /// </value>
        public object HeldBy { get; set; }

        /// <summary>
        /// Gets or sets to status.
        /// </summary>
        /// <value>
        /// To status.
        /// </value>
        public string ChangeToStatus { get; set; }
    }
}
