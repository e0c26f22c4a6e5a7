/*
 * Turns a request's offering-field data into a PowerShell object with one note property per field,
 * named after the field. GetFieldValue shapes each value by the field's type string: dates and
 * times are parsed from text, multi-select lists are split, and table selections held as JSON
 * arrays become PSObjects. Any other type passes through unchanged, and the special types produce
 * the CLR types FieldExtensions.GetClrType reports.
 */
using System;
using System.Linq;
using System.Management.Automation;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Newtonsoft.Json.Linq;
using TimeSpan = System.TimeSpan;

namespace Evmeto.AutomationPortal.Extensions
{
   public static class RequestDetailsExtensions
   {
      public static PSObject ToPsObject(this RequestDetails requestDetails)
      {
         Ensure.Any.IsNotNull(requestDetails, nameof(requestDetails));

         var psObj = new PSObject();
         foreach (var field in requestDetails.Data)
         {
            var fieldValue = GetFieldValue(field);
            psObj.Properties.Add(new PSNoteProperty(field.Name, fieldValue));
         }

         return psObj;
      }

      /// <summary>
      /// Type strings are matched exactly, including case; an unmatched type returns the raw value.
      /// </summary>
      private static object GetFieldValue(OfferingField field)
      {
         Ensure.Any.IsNotNull(field, nameof(field));

         switch (field.Type)
         {
            case "Date":
               return GetDateValue(field.Value);
            case "Time":
               return GetTimeValue(field);
            case "ListMultipleSelection":
               return GetListMultiSelectValue(field.Value);
            case "TableSingleSelection":
               return GetTableSingleSelectValue(field.Value);
            case "TableMultipleSelection":
               return GetTableMultiSelectValue(field.Value);
            default:
               return field.Value;
         }
      }

      /// <summary>
      /// Parses with the current culture and keeps only the date part, with the time set to
      /// midnight; unparsable text gives null, and a null value fails the Ensure check.
      /// </summary>
      private static object GetDateValue(object fieldValue)
      {
         Ensure.Any.IsNotNull(fieldValue, nameof(fieldValue));

         if (!DateTime.TryParse(fieldValue.ToString(), out var date))
         {
            return null;
         }

         return date.Date;
      }

      /// <summary>
      /// Returns an object with Time, the parsed time of day, and Time Zone Offset, which reads
      /// TimezoneOffset as minutes: an offset of -300 becomes -05:00:00. Unparsable text gives
      /// null.
      /// </summary>
      private static object GetTimeValue(OfferingField field)
      {
         Ensure.Any.IsNotNull(field, nameof(field));

         if (!DateTime.TryParse(field.Value.ToString(), out var time))
         {
            return null;
         }

         var obj = new PSObject();
         obj.Properties.Add(new PSNoteProperty("Time", time.TimeOfDay));
         obj.Properties.Add(new PSNoteProperty("Time Zone Offset", new TimeSpan(0, 0, Convert.ToInt32(field.TimezoneOffset), 0)));

         return obj;
      }

      private static string[] GetListMultiSelectValue(object fieldValue)
      {
         Ensure.Any.IsNotNull(fieldValue, nameof(fieldValue));
         // Splits on commas without trimming, so "a, b" gives "a" and " b".
         return fieldValue.ToString().Split(',');
      }

      /// <summary>
      /// Each element of the outer array goes through GetTableSingleSelectValue, so elements that
      /// are not arrays appear as null entries; a value that is not an array returns null.
      /// </summary>
      private static object GetTableMultiSelectValue(object tableRows)
      {
         Ensure.Any.IsNotNull(tableRows, nameof(tableRows));

         if (!(tableRows is JArray rows))
         {
            return null;
         }

         return rows.Select(GetTableSingleSelectValue).ToArray();
      }

      private static PSObject GetTableSingleSelectValue(object tableRow)
      {
         Ensure.Any.IsNotNull(tableRow, nameof(tableRow));

         if (!(tableRow is JArray row))
         {
            return null;
         }

         return ToPsObject(row);
      }

      /// <summary>
      /// Each cell must be a JSON object with both name and value; anything else is skipped.
      /// Example: [{"name":"Host","value":"srv1"}] gives a PSObject with Host = "srv1". Values are
      /// always converted to strings.
      /// </summary>
      private static PSObject ToPsObject(JArray row)
      {
         Ensure.Any.IsNotNull(row, nameof(row));

         var pso = new PSObject();
         foreach (var token in row)
         {
            if (!(token is JObject eachToken))
            {
               continue;
            }

            if (!eachToken.TryGetValue("name", out var name)
                || !eachToken.TryGetValue("value", out var value))
            {
               continue;
            }

            var fieldName = name.ToObject<string>();
            var fieldValue = value.ToObject<string>();
            pso.Properties.Add(new PSNoteProperty(fieldName, fieldValue));
         }

         return pso;
      }
   }
}
