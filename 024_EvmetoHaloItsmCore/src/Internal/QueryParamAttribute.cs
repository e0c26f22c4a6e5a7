using System;
using Flurl;

namespace Evmeto.HaloItsm.Core.Internal
{
    /// <summary>
    /// Marks a request property that FlurlExtensions.AppendRequestParams copies onto the query
    /// string under Name, with Flurl's encoding and null handling.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class QueryParamAttribute : Attribute
    {
        public QueryParamAttribute(string name, NullValueHandling nullValueHandling = NullValueHandling.Remove)
        {
            Name = name;
            NullValueHandling = nullValueHandling;
        }

        public string Name { get; }

        public bool IsEncoded { get; set; }

        public NullValueHandling NullValueHandling { get; }
    }
}
