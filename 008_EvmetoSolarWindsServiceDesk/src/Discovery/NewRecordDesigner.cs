/*
 * Designs the activity that creates a Service Desk record. The record type is chosen first. For a
 * service request, a catalog must also be chosen, and each of that catalog's supported variables
 * becomes a dynamic parameter. A completed design always gets a mandatory Connection hashtable,
 * the record type's dynamic fields and a long output. Until a required choice is made, the design
 * stops with only the discovery prompts added.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using Evmeto.SolarWinds.ServiceDesk.Library.Service.Data;

namespace Evmeto.SolarWinds.ServiceDesk.Discovery
{
    // ReSharper disable once UnusedMember.Global
    // ReSharper disable once UnusedType.Global
    internal class NewRecordDesigner : DiscoveryDesigner
    {
        public NewRecordDesigner(ISolarWindsService service) : base(service)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var recordType = DesignRecordType(context);
            // No type chosen yet: stop here, so no parameters or output type are added.
            if (recordType.IsNullOrEmpty())
            {
                return;
            }

            // Service requests need a second choice, the catalog, before their variable parameters
            // can be known.
            if (IsServiceRequest(recordType))
            {
                // Need to Service Request Catalog to decide what to do next.
                var catalogName = DesignServiceRequestCatalog(context);
                if (catalogName.IsNullOrEmpty())
                {
                    return;
                }

                // Design parameters for the template name.
                DesignServiceRequestParameters(context, catalogName);
            }
            DesignParameters(context, recordType);
            context.AddOutputType(typeof(long));
        }

        private string DesignServiceRequestCatalog(IDesignContext context)
        {
            // Holds the catalog chosen so far. It can be empty, and the discovery is added either
            // way so the choice can be offered.
            var catalogName = context.Properties.GetValueOrDefault("Service Request Catalog");

            context.AddDiscovery("Service Request Catalog").WithValue(catalogName).WithOptions(GetServiceRequestCatalogs());

            return catalogName;
        }

        private void DesignServiceRequestParameters(IDesignContext context, string catalogName)
        {
            var variables = SolarWindsProvider.GetServiceRequestCatalogVariables(catalogName);

            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (var variable in variables)
            {
                var type = VariableInfo.GetVariableType(variable);
                // A null type means the variable's kind has no mapping, so it gets no parameter.
                if (type == null)
                {
                    // Unsupported type, skip the variable :-(
                    continue;
                }

                // The parameter id comes from the variable's Uuid rather than its name; for
                // example, Uuid "abc" gives "RequestVariable_abc". The name is used only for
                // display.
                var parameterBuilder = context.AddParameter(MakeRequestVariableId(variable.Uuid))
                                              .WithDisplayName(variable.Name)
                                              .WithDataType(type)
                                              .IsMandatory(variable.Required)
                                              .IsDynamic(true); 
                // Options are attached only when the variable defines some, which keeps free-entry
                // variables unrestricted.
                if (variable.Options.Any())
                {
                    parameterBuilder.WithOptions(variable.Options.Select(opt => opt.Name));
                }
            }
        }

        private static string MakeRequestVariableId(string id) => $"RequestVariable_{id}";

        private IEnumerable<string> GetServiceRequestCatalogs()
        {
            return SolarWindsProvider.GetServiceRequestCatalogs();
        }

        private void DesignParameters(IDesignContext context, string recordType)
        {
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);

            DesignDynamicParameters(context, recordType);
        }

        protected override IEnumerable<string> GetRecordTypes()
        {
            // Lists only objects whose configuration sets CanCreate, by DisplayName.
            // ModuleConfig.GetObjectDef also accepts DisplayName, so these names resolve back to
            // their definitions.
            return ModuleConfig.ServiceDeskObjects.Where(o => o.CanCreate).Select(o => o.DisplayName);
        }
    }
}
