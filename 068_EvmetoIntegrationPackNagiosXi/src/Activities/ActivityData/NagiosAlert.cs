/*
 * Represents one host or service alert as Orchestrator activity data, built on NagiosLogEntryBase.
 * The snake_case properties read and write the protected base values. AlertText, HostName,
 * ServiceDescription and StateType are recomputed on every read by the base helpers, which parse
 * the semicolon-separated entry data. EntryData has to be set before any of them is read, because
 * the base caches its split on first use. AlertTypeOptions and AlertType list the seven host and
 * service states an alert can carry.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.Common;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
    [ActivityData]
    public class NagiosAlert : NagiosLogEntryBase
    {
        /// <summary>
        /// These names match the AlertType members one for one, so a string picked from this list
        /// parses by name into either AlertType or LogEntryType.
        /// </summary>
        public static readonly IList<string> AlertTypeOptions = new List<string>()
        {
            "HOST_UP", "HOST_DOWN", "HOST_UNREACHABLE", "SERVICE_OK", "SERVICE_UNKNOWN",
            "SERVICE_WARNING", "SERVICE_CRITICAL"
        };

        /// <summary>
        /// Each member takes its value from LogEntryType, so a cast between the two enums keeps the
        /// meaning; for example, (LogEntryType)AlertType.HOST_DOWN is HOST_DOWN with value 2048.
        /// </summary>
        public enum AlertType
        {
            // Host
            HOST_UP = LogEntryType.HOST_UP,
            HOST_DOWN = LogEntryType.HOST_DOWN,
            HOST_UNREACHABLE = LogEntryType.HOST_UNREACHABLE,

            // Service
            SERVICE_OK = LogEntryType.SERVICE_OK,
            SERVICE_UNKNOWN = LogEntryType.SERVICE_UNKNOWN,
            SERVICE_WARNING = LogEntryType.SERVICE_WARNING,
            SERVICE_CRITICAL = LogEntryType.SERVICE_CRITICAL,
        }

        [ActivityOutput("Instance ID")]
        public int instance_id
        {
            get { return InstanceId; }
            set { InstanceId = value; }
        }

        [ActivityOutput("Alert Time")]
        public DateTime entry_time
        {
            get { return EntryTime; }
            set { EntryTime = value; }
        }

        /// <summary>
        /// Publishes the enum name of the base EntryType, such as "SERVICE_CRITICAL"; a value with
        /// no named member would publish as its digits.
        /// </summary>
        [ActivityOutput("Alert Type")]
        public string alert_type { get { return EntryType.ToString(); } }

        /// <summary>
        /// This setter fills the entry type and is not itself published; alert_type only reflects
        /// it.
        /// </summary>
        public LogEntryType logentry_type
        {
            get { return EntryType; }
            set { EntryType = value; }
        }

        [ActivityOutput("Alert Details")]
        public string logentry_data
        {
            get { return EntryData; }
            set { EntryData = value; }
        }

        [ActivityFilter("Alert Text", Relations = RelationOptions.User)]
        [ActivityOutput("Alert Text")]
        public string AlertText { get { return GetEntryText(); } }

        [ActivityFilter("Host Name", Relations = RelationOptions.User)]
        [ActivityOutput("Host Name")]
        public string HostName { get { return GetHostName(); } }

        [ActivityFilter("Service Description", Relations = RelationOptions.User)]
        [ActivityOutput("Service Description")]
        public string ServiceDescription { get { return GetServiceDescription(); } }

        /// <summary>
        /// The filter offers SOFT and HARD, which match the upper-cased token that GetStateType
        /// returns.
        /// </summary>
        [ActivityFilter("State Type", Relations = RelationOptions.User, Options = "SOFT,HARD")]
        [ActivityOutput("State Type")]
        public string StateType { get { return GetStateType(); } }

        /// <summary>
        /// Unlike the base IsServiceEntry, this does not count SERVICE_NOTIFICATION; only the four
        /// service states qualify.
        /// </summary>
        public bool IsServiceAlert
        {
            get
            {
                return EntryType == LogEntryType.SERVICE_OK || EntryType == LogEntryType.SERVICE_UNKNOWN ||
                       EntryType == LogEntryType.SERVICE_WARNING || EntryType == LogEntryType.SERVICE_CRITICAL;
            }
        }
    }
}
