/*
 * Returns the objects that triggered one active alert. Execution first counts rows in
 * Orion.AlertActiveObjects for the given ID. If any exist it queries the AlertActiveObject set;
 * otherwise it queries the AlertObject set. Either query is narrowed by an ID filter added after
 * the user's query is built. Design offers only fields whose display names occur in both sets, so
 * the chosen outputs, filters and ordering exist in whichever branch runs.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class GetTriggerObjectCmd : QueryCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // The ID is designed as a string input but read as Int64 at execution.
            ctx.DesignInput("Active Alert ID").AsString();

            var alertActiveFields = ctx.GetFields("AlertActiveObject");
            var alertObjectFields = ctx.GetFields("AlertObject");

            var fields = CommonFields(alertActiveFields, alertObjectFields);
            DesignOrderByInputs(ctx, fields, false);
            DesignOutputsAndFilters(ctx, fields, false);
        }

        private static List<FieldInfo> CommonFields(IList<FieldInfo> fields1, IList<FieldInfo> fields2)
        {
            // Keeps fields1's order and its FieldInfo objects, retaining a field when any field in
            // fields2 has the same display name. For example, {A,B,C} and {B,C,D} gives {B,C}.
            return fields1.Where(f1 => fields2.Any(f2 => f1.DisplayName == f2.DisplayName)).ToList();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            long activeAlertId = ctx["Active Alert ID"].AsInt64();
            // The branch decides both the query and the field list used to publish, so the two
            // must stay paired.
            if (IsMultiObjectAlert(activeAlertId, ctx))
            {
                string query1 = BuildAlertActiveObjectQuery(activeAlertId, ctx);
                var records1 = ctx.Service.Query(query1).ToList();

                var fields1 = ctx.GetFields("AlertActiveObject");
                return new RecordPublisher(records1, fields1);
            }
            else
            {
                string query2 = BuildAlertObjectQuery(activeAlertId, ctx);
                var records2 = ctx.Service.Query(query2).ToList();

                var fields2 = ctx.GetFields("AlertObject");
                return new RecordPublisher(records2, fields2);
            }
        }

        private static bool IsMultiObjectAlert(long activeAlertId, IExecuteContext ctx)
        {
            // The ID is a long, so formatting puts only digits, and possibly a minus sign, into
            // the query text.
            string query = string.Format("SELECT COUNT(AlertActiveID) AS RecordCount FROM Orion.AlertActiveObjects WHERE AlertActiveID = {0}", activeAlertId);
            var records = ctx.Service.Query(query);
            // COUNT returns one row. The unboxing cast needs the column to arrive boxed as exactly
            // Int64.
            return (long)records.First()["RecordCount"] > 0;
        }

        private static string BuildAlertObjectQuery(long activeAlertId, IExecuteContext ctx)
        {
            var fields = ctx.GetFields("AlertObject");
            var tables = ctx.GetTables("AlertObject");
            // The filter uses the qualified AlertActive.AlertActiveID name, which differs from the
            // one used in the multi-object branch.
            var filter = BuildIdFilter("AlertActive.AlertActiveID", activeAlertId);

            var query = BuildQuery(ctx, fields, tables);
            // The ID filter is appended after BuildQuery, so it sits alongside any filters the
            // user configured.
            query.Filters.Add(filter);
            return (string)query;
        }

        private static string BuildAlertActiveObjectQuery(long activeAlertId, IExecuteContext ctx)
        {
            var fields = ctx.GetFields("AlertActiveObject");
            var tables = ctx.GetTables("AlertActiveObject");
            var filter = BuildIdFilter("AlertActiveObjects.AlertActiveID", activeAlertId);

            var query = BuildQuery(ctx, fields, tables);
            query.Filters.Add(filter);
            return (string)query;
        }

        private static Filter BuildIdFilter(string fieldName, long value)
        {
            // The filter's field is a new FieldInfo built from a qualified name and type "long",
            // not one taken from a field set.
            return new Filter(new FieldInfo(fieldName, "long"), "=", value);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Active Alert ID", ctx);
        }
    }
}
