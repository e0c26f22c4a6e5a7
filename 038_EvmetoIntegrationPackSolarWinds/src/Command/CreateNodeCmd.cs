/*
 * Creates a SolarWinds node from the activity's inputs and publishes the new node's URI and
 * numeric ID. Design, execution and validation all use the "Node" fields marked CanCreate. So the
 * inputs shown, the values sent to CreateNode and the required checks line up.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class CreateNodeCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var fields = GetCreateNodeFields(ctx);
            DesignInputs(fields, ctx);

            ctx.DesignOutput("Node URI").AsString();
            ctx.DesignOutput("Node ID").AsNumber();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var fields = GetCreateNodeFields(ctx);
            var values = BuildValues(fields, ctx);

            // The returned URI feeds both outputs, the ID being extracted from it by
            // SwisUri.GetId.
            var nodeUri = ctx.Service.CreateNode(values);
            return new DictionaryPublisher(new Dictionary<string, object>
            {
                {"Node URI", nodeUri},
                {"Node ID", IntegrationLibrary.SolarWinds.Service.SwisUri.GetId(nodeUri)}
            }
                );
        }

        private static IEnumerable<FieldInfo> GetCreateNodeFields(Context.ISolarWindsContext ctx)
        {
            return from f in ctx.GetFields("Node")
                    where f.CanCreate
                    select f;
        }

        /// <summary>
        /// Checks every Required "Node" field marked CanCreate, by their display
        /// name.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            // Iterates all Node fields rather than GetCreateNodeFields, but the CanCreate test
            // keeps the checked set inside the designed inputs; a field that is Required but not
            // CanCreate is never checked.
            foreach (var f in ctx.GetFields("Node"))
            {
                if (f.Required && f.CanCreate)
                {
                    ValidateRequiredInput(f.DisplayName, ctx);
                }
            }
        }
    }
}
