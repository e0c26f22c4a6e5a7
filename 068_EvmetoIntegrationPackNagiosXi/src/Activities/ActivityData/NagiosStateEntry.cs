/*
 * Holds one state history entry for a host or a service and publishes it to Orchestrator. The
 * three state values are stored as raw ints and mapped to the shared State enum on read, with
 * objecttype_id choosing the host range (0–2) or the service range (100–103); -1 means no state.
 * Filter options for those states are combined labels such as HOST_UP/SERVICE_OK, and
 * GetInternalStateValue turns a label back into the raw number so that a filter value can be
 * compared with stored data. Reading a state while objecttype_id is still its default 0 throws,
 * unless the raw value is -1.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.Common;
using Evmeto.IntegrationPack.NagiosXi.Domain;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
    [ActivityData]
    public class NagiosStateEntry : ActivityData
    {
        /// <summary>
        /// Each label covers a host state and a service state that share one raw number, so a
        /// single option works for both object types.
        /// </summary>
        public static class StateFilterOptions
        {
            public const string Null = "NULL";
            public const string UpOk = "HOST_UP/SERVICE_OK";
            public const string DownWarning = "HOST_DOWN/SERVICE_WARNING";
            public const string UnreachableCritical = "HOST_UNREACHABLE/SERVICE_CRITICAL";
            public const string Unknown = "SERVICE_UNKNONW";

            /// <summary>
            /// Comma-joined option list shared by the State, Last State and Last Hard State
            /// filters, in the order NULL, up/ok, down/warning, unreachable/critical, unknown.
            /// </summary>
            public const string List =
                Null + "," + 
                UpOk + "," + 
                DownWarning + "," + 
                UnreachableCritical + "," +
                Unknown;
        }

        /// <summary>
        /// Backing ints for state, last_state and last_hard_state. The getters reinterpret them by
        /// object type, so the same stored 2 reads as HOST_UNREACHABLE for a host and as
        /// SERVICE_CRITICAL for a service.
        /// </summary>
        private int _state;
        private int _lastState;
        private int _lastHardState;

        /// <summary>
        /// Host states occupy 0–2 and service states 100–103, so one enum can name both kinds; NULL
        /// = -1 is shared.
        /// </summary>
        public enum State
        {
            NULL = -1,

            HOST_UP = 0,
            HOST_DOWN = 1,
            HOST_UNREACHABLE = 2,

            SERVICE_OK = 100,
            SERVICE_WARNING = 101,
            SERVICE_CRITICAL = 102,
            SERVICE_UNKNONW = 103,
        }

        private const string ObjectTypeOptions = "HOST,SERVICE";
        private const string StateTypeOptions = "SOFT,HARD";

        [ActivityFilter(
            Name = "Instance ID",
            Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Instance ID")]
        public int instance_id { get; set; }

        [ActivityFilter(
            Name = "State Time",
            Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("State Time")]
        public DateTime state_time { get; set; }

        [ActivityFilter(
            Name = "Object ID",
            Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Object ID")]
        public int object_id { get; set; }

        /// <summary>
        /// Published as HOST or SERVICE; the filter options come from ObjectTypeOptions.
        /// </summary>
        [ActivityFilter(
            Name = "Object Type",
            Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo,
            Options = ObjectTypeOptions)]
        [ActivityOutput("Object Type")]
        public string objecttype_id_published { get { return objecttype_id.ToString(); } }
        public ObjectType objecttype_id { get; set; }

        [ActivityFilter(Name = "Host Name", Relations = Relation.EqualTo | Relation.Contains | Relation.NotEqualTo)]
        [ActivityOutput("Host Name")]
        public string host_name { get; set; }

        [ActivityFilter(Name = "Service Description", Relations = Relation.EqualTo | Relation.Contains | Relation.NotEqualTo)]
        [ActivityOutput("Service Description")]
        public string service_description { get; set; }

        [ActivityFilter(
            Name = "State Change",
            Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("State Change")]
        public int state_change { get; set; }

        [ActivityFilter(
            Name = "State Type",
            Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo,
            Options = StateTypeOptions)]
        [ActivityOutput("State Type")]
        public string state_type_published { get { return state_type.ToString(); } }
        public StateType state_type { get; set; }

        [ActivityFilter(
            Name = "Current Check Attempt",
            Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Current Check Attempt")]
        public int current_check_attempt { get; set; }

        [ActivityFilter(
            Name = "Max Check Attempts",
            Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Max Check Attempts")]
        public int max_check_attempts { get; set; }

        [ActivityFilter(Name = "Information", Relations = Relation.EqualTo | Relation.Contains | Relation.NotEqualTo)]
        [ActivityOutput("Information")]
        public string output { get; set; }

		[ActivityFilter(
			Name = "State",
			Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo,
			Options = StateFilterOptions.List)]
		[ActivityOutput("State")]
		public string state_published { get { return state.ToString(); } }
		/// <summary>
		/// The getter maps _state through GetEnumStateValue according to objecttype_id; the setter
		/// stores the enum's number unchanged.
		/// </summary>
		public State state
		{
			get { return GetEnumStateValue(_state, objecttype_id); }
			set { _state = (int)value; }
		}

		[ActivityFilter(
			Name = "Last State",
			Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo,
			Options = StateFilterOptions.List)]
		[ActivityOutput("Last State")]
		public string last_state_published { get { return last_state.ToString(); } }
		public State last_state
		{
			get { return GetEnumStateValue(_lastState, objecttype_id); }
			set { _lastState = (int) value; }
		}

		[ActivityFilter(
			Name = "Last Hard State",
			Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo,
			Options = StateFilterOptions.List)]
		[ActivityOutput("Last Hard State")]
		public string last_hard_state_published { get { return last_hard_state.ToString(); } }
		public State last_hard_state
        {
			get { return GetEnumStateValue(_lastHardState, objecttype_id); }
			set { _lastHardState = (int)value; }
		}

		/// <summary>
		/// Example: internalState 1 with HOST gives HOST_DOWN, while with SERVICE it gives 101,
		/// SERVICE_WARNING. A value of -1 returns NULL before the object type is checked, so a
		/// missing state never throws.
		/// </summary>
		private static State GetEnumStateValue(int internalState, ObjectType objectType)
		{
			if (internalState == -1)
			{
				return State.NULL;
			}

			switch (objectType)
			{
				case ObjectType.HOST:
					return (State)internalState;

				case ObjectType.SERVICE:
					return (State)(internalState + 100);

				default:
					// Reached when the object type is neither HOST nor SERVICE, such as the
					// default 0 of an unset objecttype_id.
					throw new Exception("Invalid object type");
			}
		}

		/// <summary>
		/// Inverse of the StateFilterOptions labels. It returns the raw number as a string, the
		/// same for host and service, e.g. HOST_DOWN/SERVICE_WARNING gives "1".
		/// </summary>
		public static string GetInternalStateValue(string displayValue)
		{
			switch (displayValue)
			{
				case StateFilterOptions.Null:
					return "-1";
				case StateFilterOptions.UpOk:
					return "0";
				case StateFilterOptions.DownWarning:
					return "1";
				case StateFilterOptions.UnreachableCritical:
					return "2";
				case StateFilterOptions.Unknown:
					return "3";
				default:
					// Any text that is not exactly one of the five labels ends here, including
					// null or a single part such as HOST_UP.
					throw ExceptionFactory.InvalidStateValue(displayValue);
			}
		}
    }
}
