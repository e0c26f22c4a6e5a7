using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.ServiceDeskPlus.Exceptions;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Defines a ServiceDesk Plus instance
    /// </summary>
    internal sealed class ServiceDeskInfo
    {
        public ServiceDeskInfo(string hostDomain)
        {
            HostDomain = Ensure.String.IsNotNullOrEmpty(hostDomain);

            References = new ResourceReferenceCollection();
            RequestTemplates = new RequestTemplateCollection();
            ResourceTypes = new ResourceInfoCollection();
        }

        /// <summary>
        /// Gets the host domain.
        /// </summary>
        /// <value>The host domain.</value>
        public string HostDomain { get; }

        /// <summary>
        /// Gets the request templates associated with this instance.
        /// </summary>
        /// <value>The request templates.</value>
        public RequestTemplateCollection RequestTemplates { get; }

        /// <summary>
        /// Gets a collection of supported resource types
        /// </summary>
        /// <value>The resource types.</value>
        public ResourceInfoCollection ResourceTypes { get; }

        /// <summary>
        /// Gets the reference data for this ServiceDesk instance
        /// </summary>
        /// <value>The reference data.</value>
        public ResourceReferenceCollection References { get; }

        /// <summary>
        /// Gets the default request template.
        /// </summary>
        /// <returns>RequestTemplate.</returns>
        /// <exception cref="ServiceDeskPlusException">No default request template was found.</exception>
        public RequestTemplate GetDefaultRequestTemplate()
        {
            // The first template flagged as default wins if several are flagged.
            return RequestTemplates.FirstOrDefault(x => x.IsDefault) ??
                   throw ExceptionFactory.DefaultRequestTemplateNotFoundException();
        }

        /// <summary>
        /// Adds the additional fields.
        /// </summary>
        /// <param name="info">The information.</param>
        public void AddAdditionalFields(AdditionalFieldInfo info)
        {
            // Extra fields are added only when the Request resource type is already registered;
            // otherwise the call does nothing.
            if (ResourceTypes.TryGetResourceInfo(Evmeto.ServiceDeskPlus.Model.ResourceTypes.Request, out var requestInfo))
            {
                requestInfo.Fields.AddRange(info.Request);
            }
        }

        /// <summary>
        /// Gets the name of the display value field for a given resource type.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <returns>The name of the display value field.</returns>
        /// <remarks>
        /// If this ServiceDesk instance does not support the requested resource type, use the <see cref="TryGetField(Evmeto.ServiceDeskPlus.Model.ResourceType,string,out Evmeto.ServiceDeskPlus.Model.ResourceFieldInfo)"/>
        /// method instead.
        /// </remarks>
        public ResourceFieldInfo? GetDisplayValueField(ResourceType resourceType)
        {
            // The indexer is used directly, so an unsupported type surfaces whatever
            // ResourceInfoCollection does for a missing key.
            return ResourceTypes[resourceType].DisplayValueField;
        }

        /// <summary>
        /// Gets an information object about the requested <see cref="ResourceFieldInfo"/> for a given resource type and
        /// field name.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <param name="fieldName">The field name.</param>
        /// <exception cref="ServiceDeskPlusException">Field does not exist</exception>
        /// <remarks>
        /// If this ServiceDesk instance does not support the requested resource type, use the <see cref="TryGetField(Evmeto.ServiceDeskPlus.Model.ResourceType,string,out Evmeto.ServiceDeskPlus.Model.ResourceFieldInfo)"/>
        /// method instead.
        /// </remarks>
        public ResourceFieldInfo GetField(ResourceType resourceType, string fieldName)
        {
            if (!TryGetField(resourceType, fieldName, out var result))
            {
                throw ExceptionFactory.FieldNotFoundException(resourceType, fieldName);
            }

            return result!;
        }

        /// <summary>
        /// Gets a collection of fields that can be specified when updating a given resource type.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        public IEnumerable<ResourceFieldInfo> GetImmediateFields(ResourceType resourceType)
        {
            // Selects fields whose IsImmediate flag is true.
            return ResourceTypes[resourceType].Fields.Where(x => x.IsImmediate == true);
        }

        /// <summary>
        /// Gets the name of the parent key field for a given resource type.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <returns>The name of the parent key field.</returns>
        /// <remarks>
        /// If this ServiceDesk instance does not support the requested resource type, use the <see cref="TryGetField(Evmeto.ServiceDeskPlus.Model.ResourceType,string,out Evmeto.ServiceDeskPlus.Model.ResourceFieldInfo)"/>
        /// method instead.
        /// </remarks>
        public ResourceFieldInfo? GetParentKeyField(ResourceType resourceType)
        {
            return ResourceTypes[resourceType]?.ParentKeyField;
        }

        /// <summary>
        /// Gets the name of the primary key field for a given resource type.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <returns>The name of the primary key field.</returns>
        /// <remarks>
        /// If this ServiceDesk instance does not support the requested resource type, use the GetField method instead.
        /// </remarks>
        public ResourceFieldInfo GetPrimaryKeyField(ResourceType resourceType)
        {
            return ResourceTypes[resourceType].PrimaryKeyField;
        }

        /// <summary>
        /// Gets a <see cref="ResourceReference"/> for the specified resource type and ID or name.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <param name="idOrName">The ID or name.</param>
        /// <returns>ResourceReference.</returns>
        /// <exception cref="ServiceDeskPlusException">Reference does not exist</exception>
        public ResourceReference GetReference(ResourceType resourceType, string idOrName)
        {
            if (!TryGetReference(resourceType, idOrName, out var refValue))
            {
                throw ExceptionFactory.ResourceNotFoundException(resourceType, idOrName);
            }

            return refValue!;
        }

        /// <summary>
        /// Tries to get an information object about the requested <see cref="ResourceFieldInfo">field</see> for a given
        /// resource type and field name
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>ResourceFieldInfo.</returns>
        public bool TryGetField(ResourceType resourceType, string fieldName, out ResourceFieldInfo? result)
        {
            _ = EnsureThat.Ensure.Any.IsNotNull(resourceType);
            _ = EnsureThat.Ensure.String.IsNotNullOrEmpty(fieldName);

            // Argument checks run first, so a null type or an empty name fails before the
            // resource-type lookup.
            return ResourceTypes[resourceType].TryGetField(fieldName, out result);
        }

        /// <summary>
        /// Tries to get a <see cref="ResourceReference"/> to a resource with the specified type and ID or name.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <param name="idOrName">The ID or name.</param>
        /// <returns>ResourceReference.</returns>
        public bool TryGetReference(ResourceType resourceType, string idOrName, out ResourceReference result)
        {
            return References.TryGetReference(resourceType, idOrName, out result);
        }
    }
}
