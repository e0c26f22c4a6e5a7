/*
 * Shared logic for mappers that read keys and display values out of resource records in several
 * input shapes. A derived class supplies GetFieldValue to pull one field's value from its input.
 * The base picks which field to read from ServiceDeskInfo and turns the value into a string.
 * GetValueOrDefault gives derived classes one reader for PSObject, Hashtable and string-keyed
 * dictionary inputs. GetParentKey falls back to GetPrimaryKey on the parent type when the parent
 * field holds a nested record.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Helpers;
using Evmeto.ServiceDeskPlus.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.ServiceDeskPlus.Core
{
    internal abstract class ResourceDataMapBase
    {
        private readonly ServiceDeskInfo _serviceDeskInfo;

        protected static DateTimeOffset UnixEpoch { get; } = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);

        protected ResourceDataMapBase(ServiceDeskInfo serviceDeskInfo)
        {
            _serviceDeskInfo = Ensure.Any.IsNotNull(serviceDeskInfo, nameof(serviceDeskInfo));
        }

        /// <inheriteddoc />
        public string GetDisplayValue(ResourceType resourceType, object inputObject)
        {
            // The field lookup throws when no display field is configured, so a null result below
            // means the record lacks the value, not that the field is unknown.
            var fieldInfo = GetDisplayValueFieldInfo(resourceType);
            var value = GetFieldValue(fieldInfo, inputObject);

            if (value == null)
            {
                return null;
            }

            // Any non-null value, whatever its type, is turned into text by the ConvertToString
            // extension.
            return value.ConvertToString();
        }

        /// <inheriteddoc />
        public ResourceFieldInfo GetFieldInfo(ResourceType resourceType, string fieldName)
        {
            return _serviceDeskInfo.GetField(resourceType, fieldName);
        }

        /// <inheriteddoc />
        public string GetParentKey(ResourceType resourceType, object inputObject)
        {
            var fieldInfo = GetParentKeyFieldInfo(resourceType);
            var value = GetFieldValue(fieldInfo, inputObject);

            if (value == null)
            {
                // An absent parent yields an empty string, whereas GetPrimaryKey and
                // GetDisplayValue return null for an absent value.
                return string.Empty;
            }

            // A string, int or long is taken as the parent's key or URI as it stands, so a boxed
            // 42L becomes "42". Any other value is treated as a nested parent record. Its key is
            // then read with the parent type's primary-key field, so a parent object holding 42 in
            // that field also gives "42".
            if (value is string || value is int || value is long) //it's a uri or primary key
            {
                return value.ToString();
            }
            else
            {
                return GetPrimaryKey(resourceType.ParentType, value);
            }
        }

        /// <inheriteddoc />
        public string GetPrimaryKey(ResourceType resourceType, object inputObject)
        {
            var fieldInfo = GetPrimaryKeyFieldInfo(resourceType);
            var value = GetFieldValue(fieldInfo, inputObject);

            if (value == null)
            {
                return null;
            }

            return value.ConvertToString();
        }

        /// <inheriteddoc />
        public ResourceInfo GetResourceInfo(ResourceType resourceType)
        {
            return _serviceDeskInfo.ResourceTypes[resourceType];
        }

        /// <inheriteddoc />
        public bool TryGetField(ResourceType resourceType, string fieldName, out ResourceFieldInfo result)
        {
            return _serviceDeskInfo.TryGetField(resourceType, fieldName, out result);
        }

        /// <summary>
        /// Retrieves the specified field from the input collection
        /// </summary>
        protected abstract object GetFieldValue(ResourceFieldInfo fieldInfo, object inputObject);

        protected ResourceFieldInfo GetDisplayValueFieldInfo(ResourceType resourceType)
        {
            // Each of these lookups returns null when the resource has no such field configured.
            // The null is turned into an exception here, so callers never receive a null field
            // info.
            return _serviceDeskInfo.GetDisplayValueField(resourceType)
                ?? throw ExceptionFactory.PrimaryKeyFieldNotFoundException(resourceType);
        }

        protected ResourceFieldInfo GetParentKeyFieldInfo(ResourceType resourceType)
        {
            return _serviceDeskInfo.GetParentKeyField(resourceType)
                ?? throw ExceptionFactory.ParentKeyFieldNotFoundException(resourceType);
        }

        protected ResourceFieldInfo GetPrimaryKeyFieldInfo(ResourceType resourceType)
        {
            return _serviceDeskInfo.GetPrimaryKeyField(resourceType)
                ?? throw ExceptionFactory.PrimaryKeyFieldNotFoundException(resourceType);
        }

        protected object GetValueOrDefault(object inputObject, string name)
        {
            // A PSObject is checked first and its properties are read by name. A missing property
            // gives null through the null-conditional access.
            switch (inputObject)
            {
                case PSObject psObject:
                    var property = psObject.Properties[name];

                    return property?.Value;

                case Hashtable hashtable:
                    return hashtable.GetValueOrDefault(name);

                case IDictionary<string, object> dictionary:
                    return dictionary.GetValueOrDefault(name);
            }

            // Input of any other type, including null, yields null rather than throwing.
            return null;
        }
    }
}
