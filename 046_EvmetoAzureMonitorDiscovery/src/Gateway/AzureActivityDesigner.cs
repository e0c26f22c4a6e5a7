/*
 * Base for the per-activity designers: it holds the design context and the Azure service provider,
 * and it offers a helper that turns field descriptions into outputs and, on request, filters.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Azure.Monitor.Common;
using Evmeto.Azure.Infrastructure.Integration.Data;
using static Evmeto.IntegrationModule.Common.Extensions.ObjectExtensions;

namespace Evmeto.Azure.Monitor.Discovery.Gateway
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

        /// <summary>
        /// Called once per design request by DiscoveryGateway after it picks the matching subclass.
        /// </summary>
        public abstract void DesignActivity();

        /// <summary>
        /// Every field yields an output named and displayed by its label. A filter is added only
        /// when withFilters is true and the field carries a Filter; its operator is translated by
        /// FilterConverter, and its value list is attached only when it is non-null.
        /// </summary>
        internal void DesignDynamicOutputs(IEnumerable<FieldInfo> fields, bool withFilters = false)
        {
            foreach (var field in fields)
            {
                Context.AddOutput(field.Label)
                    .WithDisplayName(field.Label)
                    .WithDataType(field.Type);

                if (!withFilters)
                {
                    continue;
                }

                var filter = field.Filter;
                if (filter == null)
                {
                    continue;
                }

                var filterOperator = FilterConverter.Convert(filter.Operator);
                var filterBuilder = Context.AddFilter(filter.Name)
                    .WithDisplayName(filter.Label)
                    .WithDataType(filter.Type)
                    .WithOperators(filterOperator);

                if (filter.Values.IsNotNull())
                {
                    filterBuilder.WithValues(filter.Values);
                }
            }
        }
    }
}
