using System;
using System.Collections.Generic;
using System.Globalization;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.BMC.Helix.Itsm.Internal
{
    /// <summary>
    /// Validates and converts inputs from PowerShell to a JSON-compatible format for Helix API operations.
    /// </summary>
    public sealed class InputMapper
    {
        private readonly IHelixFormResource _formResource;

        /// <summary>
        /// Initializes a new instance of the <see cref="InputMapper"/> class.
        /// </summary>
        /// <param name="formResource">
        /// The <see cref="IHelixFormResource"/> that provides formResource information.
        /// </param>
        public InputMapper(IHelixFormResource formResource)
        {
            _formResource = formResource.Ensure().IsNotNull();
        }

        /// <summary>
        /// Converts the given parameters into values that can be sent to a <see cref="HelixForm"/>.
        /// </summary>
        /// <param name="values">The parameters provided by client scripts.</param>
        /// <returns>The processed input parameters.</returns>
        /// <exception cref="ValidationException">
        /// This exception is thrown when invalid input values are provided by
        /// client scripts.
        /// </exception>
        public IDictionary<string, object> GetValuesForCreate(IDictionary<string, object> values)
        {
            var mapper = new FieldValueMapper(values)
            {
                AssertRequired = true
            };

            _formResource.GetFields().Accept(mapper);

            return mapper.Outputs;
        }

        /// <summary>
        /// Converts the given parameters into values that can be sent to a <see cref="HelixForm"/>.
        /// </summary>
        /// <param name="values">The parameters provided by client scripts.</param>
        /// <returns>The processed input parameters.</returns>
        /// <exception cref="ValidationException">
        /// This exception is thrown when invalid input values are provided by
        /// client scripts.
        /// </exception>
        public IDictionary<string, object> GetValuesForUpdate(IDictionary<string, object> values)
        {
            var mapper = new FieldValueMapper(values)
            {
                AssertRequired = false
            };

            _formResource.GetFields().Accept(mapper);
            return mapper.Outputs;
        }

        private class FieldValueMapper : FieldVisitorBase
        {
            private readonly IDictionary<string, object> _inputs;
            private readonly IValueConverter _valueConverter = new FieldValueConverter();

            public FieldValueMapper(IDictionary<string, object> inputs)
            {
                _inputs = inputs;
                Outputs = new Dictionary<string, object>();
            }

            public bool AssertRequired { get; set; }

            public IDictionary<string, object> Outputs { get; }

            public override void Visit(IntegerField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                try
                {
                    var integerValue = ConvertTo<long?>(value);

                    if (integerValue < field.Minimum || field.Maximum < integerValue)
                    {
                        throw OutOfRangeException(
                            field.Name, field.Minimum, field.Maximum);
                    }

                    Outputs.Add(field.Name, integerValue);
                }
                catch (Exception ex) when (!(ex is ValidationException))
                {
                    throw new ValidationException(
                        $"The input for field '{field}' is not a valid integer number.");
                }
            }

            public override void Visit(RealField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                try
                {
                    var realValue = ConvertTo<double?>(value);

                    if (realValue < field.Minimum || field.Maximum < realValue)
                    {
                        throw OutOfRangeException(
                            field.Name, field.Minimum, field.Maximum);
                    }

                    Outputs.Add(field.Name, realValue);
                }
                catch (Exception ex) when (!(ex is ValidationException))
                {
                    throw new ValidationException(
                        $"The input for field '{field}' is not a valid floating point number.");
                }
            }

            public override void Visit(DecimalField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                try
                {
                    var decimalValue = ConvertTo<decimal?>(value);

                    if (decimalValue < field.Minimum || field.Maximum < decimalValue)
                    {
                        throw OutOfRangeException(
                            field.Name, field.Minimum, field.Maximum);
                    }

                    Outputs.Add(field.Name, decimalValue);
                }
                catch (Exception ex) when (!(ex is ValidationException))
                {
                    throw new ValidationException(
                        $"The input for field '{field}' is not a valid decimal number.");
                }
            }

            public override void Visit(CharacterField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                var text = ConvertTo<string>(value);
                if (string.IsNullOrEmpty(text))
                {
                    ThrowIfRequiredField(field);
                }

                if (field.MaxLength.GetValueOrDefault() != 0 && field.MaxLength < text?.Length)
                {
                    throw new ValidationException(
                        $"The input for field '{field}' cannot be more than {field.MaxLength} characters.");
                }

                Outputs.Add(field.Name, text);
            }

            public override void Visit(DiaryField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                var text = ConvertTo<string>(value);
                if (string.IsNullOrEmpty(text))
                {
                    throw new ValidationException(
                        $"The input for the diary field '{field}' cannot be null or empty.");
                }

                Outputs.Add(field.Name, text);
            }

            public override void Visit(CurrencyField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                var raw = ConvertTo<string>(value);

                if (!string.IsNullOrEmpty(raw) && !Money.TryParse(raw, out Money money))
                {
                    throw new ValidationException(
                        $"The input for field '{field}' is not a valid currency value.");
                }

                Outputs.Add(field.Name, raw);
            }

            public override void Visit(BitmaskField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                try
                {
                    var integerValue = ConvertTo<uint?>(value);
                    Outputs.Add(field.Name, integerValue);
                }
                catch (Exception)
                {
                    throw new ValidationException(
                        $"The input for the field '{field}' is not a valid bitmask.");
                }
            }

            public override void Visit(BytesField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                try
                {
                    var bytes = ConvertTo<byte[]>(value);
                    Outputs.Add(field.Name, bytes);
                }
                catch (Exception)
                {
                    throw new ValidationException(
                        $"The input for the field '{field}' is not a byte array.");
                }
            }

            public override void Visit(EnumField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                var text = ConvertTo<string>(value) ?? string.Empty;

                if (int.TryParse(text, out var intValue))
                {
                    if (!field.Values.ContainsKey(intValue))
                    {
                        throw new ValidationException(
                            $"The value '{intValue} is not valid for the enum field '{field}");
                    }

                    Outputs.Add(field.Name, intValue);
                }
                else
                {
                    if (!field.Values.Values.Contains(text, StringComparison.Ordinal))
                    {
                        throw new ValidationException(
                            $"The value '{text}' is not valid for the enum field '{field}");
                    }

                    Outputs.Add(field.Name, text);
                }
            }

            public override void Visit(TimeField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                try
                {
                    var dateValue = ConvertTo<DateTimeOffset?>(value);
                    var required = dateValue?
                        .TrimMilliseconds()
                        .ToUniversalTime()
                        .ToString("o");

                    Outputs.Add(field.Name, required);
                }
                catch (Exception)
                {
                    throw new ValidationException(
                        $"The input for the field '{field}' is not a valid date/time.");
                }
            }

            public override void Visit(DateField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                try
                {
                    var dateValue = ConvertTo<DateTime?>(value);
                    var formatted = dateValue?.TrimMilliseconds().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    Outputs.Add(field.Name, formatted);
                }
                catch (Exception)
                {
                    throw new ValidationException(
                        $"The input for the field '{field}' is not a valid date.");
                }
            }

            public override void Visit(TimeOfDayField field)
            {
                if (!TryGetValue(field, out object value))
                {
                    ThrowIfRequiredField(field);
                    return;
                }

                try
                {
                    var timeValue = ConvertTo<TimeSpan?>(value);
                    var required = timeValue?.ToString("c");

                    Outputs.Add(field.Name, required);
                }
                catch (Exception)
                {
                    throw new ValidationException(
                        $"The input for the field '{field}' is not a valid time of day.");
                }
            }

            private T ConvertTo<T>(object value)
            {
                return _valueConverter.Convert<T>(value, CultureInfo.InvariantCulture);
            }

            private static Exception OutOfRangeException(
                string fieldName,
                object minimum,
                object maximum)
            {
                return new ValidationException(
                    $"The input for field '{fieldName}' must be between {minimum} and {maximum}.");
            }

            private static Exception RequiredFieldMissing(HelixField field)
            {
                return new ValidationException(
                    $"You must provide a value for the '{field}' field.");
            }

            private void ThrowIfRequiredField(HelixField field)
            {
                if (AssertRequired && RequiredField())
                {
                    throw RequiredFieldMissing(field);
                }

                bool RequiredField()
                {
                    return field.FieldType == FieldType.Required && field.DefaultValue is null;
                }
            }

            private bool TryGetValue(HelixField field, out object result)
            {
                if (_inputs.TryGetValue(field.Id.ToString(), out result))
                {
                    return true;
                }

                if (_inputs.TryGetValue(field.Name, out result))
                {
                    return true;
                }

                if (_inputs.TryGetValue(field.Label, out result))
                {
                    return true;
                }

                result = null;
                return false;
            }
        }
    }
}
