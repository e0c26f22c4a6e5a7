/*
 * Converts request data fields into one PSObject whose properties hold PowerShell-friendly values.
 * CreateCustomObject walks the outputs in order and passes each through ConvertRequestDataOutput,
 * which picks a conversion by FieldType: booleans use the shared converter, durations become
 * TimeSpans, dates become DateTimeOffset or DateTime, and JSON tokens for attachments, lists and
 * tables become PSObjects or string arrays. Other field types pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Internal;
using Evmeto.IntegrationModule.Common.Extensions;
using Newtonsoft.Json.Linq;

namespace Evmeto.AutomationPortal.Internal
{
    public static class RequestDataOutputBuilder
    {
        /// <summary>
        /// One converter instance is shared by every call through ConvertTo.
        /// </summary>
        private static readonly RequestDataValueConverter ValueConverter = new RequestDataValueConverter();

        public static PSObject CreateCustomObject( IEnumerable< RequestDataOutput> data )
        {
            var result = new PSObject();
            // A null data sequence throws before any property is added; an empty one yields a
            // PSObject with no added properties.
            foreach ( var requestDataOutput in Ensure.Any.IsNotNull( data, nameof( data ) ) )
            {
                var value = ConvertRequestDataOutput( requestDataOutput );

                result.AddNoteProperty( requestDataOutput.Name, value);
            }

            return result;
        }

        private static object ConvertRequestDataOutput(RequestDataOutput source)
        {
            switch ( source.FieldType )
            {
                case FieldType.Boolean:
                    return ConvertTo< bool >(source.Value);
                case FieldType.Duration:
                    // The value's text is read as whole seconds, so "90" becomes 1 minute 30
                    // seconds; null or non-numeric text is returned unchanged.
                    return !long.TryParse(source.Value?.ToString(), out var seconds) ? source.Value : TimeSpan.FromSeconds(seconds);
                case FieldType.Date:
                    var date = HandleDateTime(source.Value);
                    // Keeps only the calendar date, as a DateTime with zero time of day taken in
                    // the value's own offset; unreadable input stays null.
                    return date?.Date;
                case FieldType.DateTime:
                    return HandleDateTime(source.Value);
                case FieldType.FileAttachment:
                    return HandleFileAttachment(source.Value);
                case FieldType.ListMultipleSelection:
                    return HandleListMultipleSelection(source.Value);
                case FieldType.TableSingleSelection:
                    return HandleTableSingleSelection(source.Value);
                case FieldType.TableUnrestrictedSelect:
                    return HandleTableMultipleSelection(source.Value);
                default:
                    return source.Value;
            }
        }

        private static DateTimeOffset? HandleDateTime(object value)
        {
            if ( value is DateTimeOffset offset )
            {
                return offset;
            }

            // A DateTime converts implicitly, taking a zero offset when its Kind is Utc and the
            // local offset otherwise.
            if ( value is DateTime dateTime )
            {
                return dateTime;
            }
            if ( value is string s )
            {
                // Parsing uses the invariant culture with RoundtripKind; text that fails to parse,
                // like any other value type, ends as null.
                if ( DateTimeOffset.TryParse( s, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var result ) )
                {
                    return result;
                }
            }

            return null;
        }

        private static PSObject[] HandleTableMultipleSelection(object value)
        {
            var token = value as JArray;
            // Expects a JSON array of rows, each an array of cells; any value that is not a JArray
            // yields null.
            if (token is null) return null;

            var rows = token.ToObject<RequestDataTableCell[][]>();
            return rows.Select(ToCustomObject).ToArray();
        }

        private static PSObject HandleTableSingleSelection(object value)
        {
            var token = value as JArray;
            if ( token is null ) return null;

            var row = token.ToObject<RequestDataTableCell[]>();
            return ToCustomObject( row );
        }

        private static PSObject ToCustomObject( IEnumerable<RequestDataTableCell> tableRow )
        {
            var result = new PSObject();
            // Each row is tagged with the TableRow type name and gets one property per cell, named
            // after the cell, in cell order.
            result.SetTypeInformation("Evmeto.AutomationPortal.TableRow");
            foreach ( var requestDataTableCell in tableRow )
            {
                result.AddNoteProperty(requestDataTableCell.Name, requestDataTableCell.Value);
            }

            return result;
        }

        private static PSObject HandleFileAttachment(object value)
        {
            var token = value as JObject;
            // Only a JSON object is read as an attachment; its five fields are copied into a
            // PSObject tagged with the Attachment type name.
            if (token is null) return null;

            var attachment = token.ToObject<AutomationAttachment>();
            var result = new PSObject();
            result.SetTypeInformation("Evmeto.AutomationPortal.Attachment");
            result.AddNoteProperty("Id", attachment.Id);
            result.AddNoteProperty("Created", attachment.Created);
            result.AddNoteProperty("FileName", attachment.FileName);
            result.AddNoteProperty("FieldId", attachment.FieldId);
            result.AddNoteProperty("ContentType", attachment.ContentType);
            return result;
        }

        private static string[] HandleListMultipleSelection( object value )
        {
            switch ( value )
            {
                // Every path returns an array, empty for null or unrecognized values, so callers
                // never receive null here.
                case null:
                    return new string[ 0 ];
                case JArray token:
                    return token.ToObject<string[]>();
                case string s:
                    // Comma-separated text is split without trimming: "a,,b" gives "a" and "b",
                    // while "a, b" keeps the space in " b".
                    return s.Split( ",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries );
                case string[] strings:
                    return strings;
                default:
                    return new string[ 0 ];
            }
        }

        private static TResult ConvertTo<TResult>(object value)
        {
            return ValueConverter.Convert<TResult>(value);
        }
    }
}
