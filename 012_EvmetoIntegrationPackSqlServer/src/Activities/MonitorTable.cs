/*
 * Watches a table or view and fires when rows match the configured filters. Redesign offers the
 * table browser, update inputs, filters, outputs and optional Order By, Top and Ascending inputs.
 * Validate insists on a table name and at least one filter. Execute keeps retrying DoExecute until
 * it completes. DoExecute hands the interval and ordering options to the table context's Monitor,
 * whose row count becomes the output.
 */
using Evmeto.IntegrationPack.SqlServer.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Data.Common;
using System.Threading;


namespace Evmeto.IntegrationPack.SqlServer.Activities
{

    [Activity("Monitor Table")]
    [ActivityMonitor]
    public class MonitorTable : DatabaseActivity
    {
        /// <summary>
        /// The interval is in seconds: Execute and DoExecute both pass it through
        /// TimeSpan.FromSeconds, so the default of 15 means 15-second waits.
        /// </summary>
        private const int DefaultMonitorInterval = 15;
        
        [ActivityInput("Monitor Interval", Default = DefaultMonitorInterval)]
        public int MonitorInterval { get; set; }

        [ActivityOutput(Names.RecordCount, "The number of records that triggered the monitor.")]
        public int RecordCount { get; private set; }

        [ActivityOutput(Names.TableOrViewName, "The name of the target table or view.")]
        public string TableOrViewName { get; private set; }

        protected override void Redesign(DesignContext context)
        {
            if (context.DatabaseChanged)
            {
                context.ClearInputValue(Names.TableOrViewName);
            }

            context.AddTableAndViewBrowser(Names.TableOrViewName);

            //
            // Using the table/view name input, we'll add a browse 
            // control so that the user can browse (and choose) which
            // column they want to filter by.
            //
            var tableOrViewName = context.GetInputValue(Names.TableOrViewName).AsString();
            context
                .WithTable(tableOrViewName)
                .AddInputsForUpdate()
                .AddFilters()
                .AddOutputs();

            context.AddFieldBrowser(Names.OrderBy).NotRequired();
            context.AddInput(Names.Top).NotRequired();
            context.AddInput(Names.AscendingOrder).NotRequired().WithDefaultValue(true).WithBooleanBrowser();

        }

        private protected override void Validate(ExecuteContext context)
        {
            if (context.IsNotDefined(Names.TableOrViewName))
            {
                throw ExceptionFactory.MissingRequiredPropertyException(Names.TableOrViewName);
            }

            // Without a filter there is no condition for the monitor to trigger on, so an empty
            // filter list is rejected before execution.
            if (context.Filters.Count == 0)
            {
                throw ExceptionFactory.NoFiltersException();
            }
        }

        private protected override void Execute(ExecuteContext context)
        {
            // If the table doesn't exist when the activity is running,
            // don't fail - just wait until it does
            while (true)
            {
                // Only DbException is caught. A database error, for example a table that does not
                // exist yet, is logged as a warning and retried after MonitorInterval seconds,
                // while any other exception ends the activity. With an interval of 0 the retry
                // follows immediately.
                try
                {
                    DoExecute(context);
                    break;
                }
                catch (DbException ex)
                {
                    context.CreateLogger().ReportWarning("SQL Server", ex.Message);
                    Thread.Sleep(TimeSpan.FromSeconds(MonitorInterval));
                }
            }
        }

        private void DoExecute(ExecuteContext context)
        {
            context.LogInfo("Monitor Rows activity started.");

            TableOrViewName = context.GetInputValue(Names.TableOrViewName).AsString();

            // OrderBy is always assigned, even when empty. Top and Ascending are set only when
            // their inputs are defined; otherwise the builder keeps its own values.
            RecordCount = context.WithTable(TableOrViewName).Monitor(configure =>
            {
                configure.MonitorInterval = TimeSpan.FromSeconds(MonitorInterval);
                configure.OrderBy = context.GetInputValue(Names.OrderBy).AsString();

                if (context.IsDefined(Names.Top))
                {
                    configure.Top = context.GetInputValue(Names.Top).AsInt32();
                }

                if (context.IsDefined(Names.AscendingOrder))
                {
                    configure.Ascending = context.GetInputValue(Names.AscendingOrder).AsBoolean();
                }
            });

            context.LogInfo("Monitor Rows activity finished ({0} row(s) returned).", RecordCount);
        }
    }
}
