/*
 * Designs the delete activity: a record type chosen from deletable objects, a mandatory Connection
 * hashtable and a mandatory long RecordId, with a long output.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;

namespace Evmeto.SolarWinds.ServiceDesk.Discovery
{
    // ReSharper disable once UnusedType.Global
    internal class RemoveRecordDesigner : DiscoveryDesigner
    {
        public RemoveRecordDesigner(ISolarWindsService service)
            : base(service)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            // The chosen type is not used here. Unlike the set designer, this one adds its
            // parameters even while no type is chosen.
            _ = DesignRecordType(context);
            context.AddParameter("Connection")
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);
            context.AddParameter("RecordId")
                   .WithDataType(typeof(long))
                   .IsMandatory(true);
            context.AddOutputType(typeof(long));
        }

        protected override IEnumerable<string> GetRecordTypes()
        {
            // Only objects whose configuration sets CanDelete are offered, by display name.
            return ModuleConfig.ServiceDeskObjects.Where(o => o.CanDelete).Select(o => o.DisplayName);
        }
    }
}
