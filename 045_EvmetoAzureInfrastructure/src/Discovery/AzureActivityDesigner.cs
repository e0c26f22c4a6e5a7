/*
 * Base class for designers that describe an activity to an IDesignContext, using an
 * IAzureServiceProvider for Azure lookups. Subclasses build the design in DesignActivity.
 * DesignDynamicOutputs turns a list of fields into outputs, and can also add filters with
 * converted operators. ClearOldDiscovery drops a stored property value when the context reports no
 * changed property.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public abstract class AzureActivityDesigner
    {
        public IDesignContext Context { get; }
        public IAzureServiceProvider Provider { get; }

        protected AzureActivityDesigner(IDesignContext context, IAzureServiceProvider provider)
        {
            Context = context;
            Provider = provider;
        }

        public abstract void DesignActivity();

        internal void DesignDynamicOutputs(IEnumerable<FieldInfo> fields, bool withFilters = false)
        {
            foreach (var field in fields)
            {
                Context.AddOutput(field.Name)
                    .WithDisplayName(field.Label)
                    .WithDataType(field.Type);

                // When withFilters is false, each field becomes an output only and its Filter is
                // ignored.
                if (!withFilters)
                {
                    continue;
                }

                var filter = field.Filter;

                if (filter == null)
                {
                    continue;
                }

                // The filter's own operator is mapped by FilterConverter into the operator type
                // that the context's filter builder accepts.
                var convertedOperator = FilterConverter.Convert(filter.Operator);

                var filterBuilder = Context.AddFilter(filter.Name)
                    .WithDisplayName(filter.Label)
                    .WithDataType(filter.Type)
                    .WithOperators(convertedOperator);

                // Values are attached only when the filter has some, so a filter without values
                // stays free-form.
                if (filter.Values.IsNotNull())
                {
                    filterBuilder.WithValues(filter.Values);
                }
            }
        }

        protected void ClearOldDiscovery(string name)
        {
            // Removal happens only when ChangedProperty is null or empty, so a selection survives
            // passes where some property is reported as changed.
            if (Context.ChangedProperty.IsNullOrEmpty())
            {
                Context.Properties.Remove(name);
            }
        }
    }
}
