/*
 * Describes the alert fields that the module reads, filters and sorts on. A shared base supplies a
 * field builder and a sort that orders a field list by label, and that order fixes the column
 * order of objects built from it. AzureAlertInfo lists every alert field with its type, and some
 * fields also get a filter name, operator, allowed values and a sort key. FilterConverter looks
 * filters up by field filter names, and SortFields keeps only the sortable fields.
 */
using System.Collections.Generic;
using System.Linq;
using static Evmeto.Azure.Infrastructure.Integration.Common.Strings.Alert;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Monitor.Common.AzureObject
{
    public abstract class AzureObjectInfo
    {
        protected static Infrastructure.Integration.Data.FieldInfo Field(string name)
        {
            return Infrastructure.Integration.Data.FieldInfo.Create(name);
        }

        /// <summary>
        /// Sorts the caller's list in place and returns that same list, so the order is fixed once
        /// when a static field is initialised.
        /// </summary>
        protected static IEnumerable<Infrastructure.Integration.Data.FieldInfo> Sort(List<Infrastructure.Integration.Data.FieldInfo> fields)
        {
            fields.Sort(new FieldLabelComparer());
            return fields;
        }

        internal class FieldLabelComparer : IComparer<Infrastructure.Integration.Data.FieldInfo>
        {
            public int Compare(Infrastructure.Integration.Data.FieldInfo x, Infrastructure.Integration.Data.FieldInfo y)
            {
                // An invariant-culture comparison keeps the order the same on every machine; the
                // ?. makes a null FieldInfo compare like a null label, which sorts first.
                return System.StringComparer.InvariantCulture.Compare(x?.Label, y?.Label);
            }
        }
    }

    public class AzureAlertInfo : AzureObjectInfo
    {
        /// <summary>
        /// These must stay above Fields: C# runs static initialisers in textual order, so moving
        /// them below would pass null lists to WithFilterValues.
        /// </summary>
        private static readonly IEnumerable<string> AlertStates = StateOptions.List;
        private static readonly IEnumerable<string> MonitorConditions = MonitorConditionOptions.List;
        private static readonly IEnumerable<string> MonitorServices = MonitorServiceOptions.List;
        private static readonly IEnumerable<string> Severities = SeverityOptions.List;

        /// <summary>
        /// FilterConverter matches a user's filter name to each field's Filter.Name with
        /// case-sensitive string equality, so a name that differs only in case is reported as
        /// unknown.
        /// </summary>
        public static IEnumerable<Infrastructure.Integration.Data.FieldInfo> Fields = Sort(new List<Infrastructure.Integration.Data.FieldInfo>
        {
            Field("AlertRule").WithLabel("AlertRuleId").WithType(typeof(string)).WithFilter("alertRule").WithFilterOperator(Infrastructure.Integration.Data.Filter.Operator.EqualTo).CanFilterNullOrEmptyString(false),
            Field("AlertState").WithType(typeof(string)).WithFilter("alertState").WithFilterOperator(Infrastructure.Integration.Data.Filter.Operator.EqualTo).WithFilterValues(AlertStates).WithSort("alertState").CanFilterNullOrEmptyString(false),
            Field("Description").WithType(typeof(string)),
            Field("AlertId").WithType(typeof(string)),
            Field("IsSuppressed").WithType(typeof(bool?)),
            Field("LastModifiedDateTime").WithType(typeof(System.DateTime?)).WithSort("lastModifiedDateTime"),
            Field("MonitorCondition").WithType(typeof(string)).WithFilter("monitorCondition").WithFilterOperator(Infrastructure.Integration.Data.Filter.Operator.EqualTo).WithFilterValues(MonitorConditions).WithSort("monitorCondition").CanFilterNullOrEmptyString(false),
            Field("MonitorService").WithType(typeof(string)).WithFilter("monitorService").WithFilterOperator(Infrastructure.Integration.Data.Filter.Operator.EqualTo).WithFilterValues(MonitorServices).CanFilterNullOrEmptyString(false),
            Field("Name").WithType(typeof(string)).WithSort("name"),
            Field("Severity").WithType(typeof(string)).WithFilter("severity").WithFilterOperator(Infrastructure.Integration.Data.Filter.Operator.EqualTo).WithFilterValues(Severities).WithSort("severity").CanFilterNullOrEmptyString(false),
            Field("SignalType").WithType(typeof(string)),
            Field("SmartGroupId").WithType(typeof(string)),
            Field("SmartGroupingReason").WithType(typeof(string)),
            Field("SourceCreatedId").WithType(typeof(string)),
            Field("StartDateTime").WithType(typeof(System.DateTime?)).WithSort("startDateTime"),
            Field("TargetResource").WithLabel("TargetResourceId").WithType(typeof(string)).WithFilter("targetResource").WithFilterOperator(Infrastructure.Integration.Data.Filter.Operator.EqualTo).CanFilterNullOrEmptyString(false),
            Field("TargetResourceGroup").WithType(typeof(string)).WithFilter("targetResourceGroup").WithFilterOperator(Infrastructure.Integration.Data.Filter.Operator.EqualTo).WithSort("targetResourceGroup").CanFilterNullOrEmptyString(false),
            Field("TargetResourceName").WithType(typeof(string)).WithSort("targetResourceName"),
            Field("TargetResourceType").WithType(typeof(string)).WithFilter("targetResourceType").WithFilterOperator(Infrastructure.Integration.Data.Filter.Operator.EqualTo).WithSort("targetResourceType").CanFilterNullOrEmptyString(false),
        });

        /// <summary>
        /// Where is deferred, so the CanSort test reruns each time SortFields is enumerated; Fields
        /// must already be initialised, which its position above guarantees.
        /// </summary>
        public static IEnumerable<Infrastructure.Integration.Data.FieldInfo> SortFields = Fields.Where(f => f.CanSort);
    }
}
