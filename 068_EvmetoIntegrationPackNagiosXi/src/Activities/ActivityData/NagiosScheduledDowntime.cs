/*
 * Describes one scheduled downtime for a host or service as Orchestrator activity data. Most
 * fields are auto-properties that are published, and usually filterable, as they stand.
 * objecttype_id and @fixed are held in typed form and published through string properties: Object
 * Type by its enum member name, and Downtime Type as FIXED or FLEXIBLE derived from the boolean.
 */
using System;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.Common;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
    [ActivityData]
    public class NagiosScheduledDowntime : ActivityData
    {
        /// <summary>
        /// FIXED is 1 and FLEXIBLE is 2, but only the member names are used, through DowntimeType.
        /// </summary>
        public enum Type
        {
            FIXED = 1,
            FLEXIBLE = 2
        }

        /// <summary>
        /// Choices for the Downtime Type filter; they match the two names that DowntimeType
        /// returns.
        /// </summary>
        const string TypeOptions = "FIXED,FLEXIBLE";
        /// <summary>
        /// Choices for the Object Type filter; they are compared with the member name of
        /// objecttype_id.
        /// </summary>
        const string ObjectTypeOptions = "HOST,SERVICE";

        [ActivityFilter("Instance ID", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Instance ID")]
        public int instance_id { get; set; }

        [ActivityFilter("Object ID", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Object ID")]
        public int object_id { get; set; }

        /// <summary>
        /// The published text is the ObjectType member name of objecttype_id.
        /// </summary>
        [ActivityFilter("Object Type", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo, Options = ObjectTypeOptions)]
        [ActivityOutput("Object Type")]
        public string objecttype_id_published { get { return objecttype_id.ToString(); } }

        /// <summary>
        /// This typed value is not published itself; it is read only through
        /// objecttype_id_published.
        /// </summary>
        public ObjectType objecttype_id { get; set; }

        [ActivityFilter("Host Name", Relations = RelationOptions.User)]
        [ActivityOutput("Host Name")]
        public string host_name { get; set; }

        [ActivityFilter("Service Description", Relations = RelationOptions.User)]
        [ActivityOutput("Service Description")]
        public string service_description { get; set; }

        [ActivityFilter("Entry Time", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Entry Time")]
        public DateTime entry_time { get; set; }
 
        [ActivityFilter("Author Name", Relations = RelationOptions.User)]
        [ActivityOutput("Author Name")]
        public string author_name { get; set; }

        [ActivityFilter("Comment", Relations = RelationOptions.User)]
        [ActivityOutput("Comment")]
        public string comment_data { get; set; }

        /// <summary>
        /// Stored as internal_id but published and filtered as Downtime ID.
        /// </summary>
        [ActivityFilter("Downtime ID", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Downtime ID")]
        public int internal_id { get; set; }

        [ActivityFilter("Triggered By", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Triggered By")]
        public int triggered_by { get; set; }

        [ActivityFilter("Downtime Type", Relations = BooleanFilterRelations, Options = TypeOptions)]
        [ActivityOutput("Downtime Type")]
        public string DowntimeType { get { return @fixed ? Type.FIXED.ToString() : Type.FLEXIBLE.ToString(); } }

        /// <summary>
        /// The @ prefix escapes the C# keyword so the property can be named fixed; it holds the
        /// value behind the published Downtime Type.
        /// </summary>
        public bool @fixed { get; set; }

        /// <summary>
        /// This is a whole number of seconds, stored on its own and not computed from the scheduled
        /// start and end times.
        /// </summary>
        [ActivityFilter("Duration (sec)", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Duration (sec)")]
        public int duration { get; set; }

        [ActivityFilter("Scheduled Start Time", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Scheduled Start Time")]
        public DateTime scheduled_start_time { get; set; }

        [ActivityFilter("Scheduled End Time", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Scheduled End Time")]
        public DateTime scheduled_end_time { get; set; }

        /// <summary>
        /// Unlike the times around it, this flag takes only the boolean filter relations.
        /// </summary>
        [ActivityFilter("Was Started", Relations = BooleanFilterRelations)]
        [ActivityOutput("Was Started")]
        public bool was_started { get; set; }

        [ActivityFilter("Actual Start Time", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Actual Start Time")]
        public DateTime actual_start_time { get; set; }

        /// <summary>
        /// A separate int published next to actual_start_time; nothing here combines the two.
        /// </summary>
        [ActivityFilter("Actual Start Time (microsec)", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Actual Start Time (microsec)")]
        public int actual_start_time_usec { get; set; }
    }
}
