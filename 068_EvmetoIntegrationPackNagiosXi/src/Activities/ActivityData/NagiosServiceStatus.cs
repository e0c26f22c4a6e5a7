/*
 * Holds one service status record for Orchestrator activities: most properties are published
 * outputs, and many are also filter targets with the allowed relations. Enum-backed fields
 * (current state, check type, last hard state, acknowledgement, state type) are kept as typed
 * properties. They are exposed through read-only *_published string properties, because the
 * attributes sit on those strings, and their filters offer fixed option lists. Equality and
 * hashing cover only service name, host name, current state, the checked flag, last state change
 * and state type. Two records that differ in any other field, such as status text, still compare
 * equal.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.Common;


namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
	[ActivityData]
	public class NagiosServiceStatus : ActivityData
	{
		/// <summary>
		/// Options for the Current State filter. Each item must match a State member name exactly,
		/// including its spelling, because the filtered value is current_state.ToString().
		/// </summary>
		private const string StateOptions = "OK,WARNING,CRITICAL,UNKNONW";
		/// <summary>
		/// Options for the State Type filter, matching the StateType member names.
		/// </summary>
		private const string StateTypeOptions = "SOFT,HARD";

		[ActivityFilter(Name = "Service Status ID", Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
		[ActivityOutput("Service Status ID")]
		public int servicestatus_id { get; set; }

		[ActivityFilter(Name = "Instance ID", Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
		[ActivityOutput("Instance ID")]
		public int instance_id { get; set; }

		[ActivityFilter(Name = "Service ID", Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
		[ActivityOutput("Service ID")]
		public int service_id { get; set; }

		[ActivityFilter(Name = "Host ID", Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
		[ActivityOutput("Host ID")]
		public int host_id { get; set; }

		[ActivityFilter(Name = "Host Name", Relations = Relation.EqualTo | Relation.Contains | Relation.NotEqualTo)]
		[ActivityOutput("Host Name")]
		public string host_name { get; set; }

		[ActivityFilter(Name = "Service Name", Relations = Relation.EqualTo | Relation.Contains | Relation.NotEqualTo)]
		[ActivityOutput("Service Name")]
		public string name { get; set; }

		[ActivityFilter(Name = "Host Address", Relations = Relation.EqualTo | Relation.Contains | Relation.NotEqualTo)]
		[ActivityOutput("Host Address")]
		public string host_address { get; set; }

		[ActivityFilter(Name = "Service Display Name", Relations = Relation.EqualTo | Relation.Contains | Relation.NotEqualTo)]
		[ActivityOutput("Service Display Name")]
		public string display_name { get; set; }

		[ActivityFilter(Name = "Status Update Time", Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
		[ActivityOutput("Status Update Time")]
		public DateTime status_update_time { get; set; }

		[ActivityOutput("Status Text")]
		public string status_text { get; set; }

		[ActivityOutput("Status Text Long")]
		public string status_text_long { get; set; }

		/// <summary>
		/// The filter and the output both see the enum name, e.g. CRITICAL. The string has no
		/// setter; assign current_state instead.
		/// </summary>
		[ActivityFilter(
			Name = "Current State",
			Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo,
			Options = StateOptions)]
		[ActivityOutput("Current State")]
		public string current_state_published { get { return current_state.ToString(); } }
		/// <summary>
		/// Typed value behind current_state_published; it is not published on its own.
		/// </summary>
		public State current_state { get; set; }

		/// <summary>
		/// Inverted view of has_been_checked: a status that has never been checked reports pending
		/// as true, so filtering on Is Pending finds unchecked services.
		/// </summary>
		[ActivityFilter(
			Name = "Is Pending",
			Relations = BooleanFilterRelations)]
		[ActivityOutput("Is Pending")]
		public bool IsPending { get { return !has_been_checked; } }
		/// <summary>
		/// Raw flag behind IsPending; it carries no attributes, so it is published only through its
		/// inverse.
		/// </summary>
		public bool has_been_checked { get; set; }

		[ActivityOutput("Performance Data")]
		public string performance_data { get; set; }

		[ActivityOutput("Should Be Scheduled")]
		public bool should_be_scheduled { get; set; }

		/// <summary>
		/// Published as the CheckType name, e.g. PASSIVE; there is no filter on check type.
		/// </summary>
		[ActivityOutput("Check Type")]
		public string check_type_published { get { return check_type.ToString(); } }
		public CheckType check_type { get; set; }

		[ActivityFilter(Name = "Last State Change", Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
		[ActivityOutput("Last State Change")]
		public DateTime last_state_change { get; set; }

		[ActivityOutput("Last Hard State Change")]
		public DateTime last_hard_state_change { get; set; }

		/// <summary>
		/// Read-only text form of last_hard_state, using the same State names as Current State.
		/// </summary>
		[ActivityOutput("Last Hard State")]
		public string last_hard_state_published { get { return last_hard_state.ToString(); } }
		public State last_hard_state { get; set; }

		[ActivityOutput("Last Time OK")]
		public DateTime last_time_ok { get; set; }

		[ActivityOutput("Last Time Warning")]
		public DateTime last_time_warning { get; set; }

		[ActivityOutput("Last Time Critical")]
		public DateTime last_time_critical { get; set; }

		[ActivityOutput("Last Time Unknown")]
		public DateTime last_time_unknown { get; set; }

		[ActivityOutput("Last Notification")]
		public DateTime last_notification { get; set; }

		[ActivityOutput("Next Notification")]
		public DateTime next_notification { get; set; }

		[ActivityOutput("Acknowledgement Type")]
		public string acknowledgement_type_published { get { return acknowledgement_type.ToString(); } }
		public AcknowledgementType acknowledgement_type { get; set; }

		[ActivityOutput("Current Notification Number")]
		public int current_notification_number { get; set; }

		[ActivityOutput("Process Performance Data")]
		public bool process_performance_data { get; set; }

		[ActivityOutput("Obsess Over Service")]
		public bool obsess_over_service { get; set; }

		[ActivityFilter(
			Name = "Event Handler Enabled",
			Relations = BooleanFilterRelations)]
		[ActivityOutput("Event Handler Enabled")]
		public bool event_handler_enabled { get; set; }

		[ActivityOutput("Modified Service Attributes")]
		public int modified_service_attributes { get; set; }

		[ActivityOutput("Event Handler")]
		public string event_handler { get; set; }

		[ActivityFilter(Name = "Check Command", Relations = Relation.EqualTo | Relation.Contains | Relation.NotEqualTo)]
		[ActivityOutput("Check Command")]
		public string check_command { get; set; }

		[ActivityOutput("Normal Check Interval (min)")]
		public double normal_check_interval { get; set; }

		[ActivityOutput("Retry Check Interval (min)")]
		public double retry_check_interval { get; set; }

		[ActivityOutput("Check Time Period ID")]
		public int check_timeperiod_id { get; set; }

		[ActivityFilter(Name = "Current Check Attempt", Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
		[ActivityOutput("Current Check Attempt")]
		public int current_check_attempt { get; set; }

		[ActivityOutput("Max Check Attempts")]
		public int max_check_attempts { get; set; }

		[ActivityOutput("Last Check")]
		public DateTime last_check { get; set; }

		[ActivityOutput("Next Check")]
		public DateTime next_check { get; set; }

		/// <summary>
		/// Filters compare the StateType name, SOFT or HARD, taken from StateTypeOptions.
		/// </summary>
		[ActivityFilter(
			Name = "State Type",
			Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo,
			Options = StateTypeOptions)]
		[ActivityOutput("State Type")]
		public string state_type_published { get { return state_type.ToString(); } }
		public StateType state_type { get; set; }

		[ActivityFilter(
			Name = "Notifications Enabled",
			Relations = BooleanFilterRelations)]
		[ActivityOutput("Notifications Enabled")]
		public bool notifications_enabled { get; set; }

		[ActivityFilter(
			Name = "Problem Acknowledged",
			Relations = BooleanFilterRelations)]
		[ActivityOutput("Problem Acknowledged")]
		public bool problem_acknowledged { get; set; }

		[ActivityFilter(
			Name = "Passive Checks Enabled",
			Relations = BooleanFilterRelations)]
		[ActivityOutput("Passive Checks Enabled")]
		public bool passive_checks_enabled { get; set; }

		[ActivityFilter(
			Name = "Active Checks Enabled",
			Relations = BooleanFilterRelations)]
		[ActivityOutput("Active Checks Enabled")]
		public bool active_checks_enabled { get; set; }

		[ActivityFilter(
			Name = "Flap Detection Enabled",
			Relations = BooleanFilterRelations)]
		[ActivityOutput("Flap Detection Enabled")]
		public bool flap_detection_enabled { get; set; }

		[ActivityFilter(
			Name = "Is Flapping",
			Relations = BooleanFilterRelations)]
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
        /// Compares the same six fields that GetHashCode mixes. Keep the two lists in step, or
        /// objects that compare equal could hash differently.
        /// </summary>
        protected bool Equals(NagiosServiceStatus other)
        {
            return string.Equals(name, other.name) && string.Equals(host_name, other.host_name) && current_state == other.current_state && has_been_checked.Equals(other.has_been_checked) && last_state_change.Equals(other.last_state_change) && state_type == other.state_type;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type check, so a derived status type never equals a base instance.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((NagiosServiceStatus)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Folds the six fields into one hash. It starts with the hash of name (0 if null),
                // then for each further field multiplies by 397 and XORs it in. Enums enter as
                // their numeric value, e.g. CRITICAL adds 2, and unchecked lets overflow wrap.
                var hashCode = (name != null ? name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (host_name != null ? host_name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int)current_state;
                hashCode = (hashCode * 397) ^ has_been_checked.GetHashCode();
                hashCode = (hashCode * 397) ^ last_state_change.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)state_type;
                return hashCode;
            }
        }

		/// <summary>
		/// Member order fixes the numbers 0 to 3 (OK = 0 through UNKNONW = 3) that GetHashCode
		/// uses; StateOptions lists the same names in the same order.
		/// </summary>
		public enum State
		{
			OK,
			WARNING,
			CRITICAL,
			UNKNONW,
		}
	}
}
