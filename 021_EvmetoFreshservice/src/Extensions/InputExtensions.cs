using System.Collections.Generic;
using Evmeto.Freshservice.Core.Data;

namespace Evmeto.Freshservice.Extensions
{
    public static class InputExtensions
    {
        /// <summary>
        /// Display names or API names to the request body that the service sends (see InputMapper).
        /// </summary>
        public static Dictionary<string, object> ToFreshserviceInputs(this IDictionary<string, object> values, IList<FieldInfo> fields)
        {
            return InputMapper.ToFreshserviceInputs(values, fields);
        }
    }
}
