using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web;

namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    /// <summary>
    /// Builds the query-string suffix for command requests from name/value pairs.
    /// </summary>
    public class FilterBuilderCmdCgi : IFilterBuilder
    {
        private readonly Dictionary<string,object> _filters = new Dictionary<string, object>();

        /// <summary>
        /// Each pair starts with "&amp;", so the result is appended to an existing query. It is
        /// empty when no filter was added. Pair order follows Dictionary enumeration, which its
        /// contract does not guarantee.
        /// </summary>
        public string BuildFilters()
        {
            var sb = new StringBuilder();

            foreach (var name in _filters.Keys)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "&{0}={1}",
                                               HttpUtility.UrlEncode(name),
                                               HttpUtility.UrlEncode(_filters[name].ToString()));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the name was already added, whatever the
        /// value type.
        /// </summary>
        public void AddFilter(string name, string value)
        {
            _filters.Add(name, value);
        }

        public void AddFilter(string name, int value)
        {
            _filters.Add(name, value);
        }

        public void AddFilter(string name, long value)
        {
            _filters.Add(name, value);
        }
    }
}
