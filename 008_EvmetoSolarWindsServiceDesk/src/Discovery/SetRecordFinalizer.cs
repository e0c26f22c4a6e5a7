/*
 * Maps a designed update activity to the command's Default parameter set. The record type is bound
 * as a constant, Connection and RecordId are forwarded, and Values is a hashtable expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;

namespace Evmeto.SolarWinds.ServiceDesk.Discovery
{
    // ReSharper disable once UnusedType.Global
    public class SetRecordFinalizer : DiscoveryFinalizer
    {
        public SetRecordFinalizer(ISolarWindsService service) : base(service)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var recordType = GetRecordType(context);

            // The names used here must match the SetRecordDesigner parameters and the command's
            // Default set.
            context.UseParameterSet("Default")
                   .SetParameter("RecordType")
                   .ToConstantValue(recordType)
                   .SetParameter("Connection")
                   .ToParameter("Connection")
                   .SetParameter("RecordId")
                   .ToParameter("RecordId")
                   .SetParameter("Values")
                   .ToHashTableExpression(new PowerShellFormatProvider());
        }
    }
}
