/*
 * Creates a SolarWinds poller from the activity's inputs and publishes its URI and numeric ID.
 * Design and execution draw the same field set, the "Poller" fields marked CanCreate. So the
 * inputs shown at design time match the values sent to CreatePoller. The field handler hook swaps
 * in a poller-type handler for one field, fed by a live query of existing poller types.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class AddPollerCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var fields = GetAddPollerFields(ctx);
            DesignInputs(fields, ctx);
            ctx.DesignOutput("Poller URI").AsString();
            ctx.DesignOutput("Poller ID").AsNumber();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var fields = GetAddPollerFields(ctx);
            var values = BuildValues(fields, ctx);

            // CreatePoller returns the new poller's URI, and the ID output is then extracted from
            // that same URI by SwisUri.GetId.
            var pollerUri = ctx.Service.CreatePoller(values);
            return new DictionaryPublisher(new Dictionary<string, object>
            {
                {"Poller URI", pollerUri},
                {"Poller ID", IntegrationLibrary.SolarWinds.Service.SwisUri.GetId(pollerUri)}
            });
        }

        private static IEnumerable<FieldInfo> GetAddPollerFields(Context.ISolarWindsContext ctx)
        {
            return from f in ctx.GetFields("Poller")
                   where f.CanCreate
                   select f;
        }

        protected override IFieldHandler CreateFieldHandler(FieldInfo field, Context.ISolarWindsContext ctx)
        {
            // The match is exact and case-sensitive, so only the field named "Pollers.PollerType"
            // gets the poller-type handler; every other field comes from the factory.
            if (!field.Name.Equals("Pollers.PollerType"))
            {
                return FieldHandlerFactory.Create(field);
            }

            var pollerTypes = GetPollerTypes(ctx);
            var typeCombo = new FieldHandlerPollerType(field, pollerTypes);
            return typeCombo;
        }

        private static IList<string> GetPollerTypes(Context.ISolarWindsContext ctx)
        {
            // Runs against the service each time this handler is built, so the choice list holds
            // the poller types currently in Orion.Pollers, sorted and without duplicates.
            return (from r in ctx.Service.Query("SELECT DISTINCT PollerType FROM Orion.Pollers ORDER BY PollerType", null)
                    select r["PollerType"].ToString()).ToList();
        }

        /// <summary>
        /// Checks every Required "Poller" field marked CanCreate, the ones DoDesign shows as
        /// inputs.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            foreach (var f in ctx.GetFields("Poller"))
            {
                if (f.Required && f.CanCreate)
                {
                    ValidateRequiredInput(f.DisplayName, ctx);
                }
            }
        }
    }
}
