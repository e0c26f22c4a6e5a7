using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Helpers;
using Evmeto.ServiceDeskPlus.Model;
using System.Collections.Generic;
using static EnsureThat.Ensure;

namespace Evmeto.ServiceDeskPlus.Discovery.Core
{
    /// <summary>
    /// Root of the fluent setup. Every child builder writes into the single ServiceDeskInfo held
    /// here.
    /// </summary>
    internal sealed class FluentServiceDeskInfo
    {
        readonly ServiceDeskInfo _configuration;

        public FluentServiceDeskInfo(string uri)
        {
            // The uri must be non-empty, or Ensure.That throws.
            _configuration = new ServiceDeskInfo(String.IsNotNullOrEmpty(uri));
        }

        /// <summary>
        /// Ensure.That throws on a null builder instead of returning null.
        /// </summary>
        public static implicit operator ServiceDeskInfo(FluentServiceDeskInfo builder) => Any.IsNotNull(builder)._configuration;

        /// <summary>
        /// Add a request template to the <see cref="ServiceDeskInfo"/>'s collection of <see cref="RequestTemplate"/> objects.
        /// An application should provide at least one request template object, specifying the input
        /// so that entities can be created thru the API.
        /// </summary>
        /// <param name="id">Specifies the serviceRequestTemplateId to use for the template.</param>
        /// <param name="name">ServiceDesk Plus' display string for the template.</param>
        public FluentRequestTemplate WithRequestTemplate(string id, string name)
        {
            // The template is stored twice: in RequestTemplates, and as a reference under
            // ResourceTypes.RequestTemplate keyed by id with name as its display string. Both
            // entries must stay in step.
            var fieldInfo = new RequestTemplate(id, name);
            _configuration.RequestTemplates.Add(fieldInfo);
            _configuration.References.Add(ResourceTypes.RequestTemplate, id, name);
            return new FluentRequestTemplate(this, fieldInfo);
        }

        public FluentServiceDeskInfo WithRequestTemplate(RequestTemplate requestTemplate)
        {
            _ = Any.IsNotNull(requestTemplate, nameof(requestTemplate));
            _configuration.RequestTemplates.Add(requestTemplate);
            // Same double registration as WithRequestTemplate, here made from the template object
            // itself.
            _configuration.References.Add(requestTemplate);
            return this;
        }

        public FluentServiceDeskInfo WithRequestTemplates(IEnumerable<RequestTemplate> items)
        {
            _ = Any.IsNotNull(items, nameof(items));
            // Each item goes through WithRequestTemplate. A null item throws partway through, and
            // the items before it stay added.
            foreach (var item in items)
            {
                WithRequestTemplate(item);
            }
            return this;
        }

        /// <summary>
        /// Register a 'key' for a <see cref="ResourceType"/>, which is typically a unique identifier.
        /// such as a ciId or requestId.
        /// </summary>
        public FluentServiceDeskInfo WithResource(ResourceType resourceType, ResourceReference item)
        {
            _configuration.References.Add(resourceType, item);
            return this;
        }

        /// <summary>
        /// Registers a new <see cref="ResourceInfo"/> object, containing the metadata about a <see cref="ResourceType"/>.
        /// </summary>
        public FluentResourceInfo WithResourceInfo(ResourceType resourceType)
        {
            // Delegates to the overload so that the null check and the add happen in one place.
            var fieldInfo = new ResourceInfo(resourceType);
            _ = WithResourceInfo(fieldInfo);
            return new FluentResourceInfo(this, fieldInfo);
        }

        /// <summary>
        /// Registers a new <see cref="ResourceInfo"/> object, containing the metadata about a <see cref="ResourceType"/>.
        /// </summary>
        public FluentServiceDeskInfo WithResourceInfo(ResourceInfo info)
        {
            _ = Any.IsNotNull(info, nameof(info));
            // There is no duplicate check here. WithResourceType is the path that reuses an
            // existing entry.
            _configuration.ResourceTypes.Add(info);
            return this;
        }

        /// <summary>
        /// Register a 'key' for a <see cref="ResourceType"/>, which is typically a unique identifier.
        /// such as a ciId or requestId.
        /// </summary>
        public FluentServiceDeskInfo WithResources(ResourceType resourceType, IEnumerable<ResourceReference> items)
        {
            _configuration.References.AddRange(resourceType, items);
            return this;
        }

        /// <summary>
        /// Gets or creates a <see cref="ResourceInfo"/> instance, registering it if it doesn't already exist. 
        /// </summary>
        public FluentResourceInfo WithResourceType(ResourceType resourceType)
        {
            // Check to see whether there's an existing ResourceInfo
            if (_configuration.ResourceTypes.TryGetResourceInfo(resourceType, out var resourceInfo))
            {
                // Returning the existing entry lets several calls add fields to the same
                // ResourceInfo.
                return new FluentResourceInfo(this, resourceInfo);
            }

            // No, so create one
            var info = new ResourceInfo(resourceType);
            _configuration.ResourceTypes.Add(info);
            return new FluentResourceInfo(this, info);
        }

        static ResourceReference ToReferenceObject(dynamic value)
        {
            Any.IsNotNull(value, nameof(value));

            // Only dictionary-shaped objects that hold string "id" and "name" entries are
            // accepted. Anything else throws.
            if (!(value is IDictionary<string, object> source))
            {
                throw new ServiceDeskPlusException("Invalid reference object");
            }

            if (!source.TryGetValue("id", out string id))
            {
                throw Exceptions.ExceptionFactory.PropertyNotFoundException("id");
            }

            if (!source.TryGetValue("name", out string displayString))
            {
                throw Exceptions.ExceptionFactory.PropertyNotFoundException("name");
            }

            return new ResourceReference(id, displayString);
        }
    }
}
