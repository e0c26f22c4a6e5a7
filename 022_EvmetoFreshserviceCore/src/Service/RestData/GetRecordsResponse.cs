/*
 * Base for list responses. It exposes whichever list a subclass holds through a single Records
 * property.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    abstract class GetRecordsResponse : FreshserviceResponse
    {
        public abstract List<Dictionary<string, object>> Records { get; }
    }
}
