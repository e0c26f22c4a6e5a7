/*
 * Search, filter, sort, field selection and page-size settings for list requests; a Limit of zero
 * means fetch every page.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph
{
    public class GetParameters
    {
        public string Filters { get; set; }
        public string SearchString { get; set; }
        public string OrderBy { get; set; }
        public int Limit { get; set; }
        public bool OrderByDescending { get; set; }
        public IList<string> Fields { get; set; } = new List<string>();
    }
}
