using System;
using System.Reflection;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Designs SCORCH outputs based on discoverable information.
    /// </summary>
    public sealed class ActivityOutputDesigner : DiscoverablePropertyVisitor
    {
        private readonly IActivityDesigner _designer;

        /// <summary>
        /// Initializes an instance of the <see cref="ActivityOutputDesigner"/> type.
        /// </summary>
        /// <param name="designer">The current activity designer.</param>
        public ActivityOutputDesigner(IActivityDesigner designer)
        {
            _designer = Ensure.Any.IsNotNull(designer);
        }

        /// <summary>
        /// Gets a value indicating if all properties should be retrieved, regardless of them being flaggec as readable or not.
        /// </summary>
        public bool GetAllProperties { get; set; }

        /// <inheritdoc />
        public void Design(Type discoveryType)
        {
            Discover(discoveryType);
        }

        /// <inheritdoc />
        public void Design<T>() where T : ResourceBase
        {
            Discover<T>();
        }

        /// <inheritdoc />
        protected override void HandleProperty(Type sourceType, PropertyInfo property, DiscoveryPropertyAttribute discoveryProperty)
        {
            Ensure.Any.IsNotNull(sourceType);

            var propertyType = property.PropertyType;

            // Unwrap nullable types so that int? is typed as a number output like int.
            if (propertyType.IsNullable())
            {
                propertyType = Nullable.GetUnderlyingType(propertyType);
            }

            if (null == propertyType)
            {
                return;
            }

            // Nested resources are never outputs. OnlyOnGet properties are skipped unless
            // GetAllProperties is set, since && binds tighter than ||.
            if (propertyType.IsSubclassOf(typeof(ResourceBase)) || discoveryProperty.OnlyOnGet && !GetAllProperties)
            {
                return;
            }

            // The output name is the discovery LongName, so two properties with the same LongName
            // would add the same output twice.
            _designer.AddOutput(discoveryProperty.LongName)
                .WithDataType(propertyType);
        }
    }
}
