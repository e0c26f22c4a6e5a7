/*
 * Selects rows from a base table joined with one to four further tables. Redesign shows nothing
 * beyond the database input until a database and then a base table are chosen. After that it adds
 * a join count, then a table browser, a condition and a type input for each join, followed by
 * filters, outputs and paging options. Validate checks the base table and the paging combinations.
 * Execute rebuilds the joins from the numbered inputs and registers them on the context, then
 * SelectJoin runs the query and its row count becomes an output.
 */
using Evmeto.IntegrationPack.SqlServer.Domain;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Linq;


namespace Evmeto.IntegrationPack.SqlServer.Activities
{
    [Activity("Select Join", ShowInputs = true, ShowFilters = true)]
    public class SelectJoinActivity : DatabaseActivity
    {
        [ActivityOutput("Table Name")]
        public string TableName { get; private set; }

        [ActivityOutput(Names.RecordCount, "The number of records that were selected.")]
        public int RecordCount { get; private set; }


        protected override void Redesign(DesignContext context)
        {
            if (context.DatabaseChanged)
            {
                context.ClearInputValue(Names.TableName);
            }

            // With no database chosen there is nothing to browse, so no further inputs are added.
            if (context.GetInputValue(Names.DatabaseName).IsNullOrEmpty())
            {
                return;
            }

            var tableNameValue = context.GetInputValue(Names.TableName);
            context.AddTableBrowser(Names.TableName);

            // WithTable runs here only for its effect on the context. Its result is discarded, and
            // the call comes even before the table name check below.
            context.WithTable(tableNameValue.AsString());
            if (tableNameValue.IsNullOrEmpty())
            {
                // To get remaining inputs, need the table name
                return;
            }


            // A count below 1, such as 0, is raised to 1, so at least one join's inputs always
            // appear. Execute repeats the same clamp, so both sides read the same number of joins.
            var joinCount = Math.Max(context.GetInputValue(Names.JoinCount).AsInt32(), 1);
            // The list offers 1 to 4. WithRedesign makes a new choice rebuild the inputs, so the
            // loop below adds or drops join inputs to match.
            context.AddInput(Names.JoinCount).WithListBrowser(Enumerable.Range(1, 4)).WithDefaultValue(joinCount).WithRedesign();

            for (var i = 1; i <= joinCount; i++)
            {
                // Each join's inputs are named by appending its index: with i = 2 the names become
                // "Join (2)", "Join Condition (2)" and "Join Type (2)". Execute builds identical
                // names to read the values back.
                var joinNameInput = "{0} ({1})".FormatWith(Names.JoinName, i);
                var joinTableName = context.GetInputValue(joinNameInput).AsString();
                context.AddTableBrowser(joinNameInput);
                context.AddInput("{0} ({1})".FormatWith(Names.JoinCondition, i));

                context.Join(joinTableName);
            }

            // Join type inputs are added in a second loop, so they appear after all the join
            // tables and conditions, and they are optional.
            for (var i = 1; i <= joinCount; i++)
            {
                var joinTypeInput = "{0} ({1})".FormatWith(Names.JoinType, i);
                context.AddInput(joinTypeInput).NotRequired().WithListBrowser(Domain.Options.JoinType);
            }


            context.AddFilters();
            context.AddOutputs();

            context.AddFieldBrowser(Names.OrderBy).NotRequired();
            context.AddInput(Names.Top).NotRequired();
            // Percent and With Ties have no default, since Validate rejects them unless Top is also
            // set.
            context.AddInput(Names.Percent).NotRequired().WithBooleanBrowser();
            context.AddInput(Names.WithTies).NotRequired().WithBooleanBrowser();
            context.AddInput(Names.AscendingOrder).NotRequired().WithDefaultValue(true).WithBooleanBrowser();
            context.AddInput(Names.Offset).NotRequired();
            context.AddInput(Names.FetchNext).NotRequired();

        }

        private protected override void Validate(ExecuteContext context)
        {
            if (context.IsNotDefined(Names.TableName))
            {
                throw ExceptionFactory.MissingRequiredPropertyException(Names.TableName);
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
                // Unlike the single-table select, any defined With Ties or Percent value fails
                // without Top, whether it is true or false.
                if (context.IsDefined(Names.WithTies))
                {
                    throw ExceptionFactory.CannotUseWithTimesWithoutTop();
                }

                if (context.IsDefined(Names.Percent))
                {
                    throw ExceptionFactory.CannotUsePercentWithoutTop();
                }
            }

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
            context.LogInfo("Select Join activity started.");

            TableName = context.GetInputValue(Names.TableName).AsString();
            context.WithTable(TableName);

            var joinCount = Math.Max(context.GetInputValue(Names.JoinCount).AsInt32(), 1);

            // Each join needs both a table name and a condition; an empty one throws with the
            // numbered input name, for example "Join Condition (1)". The join type may be empty
            // and is passed on as read.
            for (var i = 1; i <= joinCount; i++)
            {
                var joinTable = "{0} ({1})".FormatWith(Names.JoinName, i);
                var joinName = context.GetInputValue(joinTable).AsString();
                if (string.IsNullOrEmpty(joinName))
                {
                    throw ExceptionFactory.MissingRequiredPropertyException(joinTable);
                }

                var joinConditionName = "{0} ({1})".FormatWith(Names.JoinCondition, i);
                var joinCondition = context.GetInputValue(joinConditionName).AsString();

                if (string.IsNullOrEmpty(joinCondition))
                {
                    throw ExceptionFactory.MissingRequiredPropertyException(joinConditionName);
                }

                var joinTypeName = "{0} ({1})".FormatWith(Names.JoinType, i);

                var joinType = context.GetInputValue(joinTypeName).AsString();

                context.Join(joinName).On(joinCondition).Type(joinType);
            }

            // SelectJoin runs on the same context after the joins above were registered on it.
            // Each paging option is copied only when defined, while OrderBy is always assigned.
            RecordCount = context.SelectJoin(configure =>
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

            context.LogInfo("Select Join activity finished ({0} row(s) returned).", RecordCount);
        }
    }
}
