/*
 * Turns the filterable properties of a discoverable resource type into filters on a SCORCH
 * activity designer. Design passes the type to the inherited Discover, and each property it
 * reports arrives in HandleProperty with its discovery attribute. HandleProperty unwraps nullable
 * types and skips nested resources. It then picks a relation set by type through
 * GetFilterRelations, trims it by the attribute's exclusion flags, and adds the filter with a
 * browser suited to the type.
 */
using System;
using System.Linq;
using System.Reflection;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Internal;
using Evmeto.IntegrationModule.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Designs SCORCH filters based on discoverable information.
    /// </summary>
    public sealed class ActivityFilterDesigner : DiscoverablePropertyVisitor
    {
        /// <summary>
        /// Receives every filter this visitor adds; it is set once in the constructor and is never
        /// null.
        /// </summary>
        private readonly IActivityDesigner _designer;

        /// <summary>
        /// Initializes an instance of the <see cref="ActivityFilterDesigner"/> type.
        /// </summary>
        /// <param name="designer">The current activity designer.</param>
        public ActivityFilterDesigner(IActivityDesigner designer)
        {
            _designer = Ensure.Any.IsNotNull(designer);
        }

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
        protected override void HandleProperty(Type sourceType, PropertyInfo property, DiscoveryPropertyAttribute discovery)
        {
            if (!discovery.Filterable)
            {
                return;
            }

            var type = property.PropertyType;
            if (type.IsNullable())
            {
                type = Nullable.GetUnderlyingType(type);
            }

            // GetUnderlyingType returns null for a type that is not a closed Nullable<T>, so such
            // a property gets no filter.
            if (null == type)
            {
                return;
            }

            // Properties that hold another resource get no filter.
            if (type.IsSubclassOf(typeof(ResourceBase)))
            {
                return;
            }

            var relations = GetFilterRelations(type);
            if (discovery.ExcludeEqualityFilters)
            {
                // For a string property this leaves StartsWith, EndsWith, MatchesRegEx and
                // DoesNotMatchRegEx.
                relations &= ~(Relation.Equal | Relation.NotEqual);
            }

            if (discovery.ExcludeRelationalFilters)
            {
                relations &= ~(Relation.GreaterThan | Relation.LessThan | Relation.GreaterThanOrEqualTo | Relation.LessThanOrEqualTo);
            }

            var filter = _designer.AddFilter(discovery.LongName)
                .WithRelations(relations);

            // This tests the unwrapped type, so a bool? property also gets the boolean browser.
            if (type == typeof(bool))
            {
                filter.WithBooleanBrowser();
            }
            else if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
            {
                filter.WithDateTimeBrowser();
            }
            else if (type.IsEnum)
            {
                // Enum values are offered by their descriptions, sorted with the default string
                // ordering, so the list does not follow declaration order.
                var descriptions = EnumHelper.GetEnumDescriptions(type)
                    .OrderBy(x => x);

                filter.WithListBrowser(descriptions);
            }
        }

        /// <summary>
        /// Numbers get equality and ordering, dates get only After and Before, and strings get
        /// equality plus prefix, suffix and regex matching. Every other type gets only Equal and
        /// NotEqual.
        /// </summary>
        private static Relation GetFilterRelations(Type type)
        {
            if (type.IsNumeric())
            {
                return
                    Relation.Equal |
                    Relation.NotEqual |
                    Relation.GreaterThan |
                    Relation.LessThan |
                    Relation.GreaterThanOrEqualTo |
                    Relation.LessThanOrEqualTo;
            }

            if (type == typeof(DateTimeOffset) || type == typeof(DateTime))
            {
                return
                    Relation.After |
                    Relation.Before;
            }

            if (type == typeof(string))
            {
                return
                    Relation.Equal |
                    Relation.NotEqual |
                    Relation.EndsWith |
                    Relation.MatchesRegEx |
                    Relation.DoesNotMatchRegEx |
                    Relation.StartsWith;
            }

            return Relation.Equal | Relation.NotEqual;
        }
    }
}
