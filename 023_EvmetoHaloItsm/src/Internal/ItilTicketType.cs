using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Internal
{
    /// <inheritdoc />
    [Serializable]
    public class ItilTicketType : NamedResource
    {
        /// <summary>
        /// Incident ITIL ticket type.
        /// </summary>
        public static readonly ItilTicketType Incident = new ItilTicketType(
            1,
            "Incident");

        /// <summary>
        /// Change ITIL ticket type.
        /// </summary>
        public static readonly ItilTicketType ChangeRequest = new ItilTicketType(
            2,
            "Change Request");

        /// <summary>
        /// Service Request ITIL ticket type.
        /// </summary>
        public static readonly ItilTicketType ServiceRequest = new ItilTicketType(
            3,
            "Service Request");

        /// <summary>
        /// Problem ITIL ticket type.
        /// </summary>
        public static readonly ItilTicketType Problem = new ItilTicketType(
            4,
            "Problem");

        /// <summary>
        /// Other/advice ITIL ticket type.
        /// </summary>
        public static readonly ItilTicketType Other = new ItilTicketType(
            21,
            "Advice/Other");

        /// <summary>
        /// Declared after the public instances, but static field initializers all run before the
        /// static constructor body, so this map and all five instances already exist when
        /// registration starts.
        /// </summary>
        private static readonly ConcurrentDictionary<int, ItilTicketType> Items = new ConcurrentDictionary<int, ItilTicketType>();

        /// <summary>
        /// Static constructor for <see cref="ItilTicketType" />
        /// </summary>
        static ItilTicketType()
        {
            // Every public static field is cast to ItilTicketType, so adding a public static field
            // of another type makes the cast throw when the type is first used.
            foreach (var item in typeof(ItilTicketType).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                Register((ItilTicketType)item.GetValue(null));
            }
        }

        /// <summary>
        /// Private, so the fields above are the only instances and the lookup set is fixed.
        /// </summary>
        private ItilTicketType(int id, string name)
            : base(id, name)
        {
        }

        /// <summary />
        public static IEnumerable<ItilTicketType> List
        {
            get
            {
                // ConcurrentDictionary does not promise an order, so callers should not rely on
                // these coming back sorted by Id.
                return Items.Values;
            }
        }

        /// <summary>
        /// Get the item specified by the supplied ID.
        /// </summary>
        /// <param name="id">The item ID.</param>
        /// <returns>The corresponding <see cref="ItilTicketType" />.</returns>
        public static ItilTicketType Get(int id)
        {
            // Any unregistered Id, such as 0 or 5, throws; use TryGet to avoid the exception.
            if (!Items.TryGetValue(id, out ItilTicketType item))
            {
                throw new InvalidTicketTypeException($"The ITIL ticket type '{id}' is invalid.");
            }

            return item;
        }

        /// <summary>
        /// Attempt to get the ITIL ticket type with the specified ID.
        /// </summary>
        /// <param name="id">The ticket type ID to look up.</param>
        /// <param name="result">The matching ITIL ticket type, or <c>null</c> if the ID is not valid.</param>
        /// <returns><c>true</c> when the ID resolved to an ITIL ticket type; <c>false</c> otherwise.</returns>
        public static bool TryGet(int id, out ItilTicketType result)
        {
            return Items.TryGetValue(id, out result);
        }

        private static ItilTicketType Register(ItilTicketType ticketType)
        {
            // For a duplicate Id, the first registered instance is kept and later ones are
            // silently dropped.
            return Items.GetOrAdd(ticketType.Id, ticketType);
        }
    }
}
