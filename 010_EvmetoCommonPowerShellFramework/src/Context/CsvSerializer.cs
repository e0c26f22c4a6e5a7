using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Common.PowerShellFramework.Context
{
    /// <summary>
    /// Joins collections with commas and no quoting, so items containing commas cannot be split
    /// back apart.
    /// </summary>
    public class CsvSerializer : ISerializer
    {
        public string Serialize(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            if (value is ArrayList)
            {
                ArrayList list = value as ArrayList;
                return string.Join(",", list.ToArray());
            }

            // Strings are also IEnumerable, so this check must stay before the IEnumerable branch;
            // a plain string is returned as is since it is not IEnumerable<string>.
            if (value is string)
            {
                return (string)value;
            }

            if (value is IEnumerable<string>)
            {
                var list = value as IEnumerable<string>;
                return string.Join(",", list.ToArray());
            }

            if (value is IEnumerable)
            {
                var list = value as IEnumerable;
                return string.Join(",", list.Cast<object>());
            }

            return value.ToString();
        }
    }
}
