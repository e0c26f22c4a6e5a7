/*
 * Converts Orchestrator runtime values into the .NET types that cmdlet parameters need. GetValue
 * itself handles SecureString, comma-separated string lists, switches and one exact date format,
 * and passes every other type to IRuntimeValue.As. The generic form and the Try form both go
 * through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Security;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Globalization;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public static class RuntimeValueExtensions
    {
        /// <summary>
        /// Public and mutable; changing it changes how every DateTime input is parsed.
        /// </summary>
        public static string OrchestratorDateTimeFormat = @"yyyy-MM-ddTHH:mm:ss.fff";

        public static object GetValue(this IRuntimeValue runtimeValue, Type type)
        {
            try
            {
                if (type == typeof (SecureString))
                {
                    return CredentialHelper.MakesSecureString(runtimeValue.AsString());
                } 
                else if (type == typeof(IEnumerable<string>))
                {
                    return MakeStringArray(runtimeValue.AsString());
                }
                else if (type == typeof (SwitchParameter))
                {
                    return runtimeValue.AsBoolean();
                }

                DateTime dt;
                // Text that matches the pattern exactly, milliseconds included, is read as local
                // time; other text falls through to As(type) instead of failing here.
                if (type == typeof (DateTime) && DateTime.TryParseExact(runtimeValue.AsString(),
                    OrchestratorDateTimeFormat, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeLocal, out dt))
                {
                    return dt;
                }

                return runtimeValue.As(type);
            }
            catch (Exception)
            {
                // Any conversion error, including one from the branches above, surfaces as a
                // FormatException that names the input text and the target type.
                throw new FormatException(
                    string.Format(CultureInfo.InvariantCulture, "Could not convert '{0}' to {1}", runtimeValue.AsString(),
                        type.Name));
            }
        }

        public static T GetValue<T>(this IRuntimeValue runtimeValue)
        {
            return (T) runtimeValue.GetValue(typeof (T));
        }

        public static bool TryGetValue<T>(this IRuntimeValue runtimeValue, out T value)
        {
            try
            {
                value = (T) runtimeValue.GetValue(typeof (T));
                return true;
            }
            catch (Exception)
            {
                // Catches every exception, so the caller learns only that conversion failed, not
                // why.
                value = default(T);
                return false;
            }
        }

        private static object MakeStringArray(string str)
        {
            // Null, empty or whitespace-only text gives null, not an empty array.
            if (String.IsNullOrEmpty(str) || String.IsNullOrEmpty(str.Trim()))
            {
                return null;
            }

            // " a, b ,c " gives a, b and c; "a,,b" keeps an empty middle item.
            var ar = str.Trim().Split(',');
            return ar.Select(x => x.Trim()).ToArray();
        }
    }
}
