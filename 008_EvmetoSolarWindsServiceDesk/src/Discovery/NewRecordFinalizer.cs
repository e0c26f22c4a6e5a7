/*
 * Turns a designed create activity into a command call. The record type is bound as a constant,
 * and Connection is forwarded from the activity's own Connection parameter. Values is built as a
 * hashtable expression formatted with PowerShellFormatProvider.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;

namespace Evmeto.SolarWinds.ServiceDesk.Discovery
{
    // ReSharper disable once UnusedType.Global
    internal class NewRecordFinalizer : DiscoveryFinalizer
    {
        public NewRecordFinalizer(ISolarWindsService service) : base(service)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var recordType = GetRecordType(context);

            // Service requests use the FromCatalog parameter set, which also binds the catalog
            // chosen at design time; every other type uses Default.
            if (IsServiceRequest(recordType))
            {
                var catalogName = GetServiceRequestCatalog(context);
                // The parameter set and parameter names must match the target command's
                // declaration, or the generated call will not bind.
                context.UseParameterSet("FromCatalog")
                       .SetParameter("RecordType")
                       .ToConstantValue(recordType)
                       .SetParameter("CatalogName")
                       .ToConstantValue(catalogName)
                       .SetParameter("Connection")
                       .ToParameter("Connection")
                       .SetParameter("Values")
                       .ToHashTableExpression(new PowerShellFormatProvider());
            }
            else
            {
                // record with no variables
                context.UseParameterSet("Default")
                       .SetParameter("RecordType")
                       .ToConstantValue(recordType)
                       .SetParameter("Connection")
                       .ToParameter("Connection")
                       .SetParameter("Values")
                       .ToHashTableExpression(new PowerShellFormatProvider());
            }

        }
    }
}
