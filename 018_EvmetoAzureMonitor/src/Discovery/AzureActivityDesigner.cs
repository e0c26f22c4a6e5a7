/*
 * Base for activity designers: a subclass gets the design context and Azure service provider, and
 * its DesignActivity override describes the activity's outputs and filters on that context.
 * DesignDynamicOutputs turns a field list into one output per field and, when asked, a filter for
 * each field that has one.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Monitor.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Monitor.Discovery
{
    public abstract class AzureActivityDesigner
    {
        protected AzureActivityDesigner(IDesignContext context, IAzureServiceProvider provider)
        {
            Context = context;
            Provider = provider;
        }

        #region Abstract Members

        public abstract void DesignActivity();

        #endregion

        public IDesignContext Context { get; }
        public IAzureServiceProvider Provider { get; }

        /// <summary>
        /// Outputs are added in field order; withFilters defaults to false, so callers get filters
        /// only by asking.
        /// </summary>
        internal void DesignDynamicOutputs(IEnumerable<FieldInfo> fields, bool withFilters = false)
        {
            foreach (var field in fields)
            {
                Context.AddOutput(field.Name)
                    .WithDisplayName(field.Label)
                    .WithDataType(field.Type);

                // Unless filters are requested, a field's Filter is ignored even when it is set.
                if (!withFilters) continue;

                var filter = field.Filter;
                if (filter == null) continue;

                var op = FilterConverter.Convert(filter.Operator);
                var activityFilterBuilder = Context.AddFilter(filter.Name)
                    .WithDisplayName(filter.Label)
                    .WithDataType(filter.Type)
                    .WithOperators(op);

                // Values are attached only when the cast collection passes IsNotNull; otherwise
                // the filter is registered with no value list.
                if (((IEnumerable<object>)filter.Values).IsNotNull())
                {
                    activityFilterBuilder.WithValues((IEnumerable<object>)filter.Values);
                }
            }
        }
    }
}
