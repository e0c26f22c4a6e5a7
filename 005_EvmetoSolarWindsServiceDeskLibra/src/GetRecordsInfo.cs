/*
 * Carries the listing options for GetRecords: layout detail, sort, an overall record cap and query
 * filters. Defaults are 500 records, short layout, no sort and no filters; a Limit of zero or less
 * removes the cap.
 */
using System.Collections.Generic;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service
{
    public class GetRecordsInfo
    {
        public const int LimitDefault = 500;

        public GetRecordsInfo()
        {
            Limit = LimitDefault;
            Filters = new List<Filter>();
        }

        public bool WithDetails { get; set; }

        public string SortBy { get; set; }

        public string SortOrder { get; set; }

        public int Limit { get; set; }

        public IList<Filter> Filters { get; set; }
    }
}
