/*
 * Maps a designed delete activity to the command's Default parameter set and binds the record type
 * as a constant.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;

namespace Evmeto.SolarWinds.ServiceDesk.Discovery
{
    // ReSharper disable once UnusedType.Global
    internal class RemoveRecordFinalizer : DiscoveryFinalizer
    {
        public RemoveRecordFinalizer(ISolarWindsService service)
            : base(service)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var recordType = GetRecordType(context);

            // Connection and RecordId forward the parameters of the same names that
            // RemoveRecordDesigner adds.
            context.UseParameterSet("Default")
                   .SetParameter("RecordType")
                   .ToConstantValue(recordType)
                   .SetParameter("Connection")
                   .ToParameter("Connection")
                   .SetParameter("RecordId")
                   .ToParameter("RecordId");
        }
    }
}
