/*
 * Shared base for ticket activity designers. Categories are loaded lazily, once per designer
 * instance, and exposed as four lists by category level. Helpers add the ITIL ticket type and
 * ticket type discoveries, each returning null until something is selected. Another helper adds a
 * dynamic parameter built from a ticket field. AddOutputsForTicketType publishes outputs in three
 * ordered passes: custom fields, then Ticket properties tied to the type's fields, then other
 * Ticket properties marked SmartOutput. Custom display names are recorded first, so later passes
 * skip any output that would reuse one.
 */
using System;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Discovery;
using Evmeto.HaloItsm.Core.Internal.Models;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Internal;
using Evmeto.IntegrationModule.Discovery;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.HaloItsm.Discovery
{
    internal abstract class TicketActivityDesigner<T> : ActivityDesignerBase<T>
    {
        /// <summary>
        /// The API is called on the first read of any Category property; all four properties then
        /// filter the same cached list.
        /// </summary>
        private readonly Lazy<IList<Category>> _categories;

        protected TicketActivityDesigner(
            IDesignContext context,
            IHaloConnection connection) : base(context, connection)
        {
            _categories = new Lazy<IList<Category>>(() => connection.Category.List());
        }

        /// <summary>
        /// Filtering runs on each enumeration; for example, Category2 yields the Value of every
        /// category whose TypeId is 2.
        /// </summary>
        public IEnumerable<string> Category1 => _categories.Value.Where(x => x.TypeId == 1).Select(x => x.Value);
        public IEnumerable<string> Category2 => _categories.Value.Where(x => x.TypeId == 2).Select(x => x.Value);
        public IEnumerable<string> Category3 => _categories.Value.Where(x => x.TypeId == 3).Select(x => x.Value);
        public IEnumerable<string> Category4 => _categories.Value.Where(x => x.TypeId == 4).Select(x => x.Value);

        /// <summary>
        /// Maps each TicketField field name to the CreateOrUpdateTicketRequest property carrying
        /// it. A repeated field name keeps the last property found.
        /// </summary>
        private static Dictionary<string, string> LoadInputNameMap()
        {
            var map = new Dictionary<string, string>();
            var properties = typeof(CreateOrUpdateTicketRequest).GetProperties();

            foreach (var property in properties)
            {
                var ticketFieldAttribute = property.GetCustomAttribute<TicketFieldAttribute>();

                if (ticketFieldAttribute != null)
                    map[ticketFieldAttribute.FieldName] = property.Name;
            }

            return map;
        }

        protected ItilTicketType? AddItilTicketTypeDiscovery()
        {
            // Read before AddDiscovery, so the current selection is written back as the
            // discovery's value.
            var itilTypeId = this.GetDiscoveryValue<int?>("ITIL Ticket Type");

            AddDiscovery("ITIL Ticket Type")
                .WithAllowedValues(ItilTicketType.List)
                .WithValue(itilTypeId);

            // No selection yields null rather than a default ITIL type.
            if (!itilTypeId.HasValue)
                return null;

            return ItilTicketType.Get(itilTypeId.Value);
        }

        protected IActivityParameterBuilder AddTicketParameter(TicketField ticketField)
        {
            // The parameter name comes from GetInputName and the display name from the camel-cased
            // label. A null hint stays null through the ?. operator, and a non-null one is
            // trimmed.
            return AddParameter(ticketField.GetInputName())
                .IsDynamic()
                .IsSecure(ticketField.IsSecure)
                .WithAllowedValues(ticketField.Values)
                .WithDescription(ticketField.Hint?.Trim())
                .WithDataType(ticketField.GetParameterType())
                .WithDisplayName(ticketField.Label.ToCamelCase());
        }

        protected TicketType? AddTicketTypeDiscovery(ItilTicketType? itilTicketType)
        {
            var selectedId = this.GetDiscoveryValue<int?>("Ticket Type");
            
            // The offered ticket types are narrowed by the chosen ITIL type; null is passed when
            // none is chosen.
            AddDiscovery("Ticket Type")
                .WithAllowedValues(ListTicketTypes(itilTicketType))
                .WithValue(selectedId);

            if (!selectedId.HasValue)
                return null;

            return GetTicketType(selectedId.Value);
        }

        /// <summary>
        /// An id that TryGetTicketType does not know throws InvalidTicketTypeException instead of
        /// returning null, so a stale selection surfaces as an error.
        /// </summary>
        protected TicketType GetTicketType(int id)
        {
            if (!TryGetTicketType(id, out var ticketType))
                throw new InvalidTicketTypeException($"The ticket type '{id}' is invalid.");

            return ticketType;
        }

        protected void AddOutputsForTicketType(TicketType ticketType)
        {
            // Keyed by field Id despite the name. Grouping and keeping the first field per Id
            // stops ToDictionary from throwing when the type lists an Id twice.
            var jsonNameFieldMap = ticketType.Fields
                .GroupBy(x => x.Id)
                .ToDictionary(
                    x => x.Key,
                    x => x.First());

            // Unwraps Nullable<T>, so int? reports int; NamedResource properties are published as
            // object.
            Type GetOutputType(PropertyInfo property)
            {
                var propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;

                if (typeof(NamedResource) == propertyType)
                    return typeof(object);

                return propertyType;
            }

            // Holds the display names of custom outputs. Both later passes check this set, so
            // custom fields win on clashes, but those passes do not add to it.
            var customProperties = new HashSet<string>();

            // custom fields
            var customFields = jsonNameFieldMap.Values.Where(x => x.IsCustom && x.IsSupported());
            // Custom field outputs are always strings and are keyed by the camel-cased label, as the ticket is published.
            foreach (var field in customFields)
            {
                var displayName = field.Label.ToCamelCase();
                customProperties.Add(displayName);

                AddOutput(displayName)
                    .WithDataType(typeof(string))
                    .WithDisplayName(displayName);
            }

            // built-in standard fields
            var ticketProperties = typeof(Ticket).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var property in ticketProperties)
            {
                var customAttribute = property.GetCustomAttribute<TicketFieldAttribute>();
                // Only properties whose TicketField attribute carries an Id are considered, and
                // only when this ticket type has a field with that Id, so these outputs vary by
                // ticket type.
                if (customAttribute?.Id == null)
                    continue;

                if (!jsonNameFieldMap.TryGetValue(customAttribute.Id, out var ticketField))
                    continue;

                // The display name comes from the ticket type's field label, not from the property
                // name.
                var displayName = ticketField.Label.ToCamelCase();
                if (customProperties.Contains(displayName))
                    continue;

                AddOutput(property.Name)
                    .WithDataType(GetOutputType(property))
                    .WithDescription(ticketField.Hint)
                    .WithDisplayName(displayName);
            }

            // remaining properties of the Ticket class
            var remainingProperties = typeof(Ticket).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var property in remainingProperties)
            {
                // Properties with a TicketField attribute belong to the previous pass. They are
                // skipped here even when their Id was absent from the ticket type.
                if (property.GetCustomAttribute<TicketFieldAttribute>() != null)
                    continue;

                var customAttribute = property.GetCustomAttribute<SmartOutputAttribute>();
                if (customAttribute == null)
                    continue;

                // Falls back to the property name when the SmartOutput label is null or empty.
                var displayName = customAttribute.Label.IfNullOrEmpty(property.Name);
                if (customProperties.Contains(displayName))
                    continue;

                AddOutput(property.Name)
                    .WithDataType(GetOutputType(property))
                    .WithDescription(customAttribute.Hint)
                    .WithDisplayName(displayName);
            }
        }
    }
}
