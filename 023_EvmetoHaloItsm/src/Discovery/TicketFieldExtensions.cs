/*
 * Helpers over a ticket field. They resolve a value name to its id, and they decide whether the
 * field is usable at all, on update, or on create. IsSupported underlies the other two checks.
 * Create additionally requires the field to be visible on new tickets and excludes the
 * assignedtoint field.
 */
using System;
using System.Linq;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.IntegrationModule.Discovery;
using EnsureThat;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Discovery
{
    public static class TicketFieldExtensions
    {
        public static int GetValueId(this TicketField source, string value)
        {
            if (!source.TryGetValueId(value, out var id))
                throw new DiscoveryException($"The value '{value}' is not a valid input for the '{source}' field.");

            return id;
        }

        public static bool TryGetValueId(this TicketField source, string name, out int id)
        {
            // Match is case-insensitive, and the first hit wins; for example, "high" finds a value
            // named "High". When nothing matches, id is set to 0 and false is returned.
            var value = source.Values.FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (value == null)
            {
                id = 0;
                return false;
            }

            id = value.Id;
            return true;
        }

        public static bool IsUpdateSupported(this TicketField field)
        {
            if (!field.IsSupported())
                return false;

            if (field.IsReadonly)
                return false;

            // Built-in fields must have an input name to be settable; custom fields are exempt
            // from this check.
            if (!field.IsCustom && !field.HasInputName())
                return false;

            return true;
        }

        public static bool IsCreateSupported(this TicketField field)
        {
            if (field.Name == "assignedtoint")
                return false;

            if (!field.IsSupported())
                return false;

            if (field.IsReadonly)
                return false;

            if (!field.IsVisibleForNewTicket)
                return false;

            if (!field.IsCustom && !field.HasInputName())
                return false;

            return true;
        }

        public static bool IsSupported(this TicketField field)
        {
            // A null field throws through Ensure. Fields of an unsupported type, or whose name
            // starts with "CFAI" (case-sensitive), are rejected.
            if (!Ensure.Any.IsNotNull(field).FieldType.IsSupported())
                return false;

            if (field.Name.StartsWith("CFAI", StringComparison.Ordinal))
                return false;

            return true;
        }
    }
}
