/*
 * Converts Orchestrator activity inputs into typed Remedy attribute values, ready for setting in
 * Remedy. GetAttributeValues walks the stored attribute list and looks up an input under each
 * attribute's name. ToRemedyValue picks a conversion from the attribute's declared data type, and
 * enum attributes go through ToRemedyEnumValue. Any conversion failure comes back as an
 * invalid-attribute-value exception that names the attribute and the raw input text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Data;
using Evmeto.IntegrationPack.Common.Extensions;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using RuntimeValueExtensions = Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions.RuntimeValueExtensions;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    /// <summary>
    /// Maps activity inputs to remedy attribute values for setting in remedy. 
    /// </summary>
    public class AttributeValueBuilder: IAttributeValueBuilder
    {
        private readonly IInputCollection _inputs;
        private readonly ICollection<AttributeInfo> _attributes;
        
        public AttributeValueBuilder(IInputCollection inputs, IEnumerable<AttributeInfo> attributes)
        {
            _inputs = inputs;
            // Copied into a list once, so each enumeration of GetAttributeValues reuses the same
            // attributes and does not enumerate the caller's sequence again.
            _attributes = attributes.ToList();
        }

        /// <summary>
        /// Runs lazily, so a conversion error is thrown while the caller enumerates, not when this
        /// method is called. Results follow the attribute order, and attributes with no matching
        /// input are skipped rather than set to null.
        /// </summary>
        public IEnumerable<AttributeValue> GetAttributeValues()
        {
            foreach (var attribute in _attributes)
            {
                IRuntimeValue runtimeValue;
                if (_inputs.TryGetValue(attribute.Name, out runtimeValue))
                {
                    yield return new AttributeValue(attribute.Name, ToRemedyValue(attribute, runtimeValue));
                }
            }
        }

        public static RemedyValue ToRemedyValue(AttributeInfo attribute, IRuntimeValue runtimeValue)
        {
            // An empty input becomes RemedyValue.Null for every data type, so it never reaches the
            // type-specific conversions below.
            if (runtimeValue.IsNullOrEmpty())
            {
                return RemedyValue.Null;
            }

            try
            {
                switch (attribute.DataType)
                {
                    case RemedyDataType.Integer:
                        return new RemedyValue(runtimeValue.AsInt32());
                    case RemedyDataType.Real:
                        return new RemedyValue(runtimeValue.AsDouble());
                    case RemedyDataType.Decimal:
                        // Decimal and Diary keep the input as text, with null replaced by an empty
                        // string; only the type tag differs from Character.
                        return new RemedyValue(RemedyDataType.Decimal, runtimeValue.AsString() ?? string.Empty);
                    case RemedyDataType.Character:
                        return new RemedyValue(runtimeValue.AsString() ?? string.Empty);
                    case RemedyDataType.Diary:
                        return new RemedyValue(RemedyDataType.Diary, runtimeValue.AsString() ?? string.Empty);
                    case RemedyDataType.Enum:
                        return ToRemedyEnumValue(attribute, runtimeValue);
                    case RemedyDataType.DateTime:
                        // DateTime, DateOnly and Time are all stored as an int: a cast Unix
                        // timestamp, a cast Julian date, or whole seconds since midnight.
                        return new RemedyValue(RemedyDataType.DateTime, (int)runtimeValue.AsUnixTimestamp());
                    case RemedyDataType.Ulong:
                        return new RemedyValue(RemedyDataType.Ulong, runtimeValue.AsUInt32());
                    case RemedyDataType.Currency:
                        return new RemedyValue(RemedyDataType.Currency, runtimeValue.AsCurrency());
                    case RemedyDataType.DateOnly:
                        return new RemedyValue(RemedyDataType.DateOnly, (int)runtimeValue.AsJulianDate());
                    case RemedyDataType.Time:
                        return new RemedyValue(RemedyDataType.Time, (int)runtimeValue.AsTimeOfDay().TotalSeconds);
                    default:
                        throw new RunbookException("Data type is not supported.");
                }
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.InvalidAttributeValueException(attribute, runtimeValue.AsString(), ex.Message);
            }
        }

        /// <summary>
        /// Enum values are sent by position in the attribute's EnumLimit rather than by label. An
        /// index of -1 counts as not found, and so does an attribute that is not an Enum or has no
        /// EnumLimit; both throw.
        /// </summary>
        public static RemedyValue ToRemedyEnumValue(AttributeInfo attribute, IRuntimeValue runtimeValue)
        {
            if (attribute.DataType == RemedyDataType.Enum && attribute.Limits is EnumLimit)
            {
                var index = ((EnumLimit) attribute.Limits).IndexOf(runtimeValue.AsString());
                if (index != -1)
                {
                    return new RemedyValue(RemedyDataType.Enum, (uint)index);
                }
            }
            throw ExceptionFactory.InvalidAttributeValueException(attribute, runtimeValue.AsString(), "Not a recognized value.");
        }
    }
}
