/*
 * Describes one host as activities publish it. Each property is an output under its display name.
 * The ID and name fields can also be filtered, using the numeric or string relation sets from the
 * base class.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
    [ActivityData]
    public class NagiosHost : ActivityData
    {
        /// <summary>
        /// Every filter's display name equals its output name, so GetInternalName&lt;NagiosHost&gt;
        /// maps a filter name to the same property, for example "Host ID" to host_id.
        /// </summary>
        [ActivityFilter("Host ID", Relations = NumericFilterRelations)]
        [ActivityOutput("Host ID")]
        public int host_id { get; set; }

        [ActivityFilter("Instance ID", Relations = NumericFilterRelations)]
        [ActivityOutput("Instance ID")]
        public int instance_id { get; set; }

        [ActivityFilter("Host Name", Relations = StringFilterRelations)]
        [ActivityOutput("Host Name")]
        public string host_name { get; set; }

        [ActivityFilter("Host Address", Relations = StringFilterRelations)]
        [ActivityOutput("Host Address")]
        public string address { get; set; }

        [ActivityFilter("Host Alias", Relations = StringFilterRelations)]
        [ActivityOutput("Host Alias")]
        public string alias { get; set; }

        [ActivityFilter("Host Display Name", Relations = StringFilterRelations)]
        [ActivityOutput("Host Display Name")]
        public string display_name { get; set; }

        /// <summary>
        /// From this property on, values are outputs only and are not offered as filters.
        /// </summary>
        [ActivityOutput("Check Interval (min)")]
        public int check_interval { get; set; }

        [ActivityOutput("Retry Interval (min)")]
        public int retry_interval { get; set; }

        [ActivityOutput("Max Check Attempts")]
        public int max_check_attempts { get; set; }

        [ActivityOutput("First Notification Delay (min)")]
        public int first_notification_delay { get; set; }

        [ActivityOutput("Notification Interval")]
        public int notification_interval { get; set; }

        /// <summary>
        /// The boolean outputs have no filter, even though the base class defines a
        /// BooleanFilterRelations set.
        /// </summary>
        [ActivityOutput("Passive Checks Enabled")]
        public bool passive_checks_enabled { get; set; }

        [ActivityOutput("Active Checks Enabled")]
        public bool active_checks_enabled { get; set; }

        [ActivityOutput("Notifications Enabled")]
        public bool notifications_enabled { get; set; }

        [ActivityOutput("Notes")]
        public string notes { get; set; }
    }
}
