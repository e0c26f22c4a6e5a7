/*
 * Reads every item of an OData query from the Orchestrator service, following the server's paging
 * continuations, and maps each item to a result object. Subclasses supply the query and the
 * mapping. FindItems is a lazy iterator, so no request is sent until enumeration starts. Each
 * further page is fetched only after the previous one is consumed.
 */
using Evmeto.IntegrationPack.RunbookManagement.SCOService;
using System;
using System.Collections.Generic;
using System.Data.Services.Client;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public abstract class OrchestratorMapperBase<TSource, TResult>
    {
        private readonly OrchestratorContext _context;

        protected OrchestratorMapperBase(OrchestratorContext context)
        {
            _context = context;
        }

        public IEnumerable<TResult> FindItems()
        {
            var queryResponse = GetFirstBatch();
            // Starts as null so the first pass uses the first batch. After that, each loop test
            // stores the next continuation here.
            var continuation = default(DataServiceQueryContinuation<TSource>);

            do
            {
                if (continuation != null)
                    queryResponse = GetNextBatch(continuation);

                // Also reached when the executed query's response is not a QueryOperationResponse,
                // because the as cast then gives null.
                if (queryResponse == null)
                    throw new ApplicationException("Null response returned from Orchestrator web service.");

                foreach (var item in queryResponse)
                {
                    yield return CreateDataTransferObject(item);
                }
            } while ((continuation = queryResponse.GetContinuation()) != null);
        }

        private QueryOperationResponse<TSource> GetFirstBatch()
        {
            return GetQuery(_context).Execute() as QueryOperationResponse<TSource>;
        }

        private QueryOperationResponse<TSource> GetNextBatch(DataServiceQueryContinuation<TSource> continuation)
        {
            return _context.Execute(continuation);
        }

        protected abstract DataServiceQuery<TSource> GetQuery(OrchestratorContext context);

        protected abstract TResult CreateDataTransferObject(TSource source);
    }
}
