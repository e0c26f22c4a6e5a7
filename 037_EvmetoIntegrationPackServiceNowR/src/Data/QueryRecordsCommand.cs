/*
 * Extends GetRecordsCommand with an encoded query.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Rest.Data
{
    public class QueryRecordsCommand : GetRecordsCommand
    {
        public QueryRecordsCommand()
        {
        }

        /// <summary>
        /// Copies all six base settings from an existing command and adds the query. Any field
        /// added to GetRecordsCommand must also be copied here, or it is left at its default.
        /// </summary>
        public QueryRecordsCommand(string encodedQuery, GetRecordsCommand command)
        {
            EncodedQuery = encodedQuery;
            TableName = command.TableName;
            FirstRow = command.FirstRow;
            Limit = command.Limit;
            OrderBy = command.OrderBy;
            AscendingOrder = command.AscendingOrder;
            DisplayValue = command.DisplayValue;
        }

        public string EncodedQuery { get; set; }
    }
}
