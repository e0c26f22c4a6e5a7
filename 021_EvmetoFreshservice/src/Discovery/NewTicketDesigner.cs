/*
 * Designs the create-ticket activity. After any workspace choice, it loads that workspace's ticket
 * fields and keeps the creatable ones as dynamic inputs. The connection is the only fixed
 * parameter, and the output type is long.
 */
using System.Collections;
using System.Linq;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class NewTicketDesigner : TicketActivityDesigner
    {
        public NewTicketDesigner(IDesignContext context, IFreshservice service) : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            var workspace = DesignWorkspace();
            // The workspace must be designed first because it decides which field list is fetched.
            var fields = GetTicketFields(workspace).Where(f => f.CanCreate).ToList();
            Context.AddParameter(Names.Parameter.Connection).WithDataType(typeof(Hashtable)).IsMandatory(true);
            Context.AddOutputType(typeof(long));
            DesignDynamicInputs(fields, true);
        }
    }
}
