/*
 * Turns a published value into flat text. Null becomes empty, a string is returned as it is, and
 * any other collection becomes its items joined by commas. For example, a list of "a" and "b"
 * gives "a,b"; any other object gives its `ToString()`.
 */
using ISerializer = Evmeto.Common.PowerShellFramework.Context.ISerializer;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher
{
    public class CsvSerializer : ISerializer
    {
        public string Serialize(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // `ArrayList` is tested first and joined by its array form.
            if (value is System.Collections.ArrayList)
            {
                var arrayList = (value as ArrayList);
                return string.Join(",", arrayList.ToArray());
            }

            // A string is also IEnumerable, of its characters, so it is returned as it is.
            if (value is string)
            {
                return (string)value;
            }

            // Typed string sequences are tested before the general `IEnumerable` case, which joins
            // each item's `ToString()`.
            if (value is IEnumerable<string>)
            {
                var strList = (value as IEnumerable<string>);
                return string.Join(",", (strList).ToArray());
            }
            if (value is IEnumerable)
            {
                var strList = value as IEnumerable;
                return string.Join(",", strList.Cast<object>());
            }

            return value.ToString();
        }
    }
}
