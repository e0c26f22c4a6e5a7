/*
 * Serves as the base for SolarWinds activity commands and holds helpers the concrete commands
 * share. Inputs are designed, and values collected, through field handlers from
 * FieldHandlerFactory, which subclasses can replace. Collected values are keyed by the last
 * segment of each field name. Other helpers check that alert object ids exist and that URI inputs
 * point at a node or poller, and throw through ExceptionFactory otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public abstract class SolarWindsCmd : ActivityCmdBase
    {
        protected static void ValidateAlertObjectIds(IList<long> idList, IExecuteContext ctx)
        {
            // This is not user input as we will pass the parameter in to IN
            var alertObjListFieldInfo = new FieldInfo("AlertObjects.AlertObjectID", "long");
            // The ids are joined with commas for the IN filter, e.g. [12, 15] gives "12,15".
            var filter = new Filter(alertObjListFieldInfo,
                "IN",
                string.Join(",", idList));

            var alertObjListQuery = new Query(alertObjListFieldInfo, "Orion.AlertObjects")
            {
                Filters = new List<Filter> {filter}
            };

            var records = ctx.Service.Query(alertObjListQuery).ToList();

            // Each id missing from the query result is collected. The match uses object.Equals, so
            // it holds only when the returned value is a boxed long equal to the id.
            var incorrectIds = idList.Where(id => !records.Any(record => record[alertObjListFieldInfo.DisplayName].Equals(id))).ToList();
            if (incorrectIds.Any())
                throw ExceptionFactory.InvalidObjectIds(incorrectIds);
        }

        protected void DesignInputs(IEnumerable<FieldInfo> fields, IDesignContext ctx)
        {
            foreach (var field in fields)
            {
                var handler = CreateFieldHandler(field, ctx);
                var input = handler.DesignInput(ctx);
                // FieldRequired is virtual, so a subclass can make a normally required field
                // optional.
                if (!FieldRequired(field))
                    input.NotRequired();
            }
        }

        protected Dictionary<string, object> BuildValues(IEnumerable<FieldInfo> fields, IExecuteContext ctx)
        {
            var values = new Dictionary<string, object>();

            foreach (var field in fields)
            {
                // Fields without an input are left out of the result rather than set to null.
                if (!ctx.ContainsInput(field.DisplayName))
                    continue;

                var handler = CreateFieldHandler(field, ctx);

                var runtimeValue = ctx.GetInputValue(field.DisplayName);
                // E.g. "Orion.Nodes.Caption" is keyed as "Caption". Two fields ending in the same
                // segment make Add throw ArgumentException.
                var name = GetInputName(field.Name);
                var value = handler.GetInputValue(runtimeValue);

                values.Add(name, value);
            }


            return values;
        }

        private static string GetInputName(string fieldName)
        {
            return fieldName.Split('.').Last();
        }

        protected virtual IFieldHandler CreateFieldHandler(FieldInfo field, ISolarWindsContext ctx)
        {
            return FieldHandlerFactory.Create(field);
        }

        protected virtual bool FieldRequired(FieldInfo field)
        {
            return field.Required;
        }

        protected static void ValidateNodeUri(string name, IInputContext ctx)
        {
            var uri = ctx.GetInputValue(name).AsString();
            // Returns normally only for a node URI. Any other value throws an exception naming
            // that value.
            if (SwisUri.IsNodeUri(uri))
                return;

            throw ExceptionFactory.InvalidUri(uri, "node");
        }

        protected static void ValidatePollerUri(string name, IInputContext ctx)
        {
            var uri = ctx.GetInputValue(name).AsString();
            if (SwisUri.IsPollerUri(uri))
                return;

            throw ExceptionFactory.InvalidUri(uri, "poller");
        }
    }
}
