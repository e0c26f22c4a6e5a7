/*
 * Carries one host's status record as Orchestrator activity data. Plain auto-properties hold the
 * raw values. The *_published properties expose the enum-typed fields (current state, check type,
 * last hard state, acknowledgement type and state type) by member name, so they can be output and
 * filtered as text. ActivityFilter marks the subset of fields a user can filter on, and the state
 * fields get Options lists. Equality and hashing use only host name, current state, checked flag,
 * last state change and state type, so two snapshots of one host that differ elsewhere compare
 * equal.
 */
using System;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.Common;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
    [ActivityData]
    public class NagiosHostStatus : ActivityData
    {
        /// <summary>
        /// Comma-separated choices for the Current State filter; they match the State member names
        /// that current_state_published returns.
        /// </summary>
        const string StateOptions = "UP,DOWN,UNREACHABLE";
        /// <summary>
        /// Choices for the State Type filter; they are compared against the member name of
        /// state_type.
        /// </summary>
        const string StateTypeOptions = "SOFT,HARD";

        /// <summary>
        /// Numeric and time fields take the six comparison relations, while the string fields below
        /// use the RelationOptions.User set.
        /// </summary>
        [ActivityFilter("Host Status ID", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Host Status ID")]
        public int hoststatus_id { get; set; }

        [ActivityFilter("Instance ID", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Instance ID")]
        public int instance_id { get; set; }

        [ActivityFilter("Host ID", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Host ID")]
        public int host_id { get; set; }

        [ActivityFilter("Host Name", Relations = RelationOptions.User)]
        [ActivityOutput("Host Name")]
        public string name { get; set; }

        [ActivityFilter("Host Address", Relations = RelationOptions.User)]
        [ActivityOutput("Host Address")]
        public string address { get; set; }

        [ActivityFilter("Host Alias", Relations = RelationOptions.User)]
        [ActivityOutput("Host Alias")]
        public string alias { get; set; }

        [ActivityFilter("Host Display Name", Relations = RelationOptions.User)]
        [ActivityOutput("Host Display Name")]
        public string display_name { get; set; }

        [ActivityFilter("Status Update Time", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Status Update Time")]
        public DateTime status_update_time { get; set; }

        [ActivityOutput("Status Text")]
        public string status_text { get; set; }

        [ActivityOutput("Status Text Long")]
        public string status_text_long { get; set; }

        /// <summary>
        /// Filtering runs on the published string; for example, current_state DOWN publishes
        /// "DOWN". The Options list supplies the values offered.
        /// </summary>
        [ActivityFilter("Current State", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo, Options = StateOptions)]
        [ActivityOutput("Current State")]
        public string current_state_published { get { return current_state.ToString(); } }
        /// <summary>
        /// This is the source value for Current State. Left at its default it reads UP, because UP
        /// is 0.
        /// </summary>
        public State current_state { get; set; }

        /// <summary>
        /// Derived value: a host that has not been checked yet counts as pending, so
        /// has_been_checked false publishes true here.
        /// </summary>
        [ActivityFilter("Is Pending", Relations = BooleanFilterRelations)]
        [ActivityOutput("Is Pending")]
        public bool IsPending { get { return !has_been_checked; } }

        /// <summary>
        /// This property is not published; its only published form is the inverted IsPending.
        /// </summary>
        public bool has_been_checked { get; set; }

        [ActivityOutput("Performance Data")]
        public string performance_data { get; set; }

        [ActivityOutput("Should Be Scheduled")]
        public bool should_be_scheduled { get; set; }

        /// <summary>
        /// Publishes check_type by its enum member name.
        /// </summary>
        [ActivityOutput("Check Type")]
        public string check_type_published { get { return check_type.ToString(); } }

        public CheckType check_type { get; set; }

        [ActivityFilter("Last State Change", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Last State Change")]
        public DateTime last_state_change { get; set; }

        [ActivityOutput("Last Hard State Change")]
        public DateTime last_hard_state_change { get; set; }

        /// <summary>
        /// Publishes last_hard_state by State name; for example, a value of 1 becomes "DOWN".
        /// </summary>
        [ActivityOutput("Last Hard State")]
        public string last_hard_state_published { get { return last_hard_state.ToString(); } }

        public State last_hard_state { get; set; }

        [ActivityOutput("Last Time Up")]
        public DateTime last_time_up { get; set; }

        [ActivityOutput("Last Time Down")]
        public DateTime last_time_down { get; set; }

        [ActivityOutput("Last Time Unreachable")]
        public DateTime last_time_unreachable { get; set; }

        [ActivityOutput("Last Notification")]
        public DateTime last_notification { get; set; }

        [ActivityOutput("Next Notification")]
        public DateTime next_notification { get; set; }

        /// <summary>
        /// Published as the enum name of AcknowledgementType; the enum's spelling is used as it
        /// stands.
        /// </summary>
        [ActivityOutput("Acknowledgement Type")]
        public string acknowledgement_type_published { get { return acknowledgement_type.ToString(); } }

        public AcknowledgementType acknowledgement_type { get; set; }

        [ActivityOutput("Current Notification Number")]
        public int current_notification_number { get; set; }

        [ActivityFilter("Event Handler Enabled", Relations = BooleanFilterRelations)]
        [ActivityOutput("Event Handler Enabled")]
        public bool event_handler_enabled { get; set; }

        [ActivityOutput("Process Performance Data")]
        public bool process_performance_data { get; set; }

        [ActivityOutput("Obsess Over Host")]
        public bool obsess_over_host { get; set; }

        [ActivityOutput("Modified Host Attributes")]
        public int modified_host_attributes { get; set; }

        [ActivityOutput("Event Handler")]
        public string event_handler { get; set; }

        [ActivityFilter("Check Command", Relations = RelationOptions.User)]
        [ActivityOutput("Check Command")]
        public string check_command { get; set; }

        /// <summary>
        /// The unit is minutes, while latency and execution time further down are in seconds.
        /// </summary>
        [ActivityOutput("Normal Check Interval (min)")]
        public double normal_check_interval { get; set; }

        [ActivityOutput("Retry Check Interval (min)")]
        public double retry_check_interval { get; set; }

        [ActivityOutput("Check Time Period ID")]
        public int check_timeperiod_id { get; set; }

        [ActivityFilter("Current Check Attempt", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Current Check Attempt")]
        public int current_check_attempt { get; set; }

        [ActivityOutput("Max Check Attempts")]
        public int max_check_attempts { get; set; }

        [ActivityOutput("Last Check")]
        public DateTime last_check { get; set; }

        [ActivityOutput("Next Check")]
        public DateTime next_check { get; set; }

        /// <summary>
        /// The filter choices come from StateTypeOptions, and the value compared is the member name
        /// of state_type.
        /// </summary>
        [ActivityFilter("State Type", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo, Options = StateTypeOptions)]
        [ActivityOutput("State Type")]
        public string state_type_published { get { return state_type.ToString(); } }

        public StateType state_type { get; set; }

        [ActivityFilter("Notifications Enabled", Relations = BooleanFilterRelations)]
        [ActivityOutput("Notifications Enabled")]
        public bool notifications_enabled { get; set; }

        [ActivityFilter("Problem Acknowledged", Relations = BooleanFilterRelations)]
        [ActivityOutput("Problem Acknowledged")]
        public bool problem_acknowledged { get; set; }

        [ActivityFilter("Passive Checks Enabled", Relations = BooleanFilterRelations)]
        [ActivityOutput("Passive Checks Enabled")]
        public bool passive_checks_enabled { get; set; }

        [ActivityFilter("Active Checks Enabled", Relations = BooleanFilterRelations)]
        [ActivityOutput("Active Checks Enabled")]
        public bool active_checks_enabled { get; set; }

        [ActivityFilter("Flap Detection Enabled", Relations = BooleanFilterRelations)]
        [ActivityOutput("Flap Detection Enabled")]
        public bool flap_detection_enabled { get; set; }

        [ActivityFilter("Is Flapping", Relations = BooleanFilterRelations)]
        [ActivityOutput("Is Flapping")]
        public bool is_flapping { get; set; }

        [ActivityOutput("Percent State Change")]
        public double percent_state_change { get; set; }

        [ActivityOutput("Latency (sec)")]
        public double latency { get; set; }

        [ActivityOutput("Execution Time (sec)")]
        public double execution_time { get; set; }

        [ActivityOutput("Scheduled Downtime Depth")]
        public int scheduled_downtime_depth { get; set; }


        /// <summary>
        /// The explicit values are 0, 1 and 2. A numeric state stored in current_state or
        /// last_hard_state maps to these by value, and any other number would publish as its
        /// digits.
        /// </summary>
        public enum State
        {
            UP = 0,
            DOWN = 1,
            UNREACHABLE = 2
        }

        /// <summary>
        /// Compares only five fields; IDs, address, texts and every time except last_state_change
        /// are ignored. string.Equals treats two null names as equal.
        /// </summary>
        protected bool Equals(NagiosHostStatus other)
        {
            return string.Equals(name, other.name) && current_state == other.current_state && has_been_checked.Equals(other.has_been_checked) && last_state_change.Equals(other.last_state_change) && state_type == other.state_type;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact runtime type match, so an instance of a subclass never equals a
            // NagiosHostStatus, which keeps Equals symmetric.
            if (obj.GetType() != GetType()) return false;
            return Equals((NagiosHostStatus) obj);
        }

        /// <summary>
        /// Hashes the same five fields that Equals compares, so equal objects always hash alike. A
        /// field added to one of the two methods must also be added to the other.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the multiply steps wrap on overflow instead of throwing when the
            // build checks arithmetic.
            unchecked
            {
                // A null name contributes 0 instead of throwing.
                var hashCode = (name != null ? name.GetHashCode() : 0);
                // Each step multiplies the running hash by 397 and XORs in the next field; for
                // example, a name hash of 5 and state DOWN give 5*397 ^ 1 = 1985 ^ 1 = 1984.
                hashCode = (hashCode*397) ^ (int) current_state;
                hashCode = (hashCode*397) ^ has_been_checked.GetHashCode();
                hashCode = (hashCode*397) ^ last_state_change.GetHashCode();
                hashCode = (hashCode*397) ^ (int) state_type;
                return hashCode;
            }
        }
    }
}
