using System;
using System.Reflection;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    public sealed class SmartOutputDesigner : SmartDesignerBase
    {
        public bool GetAllProperties { get; set; }

        private readonly IDesignContext _designContext;

        public SmartOutputDesigner(IDesignContext designContext)
        {
            _designContext = Ensure.Any.IsNotNull(designContext, nameof(designContext));
        }

        public void Design<T>() where T : ResourceBase
        {
            Discover<T>();
        }

        /// <summary>
        /// Unlike the filter designer, this ignores Filterable; every discovered property is a
        /// candidate output.
        /// </summary>
        protected override void HandleProperty(Type sourceType, PropertyInfo property, DiscoveryPropertyAttribute discovery)
        {
            if (property.PropertyType.IsSubclassOf(typeof(ResourceBase)) ||
                discovery.OnlyOnGet)
            {
                // Don't allow complex objects as outputs, and don't include properties flagged as only on get, unless we are
                // getting all properties as we are generating an object output (AddSmartOutputsForObject<T>()), rather than
                // a collection output (AddSmartOutputsForCollection<T>()).

                if (!GetAllProperties)
                {
                    return;
                }
            }

            // Outputs carry the underlying type of Nullable<T>; nested resource types reach this
            // point only when GetAllProperties is set.
            var type = property.PropertyType;
            if (type.IsNullable())
            {
                type = Nullable.GetUnderlyingType(type);
            }

            _designContext.AddOutput(property.Name)
                          .WithDataType(type);
        }
    }
}
