/*
 * Builds and sends a paged, sorted, optionally filtered list query for one resource type. Callers
 * chain the setters, each returning the same instance. ExecuteAsync then turns the stored values
 * into a list_info object, sends it with GetAsync and wraps the reply in a collection response.
 */
namespace Evmeto.ServiceDeskPlus.Core
{
    using System.Dynamic;
    using System.Threading.Tasks;

    using EnsureThat;
    using Interfaces;
    using Model;

    using IntegrationModule.Common.Extensions;

    internal sealed class GetResourceCollectionRequest : ServiceDeskRequest<GetResourceCollectionResponse>
    {
        private QueryObject _query;
        private bool _isAscending;
        private int _offset;
        private string _orderBy;
        /// <summary>
        /// Rows per page when LimitTo is not called.
        /// </summary>
        private int _limit = 100;

        public GetResourceCollectionRequest(IAuthenticator authenticator, ResourceType resourceType, string path)
            : base(authenticator, resourceType, path)
        {
        }

        public GetResourceCollectionRequest Ascending(bool value = true)
        {
            _isAscending = value;
            return this;
        }

        public GetResourceCollectionRequest LimitTo(int limit)
        {
            _limit = limit;
            return this;
        }

        public GetResourceCollectionRequest Offset(int offset)
        {
            _offset = offset;
            return this;
        }

        public GetResourceCollectionRequest WithQuery(QueryObject query)
        {
            _query = Ensure.Any.IsNotNull(query, nameof(query));
            return this;
        }

        public GetResourceCollectionRequest OrderBy(string fieldName)
        {
            _orderBy = fieldName;
            return this;
        }

        protected override async Task<GetResourceCollectionResponse> ExecuteAsync()
        {
            var inputData = BuildInputData();
            dynamic response = await GetAsync(inputData).ConfigureAwait(false);
            return new GetResourceCollectionResponse(ResourceType, response);
        }

        private object BuildInputData()
        {
            var inputData = new ExpandoObject() as dynamic;

            // Row count
            inputData.row_count = _limit;
            // The service counts from 1 while Offset is zero-based: offset 0 gives start_index 1,
            // and offset 100 gives 101.
            inputData.start_index = _offset + 1;
            // Sorting is descending unless Ascending is called.
            inputData.sort_order = _isAscending
                ? "asc"
                : "desc";
            // An unset or empty field name passes through IfNullOrEmpty with id as the
            // alternative.
            inputData.sort_field = _orderBy.IfNullOrEmpty("id");

            // A null query and an empty one both leave search_criteria out.
            if (_query?.IsEmpty == false)
            {
                inputData.search_criteria = _query.Query();
            }

            return new { list_info = inputData };
        }
    }
}
