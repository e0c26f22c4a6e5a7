/*
 * Builds the name-to-value dictionary for a create or update call from an activity's inputs. Build
 * keeps the object's fields that pass the caller's predicate and have an input whose name equals
 * the field label. Each input is then converted by field type into a string, number or boolean and
 * stored under the field's API name. A literal "$null" input stores a null value for any type. The
 * static GetRefValue is shared with FilterBuilder to turn a reference input into a record id
 * through the data provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Service.Data;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command
{
    public class InputDataBuilder
    {
        /// <summary>
        /// Gives access to the DataProvider needed to resolve reference fields.
        /// </summary>
        private readonly IExecuteContext _ctx;

        public InputDataBuilder(IExecuteContext ctx)
        {
            _ctx = ctx;
        }

        /// <summary>
        /// The predicate filters first, for example a FieldSupport.IsSupportedForCreate check, and
        /// then only fields with a matching input label remain. Dictionary.Add throws
        /// ArgumentException if two selected fields share the same API name.
        /// </summary>
        public static IDictionary<string, object> Build(ObjectInfo obj, IExecuteContext ctx, Func<FieldInfo, bool> fieldPredicate)
        {
            var builder = new InputDataBuilder(ctx);
            var data = new Dictionary<string, object>();
            foreach (var field in obj.Fields.Where(fieldPredicate).Where(field => ctx.ContainsInput(field.Label)))
            {
                builder.AddInputValue(field, obj, ctx[field.Label], data);
            }
            return data;
        }

        private void AddInputValue(FieldInfo field, ObjectInfo obj, IRuntimeValue inputValue, IDictionary<string, object> data)
        {
            // Checked before any type handling, so "$null" clears the field whatever its type.
            // This also means a string field cannot be given the literal text "$null".
            if (inputValue.AsString() == "$null")
            {
                data.Add(field.Name, null);
                return;
            }

            if (FieldType.IsStringType(field.Type))
            {
                data.Add(field.Name, inputValue.AsString());
                return;
            }
            if (field.Type == "id")
            {
                data.Add(field.Name, inputValue.AsString());
                return;
            }
            if (field.Type == "datetime")
            {
                // Converted to UTC first and then formatted as "yyyy-MM-ddTHH:mm:ss", with no
                // offset suffix added.
                data.Add(field.Name, inputValue.AsDateTime().ToUniversalTime().ToString(Internal.DatetimeFormatSalesforce));
                return;
            }
            if (field.Type == "date")
            {
                // The time part is zeroed and there is no UTC conversion, so the string always
                // ends in T00:00:00.
                data.Add(field.Name, inputValue.AsDateTime().Date.ToString(Internal.DatetimeFormatSalesforce));
                return;
            }
            if (field.Type == "time")
            {
                var d = inputValue.AsDateTime();
                // Writes hours, minutes and seconds, then the literal ".000Z", so milliseconds are
                // always written as zero.
                data.Add(field.Name, d.ToString(Internal.TimeFormatSalesforce));
                return;
            }
            if (field.Type == "reference")
            {
                data.Add(field.Name, GetRefValue(field, obj, inputValue));
                return;
            }
            if (FieldType.IsPicklistType(field.Type))
            {
                // The input is treated as a picklist label and translated by the field.
                data.Add(field.Name, field.GetPicklistValue(inputValue.AsString()));
                return;
            }
            if (field.Type == "boolean")
            {
                data.Add(field.Name, inputValue.AsBoolean());
                return;
            }
            if (field.Type == "byte")
            {
                data.Add(field.Name, inputValue.AsByte());
                return;
            }
            if (field.Type == "int")
            {
                data.Add(field.Name, inputValue.AsInt32());
                return;
            }
            if (field.Type == "double"
                || field.Type == "currency"
                || field.Type == "percent")
            {
                data.Add(field.Name, inputValue.AsDouble());
                return;
            }
            // An unsupported type throws here. The partly filled dictionary is never returned.
            throw new RunbookException("Field type '" + field.Type + "' not supported");
        }

        private string GetRefValue(FieldInfo field, ObjectInfo obj, IRuntimeValue value)
        {
            return GetRefValue(field, obj, value.AsString(), _ctx.DataProvider);
        }

        /// <summary>
        /// If the data provider has a reference picklist for this field, the input is looked up as
        /// an item and replaced by that item's id. With no picklist, the input is returned
        /// unchanged and sent as the id itself.
        /// </summary>
        public static string GetRefValue(FieldInfo field, ObjectInfo obj, string value, IDataProvider dataProvider)
        {
            var picklist = dataProvider.GetRefFieldPicklist(obj, field, null);
            if (picklist != null)
            {
                value = picklist.GetItemId(value);
            }
            return value;
        }
    }
}
