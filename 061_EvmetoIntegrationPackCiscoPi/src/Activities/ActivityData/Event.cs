/*
 * Holds one event record, as ICiscoPiService.GetEvents returns it, and publishes its fields as
 * Orchestrator outputs and filters in the same way as Device. Category and Condition arrive as
 * OrdinalValuePair objects and are published through read-only wrappers that return only the Value
 * half. The found-at timestamp is stored once and published in local and UTC form. SortFields
 * names the outputs offered for sorting.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData
{
    [ActivityData]
    public class Event : ActivityData
    {
        /// <summary>
        /// Category and Condition are not set here and stay null until the deserializer fills them.
        /// </summary>
        public Event()
        {
            EventId = Null;
            Correlated = Null;
            Description = Null;
            DeviceName = Null;
            Severity = Null;
            Source = Null;
        }

        [ActivityOutput("Event ID")]
        [ActivityFilter("Event ID", Relations = NumericFilterRelations)]
        [InternalName("eventId")]
        public string EventId { get; set; }

        /// <summary>
        /// A missing pair gives an empty string, not Null. A pair that exists but whose value was
        /// never set gives the literal "$null" from the OrdinalValuePair constructor.
        /// </summary>
        [ActivityOutput("Category")]
        [InternalName("category")]
        public string CategoryValue
        {
            get
            {
                if (Category == null) return string.Empty;

                return Category.Value;
            }
        }

        /// <summary>
        /// Has no attributes, so only CategoryValue is published and the ordinal half is never
        /// output.
        /// </summary>
        public OrdinalValuePair Category { get; set; }

        [ActivityOutput("Condition")]
        [InternalName("condition")]
        public string ConditionValue
        {
            get
            {
                if (Condition == null) return string.Empty;

                return Condition.Value;
            }
        }

        /// <summary>
        /// Published only through ConditionValue, which follows the same null rule as
        /// CategoryValue.
        /// </summary>
        public OrdinalValuePair Condition { get; set; }

        [ActivityOutput("Correlated")]
        [ActivityFilter("Correlated", Relations = NumericFilterRelations)]
        [InternalName("correlated")]
        public string Correlated { get; set; }

        [ActivityOutput("Description")]
        [ActivityFilter("Description", Relations = StringFilterRelations)]
        [InternalName("description")]
        public string Description { get; set; }

        [ActivityOutput("Device Name")]
        [ActivityFilter("Device Name", Relations = StringFilterRelations)]
        [InternalName("deviceName")]
        public string DeviceName { get; set; }

        /// <summary>
        /// Local-time view of EventFoundAt. ToLocalTime treats a Utc or Unspecified value as UTC
        /// and leaves a Local value unchanged.
        /// </summary>
        [ActivityOutput("Event Found At")]
        [InternalName("eventFoundAt")]
        public DateTime EventFoundAtLocal
        {
            get { return EventFoundAt.ToLocalTime(); }
        }

        [ActivityOutput("Event Found At (UTC)")]
        [InternalName("eventFoundAt")]
        public DateTime EventFoundAtUtc
        {
            get { return EventFoundAt; }
        }

        public DateTime EventFoundAt { get; set; }

        [ActivityOutput("Severity")]
        [ActivityFilter("Severity",
            Options = Strings.Display.SeverityOptions.List,
            Relations = EnumFilterRelations)]
        [InternalName("severity")]
        public string Severity { get; set; }

        [ActivityOutput("Source")]
        [ActivityFilter("Source", Relations = StringFilterRelations)]
        [InternalName("source")]
        public string Source { get; set; }

        /// <summary>
        /// The nine sortable display names, in alphabetical order. They include Category and
        /// Condition, which have no filter.
        /// </summary>
        public static IList<string> SortFields = new List<string>()
        {
            Strings.Display.Category,
            Strings.Display.Condition,
            Strings.Display.Correlated,
            Strings.Display.Description,
            Strings.Display.DeviceName,
            Strings.Display.EventFoundAt,
            Strings.Display.EventId,
            Strings.Display.Severity,
            Strings.Display.Source
        };
    }

    /// <summary>
    /// An ordinal paired with its text value. Both start as the literal string "$null", so fields
    /// missing from the input keep that text.
    /// </summary>
    public class OrdinalValuePair
    {
        public OrdinalValuePair()
        {
            Ordinal = "$null";
            Value = "$null";
        }

        public string Ordinal { get; set; }

        public string Value { get; set; }
    }
}
