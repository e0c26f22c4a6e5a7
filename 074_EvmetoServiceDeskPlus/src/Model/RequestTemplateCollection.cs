/*
 * Holds request templates keyed by Id in a SortedDictionary, so enumeration and CopyTo follow key
 * order under the default string comparer. Templates can be found by Id or, failing that, by name
 * ignoring case, and the template marked default can be fetched; lookups that must succeed throw
 * factory-built exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.ServiceDeskPlus.Exceptions;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// A collection of request templates
    /// </summary>
    /// <seealso cref="Evmeto.ServiceDeskPlus.Model.RequestTemplate" />
    internal sealed class RequestTemplateCollection : ICollection<RequestTemplate>, IEnumerable<RequestTemplate>, IEnumerable, IReadOnlyCollection<RequestTemplate>
    {
        /// <summary>
        /// One entry per Id; adding a template whose Id is already present replaces the earlier
        /// one.
        /// </summary>
        private readonly IDictionary<string, RequestTemplate> _items = new SortedDictionary<string, RequestTemplate>();

        public RequestTemplateCollection()
        {
        }

        public RequestTemplateCollection(IEnumerable<RequestTemplate> items)
        {
            AddRange(items);
        }

        public RequestTemplate this[string templateId]
        {
            get
            {
                // Goes through TryGetValue, so the key may also be a template name; for example
                // "default request" finds a template named "Default Request" even though its Id is
                // different.
                if (!TryGetValue(templateId, out RequestTemplate result))
                {
                    throw ExceptionFactory.RequestTemplateNotFoundException(templateId);
                }

                return result;
            }
        }

        public void Add(RequestTemplate item)
        {
            Ensure.That(item).IsNotNull();

            _items[item.Id] = item;
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(RequestTemplate item)
        {
            Ensure.That(item).IsNotNull();

            // Membership and removal compare only Id, so another instance sharing the Id counts as
            // the same template.
            return _items.ContainsKey(item.Id);
        }

        public void CopyTo(RequestTemplate[] array, int arrayIndex)
        {
            // Values are copied in key order starting at arrayIndex; the target must have room for
            // Count items.
            Array.Copy(_items.Values.ToArray(), 0, array, arrayIndex, Count);
        }

        public int Count => _items.Count;

        public bool IsReadOnly { get; }

        public bool Remove(RequestTemplate item)
        {
            Ensure.That(item).IsNotNull();

            return _items.Remove(item.Id);
        }

        /// <summary>
        /// Gets the default template.
        /// </summary>
        /// <returns>The template that has been set as default for new requests</returns>
        /// <exception cref="ServiceDeskPlusException"> No default template was available</exception>
        public RequestTemplate GetDefaultTemplate()
        {
            // When several templates have IsDefault set, the one that comes first in Id key order
            // wins.
            RequestTemplate defaultTemplate = _items.Values.FirstOrDefault(x => x.IsDefault);
            return defaultTemplate ?? throw ExceptionFactory.DefaultRequestTemplateNotFoundException();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<RequestTemplate> GetEnumerator()
        {
            return _items.Values.GetEnumerator();
        }

        public void AddRange(IEnumerable<RequestTemplate> items)
        {
            Ensure.That(items).IsNotNull();

            foreach (RequestTemplate item in items)
            {
                Add(item);
            }
        }

        public bool TryGetValue(string idOrName, out RequestTemplate result)
        {
            // A null or empty key is rejected before any lookup.
            Ensure.That(idOrName).IsNotNullOrEmpty();

            if (_items.TryGetValue(idOrName, out result))
            {
                return true;
            }

            // Name matching ignores case and scans values in Id key order, returning the first
            // hit.
            result = _items.Values.FirstOrDefault(x => x.Name.Equals(idOrName, StringComparison.OrdinalIgnoreCase));
            return result != null;
        }
    }
}
