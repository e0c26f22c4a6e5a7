/*
 * Declares the design-time inputs and outputs of an import-set insert activity from the chosen
 * import set table's insertable fields. Both methods return the same instance so they can be
 * chained.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Rest.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public class ImportSetDesignContext
    {
        private readonly DesignContext _designer;
        private readonly IServiceNowExplorer _explorer;
        private readonly string _importSetName;

        public ImportSetDesignContext(DesignContext designer, IServiceNowExplorer explorer, string importSetName)
        {
            _designer = designer;
            _explorer = explorer;
            _importSetName = importSetName;
        }

        /// <summary>
        /// With no import set name, no inputs are declared. sys_id is left out, mandatory fields
        /// are added as required, and all other fields are added as not required.
        /// </summary>
        public ImportSetDesignContext AddInputs()
        {
            if (string.IsNullOrEmpty(_importSetName))
            {
                return this;
            }

            var systemName = ServiceNowUtils.ParseTableName(_importSetName);
            var fields = _explorer.GetImportSetExplorer(systemName).FieldsForInsert.Where(x => x.Element != "sys_id").ToList();

            _designer.AddFields(fields.Where(x => x.Mandatory));
            _designer.AddFields(fields.Where(x => !x.Mandatory)).NotRequired();

            return this;
        }

        /// <summary>
        /// These output names match two of the keys ImportSetPublisher publishes for each result
        /// entry.
        /// </summary>
        public ImportSetDesignContext AddOutputs()
        {
            _designer.AddOutput("Target Table");
            _designer.AddOutput("Record Sys ID");
            
            return this;
        }
    }
}
