/*
 * Exposes the service desk field and record mapping through one object, delegating to
 * collaborators built from a single ServiceDeskInfo in the constructor. Outgoing record
 * conversion, field-name translation, primary and parent key extraction and field lookup go to
 * OutgoingDataMap. Incoming records become PSObjects through IncomingDataMapper. Resource info and
 * display or primary-key field metadata are read straight from ServiceDeskInfo.
 */
using EnsureThat;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.ServiceDeskPlus.Core
{
    internal sealed class ResourceDataMap : IResourceDataMap
    {
        private readonly IncomingDataMapper _incomingMapper;
        private readonly OutgoingDataMap _outgoingMapper;
        private readonly ServiceDeskInfo _serviceDeskInfo;

        public ResourceDataMap(ServiceDeskInfo serviceDeskInfo)
        {
            // The null check runs before either mapper is built, so a null argument fails here
            // rather than inside a mapper constructor.
            _serviceDeskInfo = Ensure.Any.IsNotNull(serviceDeskInfo, nameof(serviceDeskInfo));
            _outgoingMapper = new OutgoingDataMap(serviceDeskInfo);
            _incomingMapper = new IncomingDataMapper(serviceDeskInfo);
        }

        /// <inheriteddoc />
        public string MapFieldNameToServiceDesk(ResourceType resourceType, string fieldName)
        {
            // Translates a caller's field name by finding the resource's info, then the field, and
            // returning that field's own Name as the service desk spelling.
            var resourceInfo = _outgoingMapper.GetResourceInfo(resourceType);
            var resourceFieldInfo = resourceInfo.GetField(fieldName);

            return resourceFieldInfo.Name;
        }

        /// <inheriteddoc />
        public PSObject MapFromServiceDesk(ResourceType resourceType, IDictionary<string, object> values)
        {
            return _incomingMapper.Map(resourceType, values);
        }

        /// <inheriteddoc />
        public object MapToServiceDesk(ResourceType resourceType, IDictionary<string, object> values)
        {
            return _outgoingMapper.Map(resourceType, values);
        }

        /// <inheriteddoc />
        public ResourceInfo GetResourceInfo(ResourceType resourceType)
        {
            // Reads ServiceDeskInfo directly, not through the outgoing mapper.
            return _serviceDeskInfo.ResourceTypes[resourceType];
        }

        /// <inheriteddoc />
        public ResourceFieldInfo GetDisplayValueField(ResourceType resourceType)
        {
            return _serviceDeskInfo.GetDisplayValueField(resourceType);
        }

        /// <inheriteddoc />
        public ResourceFieldInfo GetPrimaryKeyField(ResourceType resourceType)
        {
            return _serviceDeskInfo.GetPrimaryKeyField(resourceType);
        }

        /// <inheriteddoc />
        public string GetPrimaryKey(ResourceType resourceType, object value)
        {
            return _outgoingMapper.GetPrimaryKey(resourceType, value);
        }

        /// <inheriteddoc />
        public string GetParentKey(ResourceType resourceType, object value)
        {
            return _outgoingMapper.GetParentKey(resourceType, value);
        }

        /// <inheriteddoc />
        public ResourceFieldInfo GetFieldInfo(ResourceType resourceType, string fieldName)
        {
            return _outgoingMapper.GetFieldInfo(resourceType, fieldName);
        }
    }
}
