/*
 * Runs the event query on one cell. It reads the cell, event class and timeout from the required
 * inputs and turns each designer filter into a criteria typed by the class's slot definitions. It
 * then builds the query text and sends it through the service, and finally publishes the inputs,
 * the returned events and the name of the cell that answered.
 */
using System.Collections.Generic;
using System.Globalization;

using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.CreateEvent
{
    public class GetEventExecutionContext : BemExecutionContext
    {
        private readonly IFilterCollection _filters;
        private readonly DataPublisher _publisher;

        public GetEventExecutionContext(WebServiceConfig config, IActivityLogger activityLogger, IFilterCollection filters, DataPublisher publisher)
            : base(config, activityLogger)
        {
            _filters = filters;
            _publisher = publisher;
        }

        public GetEventExecutionContext(IImpactManagerService impactManagerService, IActivityLogger activityLogger, IFilterCollection filters, DataPublisher publisher)
            : base(impactManagerService, activityLogger)
        {
            _filters = filters;
            _publisher = publisher;
        }

        public ICollection<Criteria> FilterCriteria
        {
            get;
            set;
        }

        protected override void ExecuteActivity(IActivityInputs requiredInputs, IActivityInputs optionalInputs)
        {
            // These keys match the ones GetEventInputs sets.
            var cellName = requiredInputs.GetInput("Primary Cell Name");
            var eventClass = requiredInputs.GetInput("Event Class");
            var queryTimeout = requiredInputs.GetInput("Query Timeout (seconds)");

            var res = QueryEvents(cellName, eventClass, queryTimeout);
            Publish(requiredInputs, res, eventClass);
        }

        private QueryResult QueryEvents(string cellName, string eventClass, string queryTimeout)
        {
            var query = CreateQueryBuilder(cellName, eventClass);
            // The timeout arrives as invariant text such as "30" and is parsed back; a non-numeric
            // value throws FormatException before any service call.
            var timeout = int.Parse(queryTimeout, CultureInfo.InvariantCulture.NumberFormat);

            var sql = query.BuildQuery();
            var events = ImpactManagerService.QueryEvents(cellName, sql, timeout);

            return new QueryResult(cellName, events);
        }

        private QueryBuilder CreateQueryBuilder(string cellName, string eventClass)
        {
            var query = new QueryBuilder(eventClass);
            foreach (var criteria in _filters)
            {
                // Each filter needs its slot's type for this class on this cell, so the type is
                // looked up per filter; an unsupported relation stops the whole query with
                // ActivityException.
                var criteriaValueType = GetCriteriaValueType(cellName, criteria, eventClass);
                var c = FilterCriteriaFactory.CreateFromQikCriteria(criteria, criteriaValueType);
                query.Add(c);
            }

            return query;
        }

        private void Publish(IActivityInputs requiredInputs, QueryResult res, string eventClass)
        {
            _publisher.PublishInputs(requiredInputs);
            // Slot definitions are fetched for the cell recorded in the result, the same cell
            // whose name is published next.
            _publisher.PublishResults(res.Events, GetSlotDefinitions(res.ExecCellName, eventClass));
            _publisher.PublishExecCell(res.ExecCellName);
        }
    }
}
