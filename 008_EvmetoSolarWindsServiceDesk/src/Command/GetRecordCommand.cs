/*
 * Implements Get-SolarWindsRecord, which reads records of one configured type, either by ID or
 * through a filter list, and writes each one as a PSObject. Both paths build a service, resolve
 * RecordType through ModuleConfig to an ObjectDef and load the type's custom field definitions
 * once. Each raw record dictionary then goes to ToPsObject, which fills the object in a fixed
 * order: mapped standard fields, the assignee-group fallback, custom field values, the RecordType
 * name and, for incidents only, request variables. The filter path also turns Filters, Limit,
 * OrderBy and Ascending into a GetRecordsInfo.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using Evmeto.SolarWinds.ServiceDesk.Library.Service.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    [Cmdlet(VerbsCommon.Get, "SolarWindsRecord", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetRecordCommand : SolarWindsCommand
    {
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [Parameter(ParameterSetName = "ByFilter", Mandatory = true)]
        [Parameter(ParameterSetName = "ByRecordId", Mandatory = true)]
        public string RecordType { get; set; }

        /// <summary>
        /// Each element must be at least 1. Because this parameter accepts pipeline input,
        /// ProcessRecord runs once per piped value, each time with a new service.
        /// </summary>
        [ValidateNotNull]
        [ValidateRange(1, long.MaxValue)]
        [Parameter(ParameterSetName = "ByRecordId", Mandatory = true, ValueFromPipeline = true)]
        public long[] RecordId { get; set; }

        /// <summary>
        /// Starts at GetRecordsInfo.LimitDefault and is copied unchanged into the request, with no
        /// range check here.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        public int Limit { get; set; } = GetRecordsInfo.LimitDefault;

        [ValidateNotNull]
        [Parameter(ParameterSetName = "ByFilter", Mandatory = true)]
        public PSObject[] Filters { get; set; }

        /// <summary>
        /// Has an effect only when OrderBy resolves to a sortable field; otherwise no sort order is
        /// sent.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        public SwitchParameter Ascending { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        public string OrderBy { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            if (ParameterSetName == "ByRecordId")
            {
                GetRecordById();
            }
            else
            {
                GetRecordByFilter();
            }
        }

        /// <summary>
        /// Custom field definitions are fetched once, before the loop, and shared by every ID. Each
        /// ID is a separate GetRecord call, so a failing ID stops the loop after the earlier
        /// records have already been written.
        /// </summary>
        private void GetRecordById()
        {
            ISolarWindsService service = new SolarWindsService(GetServiceConfig());
            ObjectDef objectDef = ModuleConfig.Create(service).GetObjectDef(RecordType);
            IList<CustomField> customFields = service.GetCustomFields(objectDef.RecordType);

            foreach (long id in RecordId)
            {
                object result = ToPsObject(service.GetRecord(objectDef.RecordType, id), objectDef, customFields);
                WriteObject(result);
            }
        }

        private void GetRecordByFilter()
        {
            ISolarWindsService service = new SolarWindsService(GetServiceConfig());
            ModuleConfig configSource = ModuleConfig.Create(service);
            ObjectDef objectDef = configSource.GetObjectDef(RecordType);
            IList<CustomField> customFields = service.GetCustomFields(objectDef.RecordType);

            GetRecordsInfo filterInfo = new GetRecordsInfo
            {
                Filters = BuildFilters(configSource, objectDef),
                Limit = Limit,
            };

            // An OrderBy that names an unknown or non-sortable field leaves both SortBy and
            // SortOrder unset instead of failing, so no sort is requested.
            if (OrderBy.IsNotNullOrEmpty())
            {
                filterInfo.SortBy = GetSortBy(OrderBy, objectDef);
                if (filterInfo.SortBy.IsNotNullOrEmpty())
                {
                    filterInfo.SortOrder = Ascending ? "ASC" : "DESC";
                }
            }

            IList<Dictionary<string, object>> results = service.GetRecords(objectDef.RecordType, filterInfo);
            foreach (Dictionary<string, object> result in results)
            {
                object psObject = ToPsObject(result, objectDef, customFields);
                WriteObject(psObject);
            }
        }

        /// <summary>
        /// Matches the cmdlet field name exactly and case-sensitively against fields whose output
        /// allows sorting, and prefers the output's SortName over its Name. For example, a field
        /// Priority with output Name priority and an empty SortName yields priority, while a
        /// SortName of priority_id yields priority_id.
        /// </summary>
        private static string GetSortBy(string fieldName, ObjectDef objectDef)
        {
            OutputDef output = objectDef.Fields
                .FirstOrDefault(f => f.Name == fieldName && (f.Output?.CanSort).GetValueOrDefault(false))
                ?.Output;

            if (output == null)
            {
                return null;
            }

            return output.SortName.IsNotNullOrEmpty()
                ? output.SortName
                : output.Name;
        }

        /// <summary>
        /// Passes the raw Filters objects to SolarWindsFilterBuilder, which gets both the module
        /// config and the object definition to turn them into Filter instances.
        /// </summary>
        private IList<Filter> BuildFilters(ModuleConfig moduleConfig, ObjectDef objectDef)
        {
            SolarWindsFilterBuilder filterBuilder = new SolarWindsFilterBuilder(moduleConfig, objectDef);
            return filterBuilder.Build(Filters);
        }

        private static object ToPsObject(IDictionary<string, object> record, ObjectDef objectDef, IList<CustomField> customFields)
        {
            PSObject result = new PSObject();

            // SetAssigneeGroupId, called at the end of AddStandardFields, reads properties that
            // this step adds, so the standard fields must come first.
            AddStandardFields(record, objectDef, result);
            AddCustomFields(result, customFields, record);
            AddRecordType(result, objectDef);
            AddRequestVariables(result, objectDef, record);

            return result;
        }

        private static void AddStandardFields(IDictionary<string, object> record, ObjectDef objectDef, PSObject psObject)
        {
            foreach (FieldDef fieldDef in objectDef.Fields)
            {
                // A field with no output definition adds no property, so the object holds only the
                // mapped fields.
                if (fieldDef.Output == null)
                {
                    continue;
                }

                object value = SolarWindsOutputMapper.GetValue(record, fieldDef.Output);
                psObject.Properties.Add(new PSNoteProperty(fieldDef.Name, value));
            }

            SetAssigneeGroupId(psObject, objectDef);
        }

        /// <summary>
        /// For incidents and problems whose assignee is not flagged as a user, copies AssigneeId
        /// into an empty AssigneeGroupId. A missing or non-bool AssigneeIsUser counts as false. For
        /// example, AssigneeIsUser false, AssigneeGroupId null and AssigneeId 42 give
        /// AssigneeGroupId 42, and an existing group ID is never overwritten.
        /// </summary>
        private static void SetAssigneeGroupId(PSObject psObject, ObjectDef objectDef)
        {
            if (objectDef.RecordType != "Incident" &&
                objectDef.RecordType != "Problem")
            {
                return;
            }

            if ((psObject.Properties["AssigneeIsUser"]?.Value as bool?).GetValueOrDefault(false))
            {
                return;
            }

            object assigneeGroupId = psObject.Properties["AssigneeGroupId"]?.Value;
            object assigneeId = psObject.Properties["AssigneeId"]?.Value;

            if (assigneeGroupId == null && assigneeId != null)
            {
                psObject.Properties["AssigneeGroupId"].Value = assigneeId;
            }
        }

        private static void AddRecordType(PSObject psObject, ObjectDef objectDef)
        {
            psObject.Properties.Add(new PSNoteProperty("RecordType", objectDef.RecordType));
        }

        private static void AddRequestVariables(PSObject psObject, ObjectDef objectDef, IDictionary<string, object> record)
        {
            // At the moment, only incident variables are supported
            if (objectDef.RecordType != "Incident")
            {
                return;
            }

            psObject.Properties.Add(new PSNoteProperty("RequestVariables", GetRequestVariables(record)));
        }

        /// <summary>
        /// A record without request_variables gets a RequestVariables property whose value is null,
        /// not an empty array.
        /// </summary>
        private static object GetRequestVariables(IDictionary<string, object> record)
        {
            object rawValue;
            if (record.TryGetValue("request_variables", out rawValue))
            {
                return RequestVariable.Convert(rawValue).ToArray();
            }

            return null;
        }

        /// <summary>
        /// Custom field properties are added only when the record carries custom_fields_values. In
        /// that case every defined custom field of the type gets a property, and a value missing
        /// from the record is passed to the mapper as null.
        /// </summary>
        private static void AddCustomFields(PSObject psObject, IList<CustomField> customFields, IDictionary<string, object> record)
        {
            object rawValue;
            if (!record.TryGetValue("custom_fields_values", out rawValue))
            {
                return;
            }

            var customFieldValues = CustomFieldValue.Convert(rawValue).ToArray();
            foreach (CustomField customField in customFields)
            {
                // Finds the value by custom field ID with a linear scan for each field; if an ID
                // appears more than once, the first entry wins.
                object value = customFieldValues
                    .FirstOrDefault(v => v.custom_field_id == customField.Id)?.value;
                object outputValue = SolarWindsOutputMapper.GetCustomFieldValue(value, customField.Type);

                psObject.Properties.Add(new PSNoteProperty(customField.Name, outputValue));
            }
        }
    }
}
