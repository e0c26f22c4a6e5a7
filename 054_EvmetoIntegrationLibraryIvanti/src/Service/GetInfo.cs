/*
 * Carries the query options for listing records of one object type: filters, ordering, page size,
 * limit and offset. IvantiService.GetObjects and GetObjectsRaw read these options.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;

namespace Evmeto.IntegrationLibrary.Ivanti.Service
{
    public class GetInfo
    {
        public const int ApiLimit = 100;


        public GetInfo(string objectType)
        {
            ObjectType = objectType;
        }

        public IList<IvantiFilter> Filters { get; set; }
        public string ObjectType { get; }
        /// <summary>
        /// Joins each filter's ToString with "and". Null Filters yields null and an empty list
        /// yields an empty string, and the service skips $filter in both cases.
        /// </summary>
        public string Filter => Filters is null ? null : string.Join(" and ", Filters);
        public string OrderBy { get; set; }
        public bool Descending { get; set; }
        public int BatchSize { get; set; } = ApiLimit;

        public int Limit { get; set; }
        /// <summary>
        /// Only GetObjectsRaw reads this; GetObjects always starts paging from zero.
        /// </summary>
        public int Skip { get; set; }
    }
}
