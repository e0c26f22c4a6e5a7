/*
 * Exposes any Nagios log entry as Orchestrator activity data through properties that read and
 * write the protected values of NagiosLogEntryBase. Unlike NagiosAlert, it publishes only the raw
 * fields and no parsed host, service or text values.
 */
using System;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
    [ActivityData]
    public class NagiosLogEntry : NagiosLogEntryBase
    {
        /// <summary>
        /// Lists all 21 LogEntryType member names, sorted alphabetically rather than by value.
        /// </summary>
        public static readonly IList<string> LogEntryTypeOptions = new List<string>()
        {
            "CONFIG_ERROR", "CONFIG_WARNING", "EVENT_HANDLER", "EXTERNAL_COMMAND", "HOST_DOWN", "HOST_NOTIFICATION",
            "HOST_UNREACHABLE", "HOST_UP", "INFO_MESSAGE", "NOTIFICATION", "PASSIVE_CHECK", "PROCESS_INFO",
            "RUNTIME_ERROR", "RUNTIME_WARNING", "SERVICE_CRITICAL", "SERVICE_NOTIFICATION", "SERVICE_OK",
            "SERVICE_UNKNOWN", "SERVICE_WARNING", "VERIFICATION_ERROR", "VERIFICATION_WARNING"
        };

        [ActivityOutput("Instance ID")]
        public int instance_id
        {
            get { return InstanceId; }
            set { InstanceId = value; }
        }

        [ActivityOutput("Entry Time")]
        public DateTime entry_time
        {
            get { return EntryTime; }
            set { EntryTime = value; }
        }

        /// <summary>
        /// Published as the enum name of EntryType; the value is set through logentry_type below.
        /// </summary>
        [ActivityOutput("Entry Type")]
        public string entry_type { get { return EntryType.ToString(); } }

        public LogEntryType logentry_type
        {
            get { return EntryType; }
            set { EntryType = value; }
        }


        /// <summary>
        /// Publishes the unparsed entry text as it is stored in the base.
        /// </summary>
        [ActivityOutput("Entry Details")]
        public string logentry_data
        {
            get { return EntryData; }
            set { EntryData = value; }
        }
    }
}
