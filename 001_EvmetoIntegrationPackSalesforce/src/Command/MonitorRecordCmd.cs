/*
 * Polls one Salesforce object for records created or updated in successive time windows and
 * publishes the first batch that survives processing. Design builds the inputs and triggers a
 * redesign when the object type or Publish All Fields changes, because those two decide the output
 * fields. Execute sets up the MonitorRecordProcessor field on the first run of an instance and
 * sends a test query. It then sleeps, queries the window between the processor's start and end
 * times, and repeats until the processor returns output. That output is wrapped in a
 * RecordPublisher, and query failures are reported but treated as an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationLibrary.Salesforce.Storage;

namespace Evmeto.IntegrationPack.Salesforce.Command
{
    /// <summary>
    /// Monitor new or updated records of any defined object
    /// </summary>
    public class MonitorRecordCmd : SalesforceCmd
    {
        /// <summary>
        /// Validate rejects intervals under 15 seconds; design offers 30 as the default.
        /// </summary>
        protected const int MinMonitorInterval = 15;
        protected const int DefaultMonitorInterval = 30;

        /// <summary>
        /// Holds the object, fields and filters across executions of the same command instance.
        /// </summary>
        private readonly MonitorRecordProcessor _processor = new MonitorRecordProcessor();

        protected override void DoDesign(IDesignContext ctx)
        {
            var optionList = ObjectTypeOptions(ctx, ot => ot.Queryable).ToList();

            // First throws if no object type is queryable.
            var defaultValue = optionList.First();

            ctx.DesignInput("Object Type").AsString().WithListBrowser(optionList).WithDefaultValue(defaultValue).WithRedesign();
            ctx.DesignInput("Publish All Fields").AsBool().WithBoolBrowser().WithDefaultValue(false).WithRedesign();

            // On the first design no input exists yet, so the first option is used, matching the
            // default shown.
            var objectType =
                ctx.ContainsInput("Object Type") ? ctx["Object Type"].AsString() : defaultValue;

            // Treated as false until the input exists.
            var publishAllFields = ctx.ContainsInput("Publish All Fields") && ctx["Publish All Fields"].AsBoolean();

            var obj = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));

            var orderByFields = FieldDesigner.GetOrderByFields(obj, FieldSupport.Instance);

            ctx.DesignInput("Monitor New Records").AsBool().WithBoolBrowser().WithDefaultValue(true);

            ctx.DesignInput("Monitor Updated Records").AsBool().WithBoolBrowser().WithDefaultValue(true);

            ctx.DesignInput("Monitor Interval (seconds)").AsInt32().WithDefaultValue(DefaultMonitorInterval);

            ctx.DesignInput("Order By").AsString().WithListBrowser(orderByFields).WithDefaultValue(orderByFields.FirstOrDefault()).NotRequired();

            ctx.DesignInput("Descending").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            
            ctx.DesignInput("Record Limit").AsInt32().NotRequired();

            FieldDesigner.DesignOutputsAndFilters(ctx, obj, FieldSupport.Instance, publishAllFields, false);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var objectType = ctx["Object Type"].AsString();
            var publishAllFields = ctx["Publish All Fields"].AsBoolean();
            // Seconds are converted to milliseconds for Thread.Sleep: an input of 30 gives 30000.
            var monitorInterval = ctx["Monitor Interval (seconds)"].AsInt32() * 1000;
            var monitorNew = ctx["Monitor New Records"].AsBoolean();
            var monitorUpdated = ctx["Monitor Updated Records"].AsBoolean();

            // Setup runs only once per instance, so later executions reuse the object, fields and
            // filters from the first run even if the inputs change.
            if (!_processor.Initialized)
            {
                var obj = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));

                var fieldsToQuery = FieldDesigner.GetPublishFields(obj, FieldSupport.Instance, publishAllFields);

                var queryFilters = GetQueryFilters(ctx, obj);

                _processor.Initialize(obj, fieldsToQuery, queryFilters, monitorNew, monitorUpdated);

                // Unlike QueryRecords, the test query is not wrapped in a catch, so a bad object,
                // field list or filter fails the first execution at once.
                RunTestQuery(ctx, obj, fieldsToQuery, queryFilters, monitorNew, monitorUpdated);
            }

            IList<IDictionary<string, object>> records;
            ICollection<IDictionary<string, object>> output;

            // The loop's only exit is a non-empty processor result; failed or empty queries keep
            // it polling.
            while (true)
            {
                // Read before the sleep, while the end time is read after it; both become the
                // bounds of the query window.
                var startTime = _processor.StartTime;

                System.Threading.Thread.Sleep(monitorInterval);

                var endTime = _processor.EndTime;
                
                var query = MonitorRecordQueryBuilder.Build(QueryBuilder(ctx, _processor.Object, _processor.Fields, _processor.Filters), _processor.Object, startTime, endTime, monitorNew, monitorUpdated);

                records = QueryRecords(ctx, query);

                // No records means another poll, without calling the processor.
                if (records.Count == 0)
                {
                    continue;
                }

                // ProcessResults can return fewer records than were queried; an empty result also
                // means another poll.
                output = _processor.ProcessResults(records);

                if (output.Count > 0)
                {
                    break;
                }
            }

            return new RecordPublisher(output, _processor.Object, _processor.Fields, ctx);
        }

        private IList<IDictionary<string, object>> QueryRecords(IExecuteContext ctx, string query)
        {
            try
            {
                return ctx.Service.QueryRecords(query).ToList();
            }
            catch (SalesforceServiceException e)
            {
                // Name comes from the base command and prefixes both the log line and the reported
                // error.
                var failureMessage = Name + " failure";

                ctx.Logger.LogError(failureMessage + ": " + e.Message + ".");
                ctx.Logger.ReportError(failureMessage, e.Message);

                // Returning an empty list makes the poll loop treat the failure like a window with
                // no records.
                return new List<IDictionary<string, object>>();
            }
        }

        private void RunTestQuery(IExecuteContext ctx, ObjectInfo obj, IList<FieldInfo> fields, IList<Filter> filters, bool monitorNew, bool monitorUpdated)
        {
            var startTime = _processor.StartTime;

            // A one-second window keeps the test query small; its results are discarded.
            System.Threading.Thread.Sleep(1000);

            var endTime = _processor.EndTime;

            var query = MonitorRecordQueryBuilder.Build(QueryBuilder(ctx, obj, fields, filters), obj, startTime, endTime, monitorNew, monitorUpdated);

            ctx.Service.QueryRecords(query);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Object Type", ctx);
            ValidateRequiredInput("Publish All Fields", ctx);
            ValidateRequiredInput("Monitor New Records", ctx);
            ValidateRequiredInput("Monitor Updated Records", ctx);
            ValidateMonitorInterval(ctx);
        }

        private void ValidateMonitorInterval(IExecuteContext ctx)
        {
            ValidateRequiredInput("Monitor Interval (seconds)", ctx);

            ValidateMinValue("Monitor Interval (seconds)", ctx, MinMonitorInterval);

            // At least one of new or updated monitoring must be on, or no query window would match
            // anything.
            if (!ctx["Monitor New Records"].AsBoolean() && !ctx["Monitor Updated Records"].AsBoolean())
            {
                throw ExceptionFactory.MonitorNewOrUpdatedNotSpecified();
            }
        }
    }
}
