/*
 * Designs the update-ticket activity. After any workspace choice, it loads that workspace's
 * updatable ticket fields as dynamic inputs. It also adds a mandatory ticket ID, an optional asset
 * display ID for associating an asset, and a long output.
 */
using System.Collections;
using System.Linq;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class SetTicketDesigner : TicketActivityDesigner
    {
        public SetTicketDesigner(IDesignContext context, IFreshservice service) : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            var workspace = DesignWorkspace();
            // Keeps only fields with CanUpdate, fetched for the workspace returned just above.
            var fields = GetTicketFields(workspace).Where(f => f.CanUpdate).ToList();
            Context.AddParameter(Names.Parameter.Connection).WithDataType(typeof(Hashtable)).IsMandatory(true);
            Context.AddParameter(Names.Parameter.TicketId)
                   .WithDataType(typeof(long))
                   .IsMandatory(true)
                   .WithDescription("Account specific ID for the ticket to be updated");
            Context.AddParameter(Names.Parameter.AssetDisplayId)
                   .WithDataType(typeof(long))
                   .WithDescription("Asset Display ID of an asset to be associated with the ticket.");
            Context.AddOutputType(typeof(long));
            // Passes false here, whereas the create designer passes true for its creatable fields.
            DesignDynamicInputs(fields, false);
        }
    }
}
