/*
 * Designs the update activity. After a record type is chosen, it adds a mandatory Connection
 * hashtable, a mandatory long RecordId and the type's dynamic field parameters, and declares a
 * long output.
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
    public class SetRecordDesigner : DiscoveryDesigner
    {
        public SetRecordDesigner(ISolarWindsService service) : base(service)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var recordType = DesignRecordType(context);
            // No type chosen yet: return with only the record type prompt, since the dynamic
            // fields depend on the type.
            if (string.IsNullOrEmpty(recordType))
            {
                return;
            }

            DesignParameters(context, recordType);
            context.AddOutputType(typeof(long));
        }

        private void DesignParameters(IDesignContext context, string recordType)
        {
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("RecordId").WithDataType(typeof(long)).IsMandatory(true);

            DesignDynamicParameters(context, recordType);
        }

        protected override IEnumerable<string> GetRecordTypes()
        {
            // Only objects whose configuration sets CanUpdate are offered, by display name.
            return ModuleConfig.ServiceDeskObjects.Where(o => o.CanUpdate).Select(o => o.DisplayName);
        }
    }
}
