/*
 * Records starts as an empty list; TotalRecordCount is set separately and need not equal
 * Records.Count.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    /// <summary>Records returned by a get request.</summary>
    public class GetResponse
    {
        public int TotalRecordCount { get; set; }

        public IList<Dictionary<string, object>> Records { get; set; } = new List<Dictionary<string, object>>();
    }
}
