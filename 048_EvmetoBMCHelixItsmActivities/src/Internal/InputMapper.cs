/*
 * Validates and converts activity input values into a dictionary keyed by field name, for creating
 * or updating a Helix entry. InputMapper holds the form's field list and, on each call, builds a
 * new FieldValueMapper visitor and dispatches the fields to it. The visitor reads each input by
 * the field's label or name, checks it against the field's range, length or allowed values, and
 * writes the converted value under the field's name. The create path sets AssertRequired, so a
 * missing or empty required field with no default throws a ValidationException. The update path
 * leaves it off, so absent inputs are skipped.
 */
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    public sealed class InputMapper
    {
        /// <summary>
        /// Visitor that builds up converted input in Outputs. Each Visit method looks up the
        /// field's input and, if found, may validate it before storing it under field.Name; if no
        /// input is found it defers to ThrowIfRequiredField.
        /// </summary>
        private class FieldValueMapper : FieldVisitorBase
        {
            private static Exception OutOfRangeException(string fieldName, object minimum, object maximum)
            {
                return ValidationException($"The input for field '{fieldName}' must be between {minimum} and {maximum}.");
            }

            private static Exception RequiredFieldMissing(string fieldName)
            {
                return new ValidationException($"You must provide a value for the '{fieldName}' field.");
            }

            private void ThrowIfRequiredField(HelixField field)
            {
                // Throws only when all three conditions hold: the mapper is in create mode, the
                // field has no default value, and the field is marked Required. An optional field,
                // or one with a default, is left out of Outputs without error.
                if (AssertRequired && field.DefaultValue == null && field.FieldType == FieldType.Required)
                {
                    throw RequiredFieldMissing(field.Name);
                }
            }

            /// <summary>
            /// Converts the raw runtime value with As&lt;T&gt;. When the key is absent the result
            /// is default(T), for example 0 for long, so callers must check the return value rather
            /// than the result.
            /// </summary>
            private bool TryGetInputValue<T>(HelixField field, out T result)
            {
                if (TryGetInputValue(field, out IRuntimeValue runtimeValue))
                {
                    result = runtimeValue.As<T>();
                    return true;
                }

                result = default(T);
                return false;
            }

            private bool TryGetInputValue(HelixField field, out IRuntimeValue result)
            {
                // Inputs are keyed by label or name depending on UseFieldLabels, but Outputs are
                // always keyed by field.Name. The mapper therefore translates from the input key
                // to the name key.
                string fieldKey = UseFieldLabels ? field.Label : field.Name;

                return _inputValues.TryGetValue(fieldKey, out result);
            }

            private static Exception ValidationException(string message)
            {
                return new ValidationException(message);
            }

            /// <summary>
            /// Caller-supplied input dictionary, which is only read and never modified here.
            /// </summary>
            private readonly IDictionary<string, IRuntimeValue> _inputValues;

            public FieldValueMapper(IDictionary<string, IRuntimeValue> inputValues)
            {
                _inputValues = inputValues;
                Outputs = new Dictionary<string, object>();
            }

            public bool AssertRequired { get; set; }

            public bool UseFieldLabels { get; set; }

            public IDictionary<string, object> Outputs { get; }

            public override void Visit(IntegerField field)
            {
                if (TryGetInputValue(field, out long result))
                {
                    // Bounds are inclusive: with Minimum 0 and Maximum 10, an input of 10 is
                    // stored and 11 throws. The Real and Decimal visitors below use the same rule.
                    if (result < field.Minimum || field.Maximum < result)
                    {
                        throw OutOfRangeException(field.Name, field.Minimum, field.Maximum);
                    }

                    Outputs[field.Name] = result;
                }
                else
                {
                    ThrowIfRequiredField(field);
                }
            }

            public override void Visit(RealField field)
            {
                if (TryGetInputValue(field, out double result))
                {
                    if (result < field.Minimum || field.Maximum < result)
                    {
                        throw OutOfRangeException(field.Name, field.Minimum, field.Maximum);
                    }

                    Outputs[field.Name] = result;
                }
                else
                {
                    ThrowIfRequiredField(field);
                }
            }

            public override void Visit(CharacterField field)
            {
                if (TryGetInputValue(field, out string result))
                {
                    // A null or empty string counts as missing for a required field, so in create
                    // mode it throws here. In update mode the empty value falls through and is
                    // stored as given.
                    if (string.IsNullOrEmpty(result))
                    {
                        ThrowIfRequiredField(field);
                    }

                    // A null string skips the length check. The limit is inclusive, so with
                    // MaxLength 10 a ten-character string passes and an eleven-character one
                    // throws.
                    if (result != null && 
                        field.MaxLength < result.Length)
                    {
                        throw ValidationException($"The input for field '{field}' must be less then {field.MaxLength} characters.");
                    }

                    Outputs[field.Name] = result;
                }
                else
                {
                    ThrowIfRequiredField(field);
                }
            }

            public override void Visit(DiaryField field)
            {
                if (TryGetInputValue(field, out string result))
                {
                    if (string.IsNullOrEmpty(result))
                    {
                        ThrowIfRequiredField(field);
                    }

                    Outputs[field.Name] = result;
                }
                else
                {
                    ThrowIfRequiredField(field);
                }
            }

            public override void Visit(EnumField field)
            {
                if (TryGetInputValue(field, out string result))
                {
                    // A numeric input is checked against the enum's keys, and any other text
                    // against its display values using case-sensitive ordinal comparison. In both
                    // cases the original string, not a resolved key, is stored. For example, "2"
                    // passes only if key 2 exists, and "open" fails when the value is "Open".
                    if (int.TryParse(result, out int parsedValue))
                    {
                        if (!field.Values.ContainsKey(parsedValue))
                        {
                            throw ValidationException($"The value '{parsedValue}'' is not a valid input input for the enum field '{field}'.");
                        }

                        Outputs[field.Name] = result;
                    }
                    else
                    {
                        if (!field.Values.Values.Contains(result, StringComparer.Ordinal))
                        {
                            throw ValidationException($"The value '{result}' is not a valid input input for the enum '{field}' field.");
                        }

                        Outputs[field.Name] = result;
                    }
                }
                else
                {
                    ThrowIfRequiredField(field);
                }
            }

            public override void Visit(TimeField field)
            {
                if (TryGetInputValue(field, out DateTime result))
                {
                    // Milliseconds are dropped and the time is converted to UTC before formatting
                    // with the round-trip "o" pattern. OutputMapper's time conversion accepts that
                    // same pattern when reading values back.
                    Outputs[field.Name] = result.TrimMilliseconds().ToUniversalTime().ToString("o");
                }
                else
                {
                    ThrowIfRequiredField(field);
                }
            }

            public override void Visit(BitmaskField field)
            {
                // Bitmask values are stored as converted, with no range or value check.
                if (TryGetInputValue(field, out uint result))
                {
                    Outputs[field.Name] = result;
                }
                else
                {
                    ThrowIfRequiredField(field);
                }
            }

            public override void Visit(DecimalField field)
            {
                if (TryGetInputValue(field, out decimal result))
                {
                    if (result < field.Minimum || field.Maximum < result)
                    {
                        throw OutOfRangeException(field.Name, field.Minimum, field.Maximum);
                    }

                    Outputs[field.Name] = result;
                }
                else
                {
                    ThrowIfRequiredField(field);
                }
            }

            public override void Visit(CurrencyField field)
            {
                if (TryGetInputValue(field, out string result))
                {
                    // The text is only validated by parsing it into Money; the original string is
                    // what gets stored.
                    if (!Money.TryParse(result, out Money _))
                    {
                        throw ValidationException($"The value {result} is not a valid input for the currency " +
                                                      $"field '{field}'.");
                    }

                    Outputs[field.Name] = result;
                }
                else
                {
                    ThrowIfRequiredField(field);
                }
            }

            public override void Visit(DateField field)
            {
                if (TryGetInputValue(field, out IRuntimeValue result))
                {
                    try
                    {
                        // The date is written in invariant yyyy-MM-dd form. A FormatException from
                        // AsDate is rethrown as a ValidationException so the caller sees a
                        // field-specific message.
                        Outputs[field.Name] = result.AsDate().ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        throw ValidationException($"The input for field '{field.Name} is not a valid date.");
                    }
                }
                else
                {
                    ThrowIfRequiredField(field);
                }
            }

            public override void Visit(TimeOfDayField field)
            {
                if (TryGetInputValue(field, out IRuntimeValue result))
                {
                    // The hh specifier takes only the hours component of the TimeSpan, so whole
                    // days are dropped: one day and two hours becomes 02:00:00.
                    Outputs[field.Name] = result.AsTimeSpan().ToString(@"hh\:mm\:ss");
                }
                else
                {
                    ThrowIfRequiredField(field);
                }
            }
        }

        /// <summary>
        /// Copied to a list in the constructor, so the caller's sequence is enumerated once and
        /// later changes to it do not affect mapping.
        /// </summary>
        private readonly IList<HelixField> _fields;

        public InputMapper(IEnumerable<HelixField> fields)
        {
            Ensure.Any.IsNotNull(fields, nameof(fields));
            _fields = fields.ToList();
        }

        public bool UseFieldLabels { get; set; }

        public IDictionary<string, object> GetValuesForCreate(IDictionary<string, IRuntimeValue> values)
        {
            // A new mapper per call keeps Outputs from carrying over between calls. AssertRequired
            // true enforces required fields for new entries.
            var outputMapper = new FieldValueMapper(values)
                               {
                                   AssertRequired = true,
                                   UseFieldLabels = UseFieldLabels,
                               };
            
            _fields.Accept(outputMapper);

            return outputMapper.Outputs;
        }

        public IDictionary<string, object> GetValuesForUpdate(IDictionary<string, IRuntimeValue> values)
        {
            // Same as create, but AssertRequired is false, so fields missing from the input are
            // omitted rather than rejected. Values that are present still get full validation.
            var outputMapper = new FieldValueMapper(values)
                               {
                                   AssertRequired = false,
                                   UseFieldLabels = UseFieldLabels,
                               };
            
            _fields.Accept(outputMapper);

            return outputMapper.Outputs;
        }
    }
}
