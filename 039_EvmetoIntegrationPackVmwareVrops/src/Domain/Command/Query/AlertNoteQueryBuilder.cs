/*
 * Builds an AlertNoteQuery from the user's filters. Alert ID goes into a nested AlertQuery created
 * with ExtractOwnerName off, while note ID and note text go onto the note query itself.
 */
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command.Query
{
    public class AlertNoteQueryBuilder : QueryBuilderBase
    {
        private readonly AlertNoteQuery _query = new AlertNoteQuery();

        public AlertNoteQueryBuilder(IFilterCollection filters) : base(filters)
        {
            _query.AlertQuery = new AlertQuery
            {
                ExtractOwnerName = false
            };
        }

        /// <summary>
        /// The query is a field, so repeated Build calls add to the same instance and return it
        /// again.
        /// </summary>
        public AlertNoteQuery Build()
        {
            foreach (var filter in Filters)
            {
                AddEqualToFilter(filter, "Alert ID", "AlertId", _query.AlertQuery, typeof(AlertQuery), true);
                AddEqualToFilter(filter, "Alert Note ID", "AlertNoteId", _query, typeof(AlertNoteQuery), true);
                AddContainsFilter(filter, "Note", "Note", _query, typeof(AlertNoteQuery), true);
            }

            return _query;
        }
    }
}
