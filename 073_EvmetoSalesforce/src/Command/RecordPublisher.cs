/*
 * Turns raw query results into PowerShell objects and writes them through the owning cmdlet. For
 * each record it walks the given field list in order, converts each value by field type and keys
 * it by the field's label, then emits one PSObject per record. SalesforceCmdlet.GetRecordIds looks
 * up these label keys when the objects are piped into Set- or Remove-SalesforceRecord.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management.Automation;

using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

using System.Web.Script.Serialization;
using Evmeto.Salesforce.Common;

namespace Evmeto.Salesforce.Command
{
    #region Class: RecordPublisher
    public class RecordPublisher
    {
        #region Class Members
        private readonly IList<FieldInfo> _fields;
        private readonly PSCmdlet _cmd;
        #endregion

        #region Constructors: RecordPublisher(fields, cmd)
        public RecordPublisher(IList<FieldInfo> fields, PSCmdlet cmd)
        {
            _fields = fields;
            _cmd = cmd;
        }
        #endregion

        #region Method: Publish()
        public void Publish(IEnumerable<IDictionary<string, object>> records)
        {
            foreach (IDictionary<string, object> record in records)
            {
                // With case-insensitive comparison, labels that differ only in case count as the
                // same key.
                var dic = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

                foreach (FieldInfo field in _fields)
                {
                    object value = GetFieldValue(record, field);
                    // When two published fields share a label (PowerShell property names ignore
                    // case), the later one is keyed by its field name so both values are kept.
                    string key = dic.ContainsKey(field.Label) ? field.Name : field.Label;
                    dic[key] = value;
                }

                var psObj = new PSObject();

                foreach (var keyValue in dic)
                {
                    psObj.Properties.Add(new PSNoteProperty(keyValue.Key, keyValue.Value));
                }

                _cmd.WriteObject(psObj);
            }
        }
        #endregion

        #region Method: GetFieldValue()
        /// <summary>
        /// Reads a field by API name and converts it for display; null stays null whatever the
        /// type. For example, a time value is parsed, moved to UTC and reduced to its TimeOfDay, so
        /// the result is a TimeSpan. A date keeps only its Date part, with the time set to
        /// midnight.
        /// </summary>
        private static object GetFieldValue(IDictionary<string, object> record, FieldInfo field)
        {
            // https://developer.salesforce.com/docs/atlas.en-us.soql_sosl.meta/soql_sosl/sforce_api_calls_soql_datetime_functions.htm#localize-dates
            // The datetime fields are serialized into text using:
            // ToString("yyyy-MM-ddTHH:mm:ss.fff") or
            // ToString("yyyy-MM-ddTHH:mm:ss")
            // Ignore the trailing Z
            // The timezone is in UTC.
            // The text is read with the invariant culture, so the thread culture's calendar does not
            // change the year.

            object value = record[field.Name];

            if (value == null)
                return null;

            if (field.Type == "datetime")
            {
                var dt = DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
                // Datetime values are returned converted to the machine's local time zone.
                return dt.ToLocalTime();
            }

            if (field.Type == "time")
            {
                var time = DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
                var utc = time.ToUniversalTime();
                return utc.TimeOfDay;
            }

            if (field.Type == "date")
            {
                var dt = DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
                return dt.Date;
            }

            // Structured values are returned as a JSON string so they fit in a single property.
            if (field.Type == "address" || field.Type == "complexvalue")
            {
                var serializer = new JavaScriptSerializer();
                return serializer.Serialize(value);
            }

            if (FieldType.IsPicklistType(field.Type))
            {
                // A picklist's raw value is replaced with the label the field gives for it before
                // output.
                return field.GetPicklistLabel(value.ToString());
            }

            return value;
        }
        #endregion
    }
    #endregion
}
