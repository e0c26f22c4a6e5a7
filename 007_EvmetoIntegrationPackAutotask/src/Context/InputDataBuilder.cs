/*
 * Converts an execute context's inputs into the field map sent to Autotask for create and update.
 * BuildInputData visits each entity field that has an input, converts the value to the field's
 * type, and stores it under the field's API name. User-defined fields are gathered into a list
 * stored under the userDefinedFields key instead. Absent inputs are left out of the map entirely,
 * whereas an input given as "$NULL" is sent as null.
 */
using System.Collections.Generic;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationPack.Autotask.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Context
{
    public class InputDataBuilder
    {
        /// <summary>
        /// Key under which the user-defined field list is added to the map.
        /// </summary>
        public const string UserDefinedFields = "userDefinedFields";
        public const string OrchestratorNull = "$NULL";

        public Dictionary<string, object> BuildInputData(IExecuteContext ctx, Entity entity)
        {
            var inputData = new Dictionary<string, object>();
            var udfs = new List<UserDefinedFieldDataInput>();

            foreach (var field in entity.Fields)
            {
                // The lookup uses the display name, but the map key is the field's API name.
                if (!ctx.ContainsInput(field.DisplayName))
                {
                    continue;
                }

                var inputValue = GetInputValue(field, ctx[field.DisplayName]);
                if (field.IsUserDefined)
                {
                    udfs.Add(new UserDefinedFieldDataInput { Name = field.Name, Value = inputValue });
                }
                else
                {
                    // Dictionary.Add throws if two fields share an API name.
                    inputData.Add(field.Name, inputValue);
                }
            }

            // Added on every call, even when the list is empty.
            inputData.Add(UserDefinedFields, udfs);

            return inputData;
        }

        private static object GetInputValue(IField field, IRuntimeValue rtv)
        {
            if (rtv == null)
            {
                return InputValueMapper.ToAutotaskValue(null, field);
            }
            var inputValue = rtv.AsString();

            // A null string and the "$NULL" marker, in any letter case, both become null.
            if(inputValue == null || inputValue.Equals(OrchestratorNull, System.StringComparison.OrdinalIgnoreCase))
            {
                return InputValueMapper.ToAutotaskValue(null, field);
            }

            // Text and picklist values pass through unparsed, so an empty string stays an empty
            // string here.
            if (field.DataType == "string" ||
                field.IsPickList)
            {
                return InputValueMapper.ToAutotaskValue(inputValue, field);
            }
            
            // For typed fields, empty text means null; for example, a blank integer input is sent
            // as null instead of failing to parse.
            if (inputValue.IsNullOrEmpty())
            {
                return InputValueMapper.ToAutotaskValue(null, field);
            }
            switch(field.DataType)
            {
                case "boolean":
                    return InputValueMapper.ToAutotaskValue(rtv.AsBoolean(), field);
                case "short":
                    return InputValueMapper.ToAutotaskValue(rtv.AsInt16(), field);
                case "integer":
                    return InputValueMapper.ToAutotaskValue(rtv.AsInt32(), field);
                case "long":
                    return InputValueMapper.ToAutotaskValue(rtv.AsInt64(), field);
                case "double":
                    return InputValueMapper.ToAutotaskValue(rtv.AsDouble(), field);
                case "decimal":
                    return InputValueMapper.ToAutotaskValue(rtv.AsDecimal(), field);
                case "date":
                case "datetime":
                    return InputValueMapper.ToAutotaskValue(rtv.AsDateTime(), field);
                default:
                    // Any data type without a case throws.
                    throw ExceptionFactory.InvalidInputType(field.DataType);
            }
        }
    }
}
