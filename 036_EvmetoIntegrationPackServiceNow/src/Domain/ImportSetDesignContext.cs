/*
 * Adds activity inputs and outputs for an import set table through a shared DesignContext.
 * AddInputs reads the import set's insert fields, and AddOutputs adds two fixed outputs. Both
 * return this same context, so the calls can be chained.
 */
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class ImportSetDesignContext : IImportSetDesignContext
    {
        private readonly DesignContext _designer;
        private readonly IServiceNowProvider _provider;
        private readonly string _importSetName;

        public ImportSetDesignContext(DesignContext designer, IServiceNowProvider provider, string importSetName)
        {
            _designer = designer;
            _provider = provider;
            _importSetName = importSetName;
        }

        public IImportSetDesignContext AddInputs()
        {
            // With no import set chosen, no inputs are added and the chain goes on unchanged.
            if (string.IsNullOrEmpty(_importSetName))
                return this;

            var importSetTableName = ServiceNowUtils.GetSystemNameFromDisplayName(_importSetName);

            var fields = _provider.GetImportSetClient(importSetTableName).GetFieldsForInsert().Where(x => x.Element != "sys_id").ToList();
            _designer.AddFields(fields.Where(x => x.Mandatory));
            // Mandatory fields are added first and stay required, and the rest are marked not
            // required.
            _designer.AddFields(fields.Where(x => !x.Mandatory)).NotRequired();

            return this;
        }

        public IImportSetDesignContext AddOutputs()
        {
            _designer.AddOutput("Table Name");
            _designer.AddOutput("Sys ID");

            return this;
        }
    }
}
