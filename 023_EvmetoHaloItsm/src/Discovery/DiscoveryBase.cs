/*
 * Base for activity designers and finalizers that reads typed values from the activity's property
 * dictionary and caches ticket types fetched over the Halo connection. The full ticket-type list
 * is loaded once, on first use, and keyed by name. Single ticket types are fetched by id and kept
 * in a dictionary for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Discovery
{
    internal abstract class DiscoveryBase
    {
        private readonly IHaloConnection _connection;
        private readonly IDictionary<string, string> _properties;
        /// <summary>
        /// Built on the first ListTicketTypes call with one List() request; ToDictionary throws if
        /// two ticket types share a name.
        /// </summary>
        private readonly Lazy<Dictionary<string, TicketType>> _ticketTypes;
        private readonly Dictionary<int, TicketType> _ticketTypesWithFields = new Dictionary<int, TicketType>();

        protected DiscoveryBase(IHaloConnection connection, IDictionary<string, string> properties)
        {
            _connection = Ensure.Any.IsNotNull(connection);
            _properties = Ensure.Any.IsNotNull(properties);
            _ticketTypes = new Lazy<Dictionary<string, TicketType>>(() => connection.TicketType.List().ToDictionary(x => x.Name, x => x));
            _properties = properties;
        }

        protected object GetDiscoveryValue(string name, Type conversionType)
        {
            if (TryGetDiscoveryParameter(name, out var value) &&
               !string.IsNullOrEmpty(value))
            {
                // Unwraps nullable targets because Convert.ChangeType cannot convert to
                // Nullable<T> directly, so a stored "42" requested as int? becomes the int 42.
                conversionType = Nullable.GetUnderlyingType(conversionType) ?? conversionType;

                return Convert.ChangeType(value, conversionType);
            }

            return null;
        }

        protected T GetDiscoveryValue<T>(string name)
        {
            var value = GetDiscoveryValue(name, typeof(T));

            // A missing or empty property yields default(T): 0 for int, and null for int? or
            // string.
            if (value is not null)    
                return (T)value;

            return default;
        }

        protected IEnumerable<TicketType> ListTicketTypes(ItilTicketType itilTicketType) => _ticketTypes.Value.Values.Where(x => x.ItilTicketTypeId == itilTicketType.Id);

        protected string GetDiscoveryParameter(string name)
            => _properties.TryGetValue(name, out var value) ? value : string.Empty;

        protected bool TryGetDiscoveryParameter(string name, out string result)
            => _properties.TryGetValue(name, out result) && !string.IsNullOrEmpty(result);

        /// <summary>
        /// Returns true on both paths; the first request for an id calls Get and caches whatever it
        /// returns, so later calls for that id make no request.
        /// </summary>
        protected bool TryGetTicketType(int id, out TicketType result)
        {
            if (_ticketTypesWithFields.TryGetValue(id, out result))
            {
                return true;
            }

            result = _connection.TicketType.Get(id);
            _ticketTypesWithFields[id] = result;

            return true;
        }
    }
}
