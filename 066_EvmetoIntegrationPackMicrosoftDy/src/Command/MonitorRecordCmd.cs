/*
 * Runbook activity that watches one Dynamics entity for created or modified records and publishes
 * them. At design time it offers the entities that can be monitored, checks that the chosen one
 * has createdon and modifiedon timestamps, and lays out the polling inputs and output fields. At
 * run time it builds the base query once. It then repeatedly sleeps for the interval and queries
 * the window between the processor's start and end times, returning a publisher as soon as the
 * processor reports unseen records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Support;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;


namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class MonitorRecordCmd : MicrosoftDynamicsCmd
    {
        /// <summary>
        /// Interval bounds in seconds: Validate rejects intervals below MinMonitorInterval, and the
        /// designer offers DefaultMonitorInterval.
        /// </summary>
        protected const int MinMonitorInterval = 15;
        protected const int DefaultMonitorInterval = 30;

        protected override void DoDesign(IDesignContext ctx)
        {
            var entityOptions = MonitorEntityOptions(ctx).ToList();
            // First throws when no entity supports monitoring, so design cannot go on without one.
            var defaultEntity = entityOptions.First();

            ctx.DesignInput("Entity Type").AsString().WithListBrowser(entityOptions).WithDefaultValue(defaultEntity).WithRedesign();
            ctx.DesignInput("Publish All Fields").AsBool().WithBoolBrowser().WithDefaultValue(false).WithRedesign();

            // On a design pass where the Entity Type input does not exist yet, the first offered
            // entity is used.
            var entityName = ctx.ContainsInput("Entity Type") ? ctx["Entity Type"].AsString() : defaultEntity;
            var entity = ctx.EntityDetails(entityName);
            var orderOptions = AttributeOutputDesigner.GetOrderByAttributes(entity, AttributeSupport.Instance);
            CheckIfCanMonitor(entity);

            ctx.DesignInput("Monitor New Records").AsBool().WithBoolBrowser().WithDefaultValue(true);
            ctx.DesignInput("Monitor Updated Records").AsBool().WithBoolBrowser().WithDefaultValue(true);
            ctx.DesignInput("Monitor Interval (seconds)").AsInt32().WithDefaultValue(DefaultMonitorInterval);
            ctx.DesignInput("Order By").AsString().WithListBrowser(orderOptions).WithDefaultValue(orderOptions.FirstOrDefault()).NotRequired();
            ctx.DesignInput("Descending").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Record Limit").AsInt32().NotRequired();

            var publishAll = ctx.ContainsInput("Publish All Fields") && ctx["Publish All Fields"].AsBoolean();
            AttributeOutputDesigner.DesignOutputsAndFilters(ctx, entity, AttributeSupport.Instance, publishAll, false);
        }

        private static void CheckIfCanMonitor(IEntityInfo entity)
        {
            bool canMonitorNew = false;
            bool canMonitorUpdated = false;

            foreach (var attr in entity.Attributes)
            {
                // Both timestamps are required no matter which of the monitor inputs are later set
                // to true.
                if (attr.AttributeType == AttributeType.DateTime && attr.LogicalName == "createdon")
                {
                    canMonitorNew = true;
                }

                if (attr.AttributeType == AttributeType.DateTime && attr.LogicalName == "modifiedon")
                {
                    canMonitorUpdated = true;
                }

                if (canMonitorNew && canMonitorUpdated)
                {
                    break;
                }
            }

            if (!canMonitorNew)
            {
                throw new RunbookException("Cannot monitor " + entity.DisplayName + " for new records.");
            }

            if (!canMonitorUpdated)
            {
                throw new RunbookException("Cannot monitor " + entity.DisplayName + " for updated records.");
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var entityName = ctx["Entity Type"].AsString();
            var publishAll = ctx["Publish All Fields"].AsBoolean();
            // Converts seconds to milliseconds for Thread.Sleep; the default of 30 gives 30000.
            var intervalMs = ctx["Monitor Interval (seconds)"].AsInt32() * 1000;
            var monitorNew = ctx["Monitor New Records"].AsBoolean();
            var monitorUpdated = ctx["Monitor Updated Records"].AsBoolean();

            // The processor is a field, so the entity, attributes, query and detected-record state
            // set up here carry over to later executions of the same command instance. On those
            // later runs, the entity name and Publish All Fields values read above are not used.
            if (!_processor.Initialized)
            {
                var entity = ctx.EntityDetails(entityName);
                var attributes = AttributeOutputDesigner.GetPublishAttributes(entity, AttributeSupport.Instance, publishAll);
                var query = QueryBuilder.BuildQuery(ctx, entity, attributes);
                _processor.Initialize(entity, attributes, query, monitorNew, monitorUpdated);
                // Runs one query over a one-second window so that a bad query or connection fails
                // here, before the polling loop starts. Unlike GetRecords, it does not catch
                // service exceptions.
                RunTestQuery(ctx, entity, attributes, query, monitorNew, monitorUpdated);
            }

            // Blocks until a window holds at least one unreported record. The loop only ends by
            // returning a publisher or by an exception.
            while (true)
            {
                // The start is read before sleeping and the end after, so each query covers the
                // whole sleep.
                var startTime = _processor.StartTime;
                Thread.Sleep(intervalMs);
                var endTime = _processor.EndTime;

                var monitorQuery = MonitorRecordQueryBuilder.Build(_processor.Query, _processor.Entity, startTime, endTime, monitorNew, monitorUpdated);
                var records = GetRecords(ctx, monitorQuery, _processor.Entity);

                if (records.Count == 0)
                {
                    continue;
                }

                var newRecs = _processor.ProcessResults(records);

                if (newRecs.Count > 0)
                {
                    return new RecordPublisher(newRecs, _processor.Entity, _processor.Attributes, ctx);
                }
            }
        }

        private IList<EntityOutputRec> GetRecords(IExecuteContext ctx, Query query, IEntityInfo entity)
        {
            try
            {
                return ctx.Service.GetRecords(query, entity).ToList();
            }
            catch (DynamicsServiceException ex)
            {
                // A service failure is logged and reported but not thrown. The empty list sends
                // the loop into another sleep, and the same window is retried with a later end.
                var reportSummary = Name + " failure";
                var error = reportSummary + ": " + ex.Message + ".";
                ctx.Logger.LogError(error);
                ctx.Logger.ReportError(reportSummary, ex.Message);
                return new List<EntityOutputRec>();
            }
        }

        private void RunTestQuery(IExecuteContext ctx, IEntityInfo entity, IList<IAttributeInfo> attributes, Query query, bool monitorNew, bool monitorUpdated)
        {
            // Reading StartTime here also fixes the processor's starting point at initialization,
            // so records timestamped before this moment are not picked up.
            var startTime = _processor.StartTime;
            Thread.Sleep(1000);
            var endTime = _processor.EndTime;

            var monitorQuery = MonitorRecordQueryBuilder.Build(query, entity, startTime, endTime, monitorNew, monitorUpdated);
            ctx.Service.GetRecords(monitorQuery, entity);
        }

        private readonly MonitorRecordProcessor _processor = new MonitorRecordProcessor();

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Entity Type", ctx);
            ValidateRequiredInput("Publish All Fields", ctx);
            ValidateRequiredInput("Monitor New Records", ctx);
            ValidateRequiredInput("Monitor Updated Records", ctx);
            ValidateMonitorInterval(ctx);
        }

        private void ValidateMonitorInterval(IExecuteContext ctx)
        {
            ValidateRequiredInput("Monitor Interval (seconds)", ctx);
            ValidateMinValue("Monitor Interval (seconds)", ctx, MinMonitorInterval);

            var monitorNew = ctx["Monitor New Records"].AsBoolean();
            var monitorUpdated = ctx["Monitor Updated Records"].AsBoolean();

            // At least one of the two monitor flags must be set; otherwise
            // MonitorRecordQueryBuilder has no timestamp to filter on.
            if (!monitorNew && !monitorUpdated)
            {
                throw ExceptionFactory.MonitorNewOrUpdatedNotSpecified();
            }
        }
    }
}
