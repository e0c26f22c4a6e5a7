/*
 * Converts an activity's runtime inputs into typed Ivanti input values, keyed by each field's
 * internal name. BuildInputData looks each field up in the execute context by display name and
 * passes the runtime value found to GetInputValue. GetInputValue converts it by the field's data
 * type and hands the result to the IvantiInputValueMapper built from the metadata.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationPack.Ivanti.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public class InputDataBuilder
    {
        public InputDataBuilder(IvantiMetadata ivantiMetadata)
        {
            _mapper = new IvantiInputValueMapper(ivantiMetadata);
        }
        
        /// <summary>
        /// Created once in the constructor and reused for every field converted by this builder.
        /// </summary>
        private readonly IvantiInputValueMapper _mapper;

        /// <summary>
        /// Marker text for an explicit null; "$null" or any other casing matches too.
        /// </summary>
        private const string OrchNull = "$NULL";

        public Dictionary<string, object> BuildInputData(IExecuteContext ctx, IList<Field> fields)
        {
            // Map the inputs to the right Ivanti C# types
            var fieldMap = new Dictionary<string, object>();
            foreach (var field in fields)
            {
                // Inputs absent from the context produce no entry. Keys are field.Name, so two
                // present fields sharing a Name make Add throw ArgumentException.
                if (ctx.ContainsInput(field.DisplayName))
                {
                    var value = GetInputValue(field, ctx[field.DisplayName]);
                    fieldMap.Add(field.Name, value);
                }
            }

            return fieldMap;
        }

        public object GetInputValue(Field field, IRuntimeValue rtv)
        {
            if (rtv == null)
            {
                return _mapper.ToIvantiValue(field, null);
            }
            var input = rtv.AsString();
            // Null text is treated like the "$NULL" marker, so it reaches the mapper as null
            // before the type switch runs.
            if (input == null || input.Equals(OrchNull, StringComparison.OrdinalIgnoreCase))
            {
                return _mapper.ToIvantiValue(field, null);
            }

            // String and Guid keep the raw text as given, including empty text. Other known types
            // send empty text to the mapper as null and otherwise convert with the matching
            // accessor. For example, a Decimal field with "12.5" is passed as 12.5, and with "" as
            // null. Any type name not listed throws the InvalidInputType exception.
            switch (field.DataType)
            {
                case "String":
                case "Guid":
                    return _mapper.ToIvantiValue(field, input);
                case "Boolean":
                    return input.IsNullOrEmpty() ? _mapper.ToIvantiValue(field, null) : _mapper.ToIvantiValue(field, rtv.AsBoolean());
                case "Byte":
                    return input.IsNullOrEmpty() ? _mapper.ToIvantiValue(field, null) : _mapper.ToIvantiValue(field, rtv.AsByte());
                case "Int16":
                    return input.IsNullOrEmpty() ? _mapper.ToIvantiValue(field, null) : _mapper.ToIvantiValue(field, rtv.AsInt16());
                case "Int32":
                    return input.IsNullOrEmpty() ? _mapper.ToIvantiValue(field, null) : _mapper.ToIvantiValue(field, rtv.AsInt32());
                case "Int64":
                    return input.IsNullOrEmpty() ? _mapper.ToIvantiValue(field, null) : _mapper.ToIvantiValue(field, rtv.AsInt64());
                case "Decimal":
                    return input.IsNullOrEmpty() ? _mapper.ToIvantiValue(field, null) : _mapper.ToIvantiValue(field, rtv.AsDecimal());
                case "Date":
                case "DateTime":
                case "DateTimeOffset":
                    return input.IsNullOrEmpty() ? _mapper.ToIvantiValue(field, null) : _mapper.ToIvantiValue(field, rtv.AsDateTime());
                default:
                    throw ExceptionFactory.InvalidInputType(field.DataType);
            }
        }
    }
}
