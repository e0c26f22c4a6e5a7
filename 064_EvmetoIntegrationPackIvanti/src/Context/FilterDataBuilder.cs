/*
 * Converts an activity's runtime inputs into a dictionary of filter values for Ivanti, keyed by
 * each field's internal name. BuildInputData walks the given fields and looks each one up in the
 * execute context by display name. It passes each runtime value found to GetFilterValue, which
 * converts it to a typed value and hands that to the IvantiFilterValueMapper built from the
 * metadata.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationPack.Ivanti.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public class FilterDataBuilder
    {
        public FilterDataBuilder(IvantiMetadata ivantiMetadata)
        {
            _mapper = new IvantiFilterValueMapper(ivantiMetadata);
        }
        
        /// <summary>
        /// Built once in the constructor from the Ivanti metadata and shared by every
        /// GetFilterValue call.
        /// </summary>
        private readonly IvantiFilterValueMapper _mapper;

        /// <summary>
        /// Text that stands for an explicit null; it is matched without regard to case, so "$null"
        /// also counts.
        /// </summary>
        private const string OrchNull = "$NULL";

        public Dictionary<string, object> BuildInputData(IExecuteContext ctx, IList<Field> inputs)
        {
            // Map the properties to the right object type
            var fieldMap = new Dictionary<string, object>();
            foreach (var field in inputs)
            {
                // Fields missing from the context are left out of the map instead of being added
                // with a null value. Keys are field.Name, so two present fields with the same Name
                // make Add throw ArgumentException.
                if (ctx.ContainsInput(field.DisplayName))
                {
                    var value = GetFilterValue(field, ctx[field.DisplayName]);
                    fieldMap.Add(field.Name, value);
                }
            }

            return fieldMap;
        }

        public object GetFilterValue(Field field, IRuntimeValue rtv)
        {
            if (rtv == null)
            {
                    return _mapper.ToIvantiValue(field, null);
            }
            var input = rtv.AsString();
            if (input.Equals(OrchNull, StringComparison.OrdinalIgnoreCase))
            {
                return _mapper.ToIvantiValue(field, null);
            }

            // String and Guid pass the raw text through, including empty text. Every other known
            // type maps empty text to null and otherwise converts with the matching IRuntimeValue
            // accessor. For example, an Int32 field with text "42" reaches the mapper as 42, and
            // with "" as null. An unlisted type such as "Double" throws the InvalidInputType
            // exception.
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
