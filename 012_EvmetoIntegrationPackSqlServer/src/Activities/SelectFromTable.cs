/*
 * Reads rows from a table or view with optional ordering and paging. Redesign builds the table
 * browser and the filter and output inputs, then the optional Order By, Ascending, Top, Percent,
 * With Ties, Offset and Fetch Next inputs. Validate rejects option combinations that cannot form
 * one query. Execute copies each defined option onto the select builder and exposes the returned
 * row count and the table or view name.
 */
using Evmeto.IntegrationPack.SqlServer.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;


namespace Evmeto.IntegrationPack.SqlServer.Activities
{

    [Activity("Select From Table", ShowInputs = true)]
    public class SelectFromTable : DatabaseActivity
    {

        [ActivityOutput(Names.RecordCount, "The number of records that were selected.")]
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
            // column they want to filter/output by.
            //
            var tableOrViewName = context.GetInputValue(Names.TableOrViewName).AsString();
            context
                .WithTable(tableOrViewName)
                .AddFilters()
                .AddOutputs();

            // These extra inputs are not required, so the activity runs with only a table or view
            // chosen.
            context.AddFieldBrowser(Names.OrderBy).NotRequired();
            context.AddInput(Names.AscendingOrder).NotRequired().WithDefaultValue(true).WithBooleanBrowser();
            context.AddInput(Names.Top).NotRequired();
            // Percent and With Ties default to false; Validate rejects them when true unless Top is
            // also set.
            context.AddInput(Names.Percent).NotRequired().WithBooleanBrowser().WithDefaultValue(false);
            context.AddInput(Names.WithTies).NotRequired().WithBooleanBrowser().WithDefaultValue(false);
            context.AddInput(Names.Offset).NotRequired();
            context.AddInput(Names.FetchNext).NotRequired();
        }

        /// <summary>
        /// The rules are checked in this order: the table name is required; Top and Offset exclude
        /// each other; without Top, With Ties or Percent may be present only when false; Offset
        /// needs Order By; Fetch Next needs Offset. For example, Offset 10 with Fetch Next 5 and an
        /// Order By passes, while Top 5 with Offset 10 fails at the first paging check.
        /// </summary>
        private protected override void Validate(ExecuteContext context)
        {
            if (context.IsNotDefined(Names.TableOrViewName))
            {
                throw ExceptionFactory.MissingRequiredPropertyException(Names.TableOrViewName);
            }

            if (context.IsDefined(Names.Top))
            {
                if (context.IsDefined(Names.Offset))
                {
                    throw ExceptionFactory.CannotUseOffsetAndTop();
                }
            }
            else
            {
                // Only a true value is refused, so the false defaults set in Redesign pass even
                // when Top is empty.
                if (context.IsDefined(Names.WithTies) && context.GetInputValue(Names.WithTies).AsBoolean())
                {
                    throw ExceptionFactory.CannotUseWithTimesWithoutTop();
                }

                if (context.IsDefined(Names.Percent) && context.GetInputValue(Names.Percent).AsBoolean())
                {
                    throw ExceptionFactory.CannotUsePercentWithoutTop();
                }
            }

            // SQL Server accepts OFFSET only after an ORDER BY, so this check runs whether or not
            // Top was set.
            if (context.IsDefined(Names.Offset) && context.IsNotDefined(Names.OrderBy))
            {
                throw ExceptionFactory.CannotUseOffsetWithoutOrderBy();
            }

            if (context.IsDefined(Names.FetchNext) && context.IsNotDefined(Names.Offset))
            {
                throw ExceptionFactory.CannotUseFetchWithoutOffset();
            }
        }

        private protected override void Execute(ExecuteContext context)
        {
            context.LogInfo("Select Rows activity started.");

            TableOrViewName = context.GetInputValue(Names.TableOrViewName).AsString();

            // Each option is copied only when its input is defined; otherwise the builder keeps
            // whatever value it already had. OrderBy is the exception and is always assigned.
            RecordCount = context.WithTable(TableOrViewName).Select(configure =>
                {
                    configure.OrderBy = context.GetInputValue(Names.OrderBy).AsString();

                    if (context.IsDefined(Names.Top))
                    {
                        configure.Top = context.GetInputValue(Names.Top).AsInt32();
                    }

                    if (context.IsDefined(Names.Percent))
                    {
                        configure.Percent = context.GetInputValue(Names.Percent).AsBoolean();
                    }

                    if (context.IsDefined(Names.WithTies))
                    {
                        configure.WithTies = context.GetInputValue(Names.WithTies).AsBoolean();
                    }

                    if (context.IsDefined(Names.AscendingOrder))
                    {
                        configure.Ascending = context.GetInputValue(Names.AscendingOrder).AsBoolean();
                    }

                    if (context.IsDefined(Names.Offset))
                    {
                        configure.Offset = context.GetInputValue(Names.Offset).AsInt32();
                    }

                    if (context.IsDefined(Names.FetchNext))
                    {
                        configure.FetchNext = context.GetInputValue(Names.FetchNext).AsInt32();
                    }
                });

            // Unlike the other activities, this message is formatted with String.Format before
            // LogInfo is called.
            context.LogInfo(String.Format("Select Rows activity finished ({0} row(s) returned).", RecordCount));
        }
    }
}
