/*
 * Updates an existing node identified by its URI with values for the "Node" fields marked
 * CanUpdate. Only the URI is validated as present and well formed; no field input is checked as
 * required.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class UpdateNodeCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var fields = GetUpdateNodeFields(ctx);
            // The URI input is designed ahead of the field inputs, so it appears first.
            ctx.DesignInput("Node URI").AsString();
            DesignInputs(fields, ctx);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var nodeUri = ctx.GetInputValue("Node URI").AsString();
            var fields = GetUpdateNodeFields(ctx);
            var values = BuildValues(fields, ctx);

            ctx.Service.Update(nodeUri, values);
            return new NullPublisher();
        }

        private static System.Collections.Generic.IEnumerable<FieldInfo> GetUpdateNodeFields(Context.ISolarWindsContext ctx)
        {
            return from f in ctx.GetFields("Node")
                   where f.CanUpdate
                   select f;
        }

        /// <summary>
        /// Returning false for every field overrides the base hook, so no CanUpdate input is
        /// treated as required, even one marked Required in the settings file.
        /// </summary>
        protected override bool FieldRequired(FieldInfo field)
        {
            return false;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Node URI", ctx);
            ValidateNodeUri("Node URI", ctx);
        }
    }
}
