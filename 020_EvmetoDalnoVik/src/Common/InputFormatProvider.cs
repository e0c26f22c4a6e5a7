/*
 * Supplies a custom formatter that renders input values as text for a named set of inputs. The
 * format specifier of each composite format item is taken as the input name. The value is
 * converted by the input value mapper using that input's definition, strings are passed through
 * ToSingleQuotedString, and null becomes the NULL literal passed the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.DalnoVik.Commands;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using static Evmeto.IntegrationModule.Common.Extensions.StringExtensions;

namespace Evmeto.DalnoVik.Common
{
    public class InputFormatProvider : IFormatProvider
    {
        readonly ICustomFormatter _formatter;

        public InputFormatProvider(IList<InputInfo> inputs, string dateTimeFormat)
        {
            _formatter = new Formatter(inputs, dateTimeFormat);
        }
        
        public object GetFormat(Type formatType)
        {
            // Only ICustomFormatter is served. Any other requested type gets null, so other
            // formatting falls back to the defaults.
            return formatType == typeof(ICustomFormatter) ? _formatter : null;
        }
        
        class Formatter : ICustomFormatter
        {
            readonly DalnoVikInputValueMapperIm _dalnoVikInputMapper;
            readonly IList<InputInfo> _inputs;
            const string DalnoVikNullString = "NULL";

            public Formatter(IList<InputInfo> inputs, string dateTimeFormat)
            {
                _inputs = inputs;
                _dalnoVikInputMapper = new DalnoVikInputValueMapperIm(dateTimeFormat);
            }
            
            /// <summary>
            /// With string.Format(provider, "{0:Status}", v), Format receives "Status" as
            /// propertyName and v as propertyValue.
            /// </summary>
            public string Format(string propertyName, object propertyValue, IFormatProvider formatProvider)
            {
                var result = PsFormat(propertyName, propertyValue);
                // A leading @ is removed from the result; for example, "@x" comes back as "x".
                return result.StartsWith("@") ? result.Substring(1, result.Length -1) : result;
            }

            string PsFormat(string propertyName, object propertyValue)
            {
                if (propertyValue == null)
                {
                    return DalnoVikNullString.ToSingleQuotedString();
                }

                var converted = GetInputValue(propertyName, propertyValue);
                if (converted is string)
                {
                    return ((string)converted).ToSingleQuotedString();
                }

                return converted.ToString();
            }

            object GetInputValue(string propertyName, object propertyValue)
            {
                var inputInfo = GetInputInfo(propertyName);
                return _dalnoVikInputMapper.ToDalnoVikValue(inputInfo, propertyValue);
            }

            InputInfo GetInputInfo(string name)
            {
                var inputInfo = _inputs.FirstOrDefault(i => i.Name == name);
                if (inputInfo == null)
                {
                    // An unknown name throws before any conversion, so a format item naming an
                    // input that is not in the list fails the whole format call.
                    throw ExceptionFactory.InvalidInput(name);
                }
                
                return inputInfo;
            }
        }
    }
}
