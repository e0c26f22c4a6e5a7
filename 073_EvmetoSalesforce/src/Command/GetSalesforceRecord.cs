/*
 * Implements Get-SalesforceRecord, which reads records of one object type either by a single
 * record ID or by a limited query that can be filtered and sorted. ProcessRecord resolves the
 * object schema and picks the fields to output. It then builds one SOQL string, choosing the
 * branch by the active parameter set, runs it, and hands the results to RecordPublisher. The same
 * field list feeds both the query and the publisher, so the publisher can read each field by name
 * from every returned record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Salesforce.Common;
using Evmeto.Salesforce.Discovery;
using Evmeto.Salesforce.Extensions;

namespace Evmeto.Salesforce.Command
{
    #region Class: GetSalesforceRecord
    [Cmdlet(VerbsCommon.Get, "SalesforceRecord"), OutputType(typeof(PSObject))]
    public class GetSalesforceRecord : SalesforceCmdlet
    {
        public const bool DescendingDefault = false;
        public const bool PublishAllFieldsDefault = false;

        #region Parameters: ObjectType
        [Parameter(Mandatory = true), ValidateNotNull]
        public string ObjectType { get; set; }
        #endregion

        #region Parameters: RecordId
        /// <summary>
        /// RecordId selects the ById parameter set. RecordLimit, Filters, Descending and OrderBy
        /// belong to the Default set, so they cannot be combined with an ID.
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = Names.ParameterSet.ById)]
        public string RecordId { get; set; }
        #endregion

        #region Parameters: RecordLimit
        [Parameter(Mandatory = true, ParameterSetName = Names.ParameterSet.Default)]
        public int RecordLimit { get; set; }
        #endregion

        #region Parameters: Filters
        /// <summary>
        /// AllowEmptyCollection lets an empty array through, and FilterConverter then produces no
        /// filters.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = Names.ParameterSet.Default)]
        [AllowEmptyCollection]
        public PSObject[] Filters { get; set; }
        #endregion

        #region Parameters: Descending
        /// <summary>
        /// Descending takes effect only when OrderBy is also given; otherwise it is ignored.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = Names.ParameterSet.Default)]
        public SwitchParameter Descending { get; set; } = DescendingDefault;
        #endregion

        #region Parameters: OrderBy
        /// <summary>
        /// OrderBy is matched against field labels, not API names; the matched field's API name is
        /// then written into the query.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = Names.ParameterSet.Default)]
        public string OrderBy { get; set; }
        #endregion

        #region Parameters: PublishAllFields
        /// <summary>
        /// Shared by both parameter sets and passed to GetRecordOutputDesigner.ShouldPublishField
        /// for every field of the object.
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter PublishAllFields { get; set; } = PublishAllFieldsDefault;
        #endregion

        #region Method: ProcessRecord()
        protected override void ProcessRecord()
        {
            ValidateLicense();

            var service = CreateService(Connection);
            var provider = SalesforceProvider.CreateForRuntime(service);
            ObjectInfo obj = provider.GetObjectInfo(ObjectType);
            IList<FieldInfo> fields = GetFields(obj, PublishAllFields);
            var records = GetRecords(obj, fields, service);
            Publish(records, fields);
        }
        #endregion

        #region Method: GetRecords()
        private IEnumerable<IDictionary<string, object>> GetRecords(
            ObjectInfo obj,
            IEnumerable<FieldInfo> fields,
            ISalesforceService service)
        {
            string sqlQuery = BuildQuery(obj, fields);
            return service.QueryRecords(sqlQuery);
        }
        #endregion

        #region Method: BuildQuery()
        private string BuildQuery(ObjectInfo obj, IEnumerable<FieldInfo> fields)
        {
            // ParameterSetName is set by PowerShell binding, so the ById branch is taken exactly
            // when RecordId was bound. Every other case goes through the filter branch.
            if (ParameterSetName == Names.ParameterSet.ById)
                return BuildQueryFromId(obj, fields);

            else
                return BuildQueryFromFilters(obj, fields);
        }
        #endregion

        #region Method: Publish()
        private void Publish(
            IEnumerable<IDictionary<string, object>> records,
            IList<FieldInfo> fields)
        {
            var recordPublisher = new RecordPublisher(fields, this);
            recordPublisher.Publish(records);
        }
        #endregion

        #region Method: BuildQueryFromFilters()
        private string BuildQueryFromFilters(ObjectInfo obj, IEnumerable<FieldInfo> fields)
        {
            // RecordLimit is mandatory in this parameter set and is converted to uint for the
            // builder.
            var query = new QueryBuilder(obj.Name, fields) { RecordLimit = Converter.ToUint(RecordLimit) };
            FilterConverter converter = new FilterConverter(obj);

            IList<Filter> salesforceFilters = converter.ToSalesforceFilters(Filters);

            foreach (Filter filter in salesforceFilters)
                query.AddFilter(filter);

            if (OrderBy.IsNotNullOrEmpty())
            {
                FieldInfo orderByField = obj.GetFieldByLabel(OrderBy);
                query.AddOrderBy(orderByField.Name, Descending);
            }

            return query.Build();
        }
        #endregion

        #region Method: BuildQueryFromId()
        private string BuildQueryFromId(ObjectInfo obj, IEnumerable<FieldInfo> fields)
        {
            QueryBuilder queryBuilder = new QueryBuilder(obj.Name, fields);
            // The ID filter targets the object's ID field with Equals and sets no record limit on
            // the builder.
            var filter = new Filter(obj.GetIdField(), Filter.Operator.Equals, RecordId);
            queryBuilder.AddFilter(filter);
            return queryBuilder.Build();
        }
        #endregion

        #region Method: GetFields()
        /// <summary>
        /// Keeps the schema's field order. The resulting list is used both to build the SELECT and
        /// to shape the published objects.
        /// </summary>
        public static IList<FieldInfo> GetFields(ObjectInfo obj, bool publishAllFields)
        {
            return obj.Fields.Where(field => GetRecordOutputDesigner.ShouldPublishField(field, publishAllFields)).ToList();
        }
        #endregion
    }
    #endregion
}
