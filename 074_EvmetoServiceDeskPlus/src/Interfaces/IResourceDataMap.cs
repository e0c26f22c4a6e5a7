/*
 * Translates data in both directions between this module and ServiceDesk Plus, per resource type.
 * Outgoing field dictionaries become a service-side object, incoming dictionaries become
 * PowerShell PSObjects, and single field names can be mapped on their own. It also answers
 * metadata questions: field info, the primary key and display value fields, and how to read a
 * record's own key and parent key.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Interfaces
{
    internal interface IResourceDataMap
    {
        string MapFieldNameToServiceDesk(ResourceType resourceType, string value);
        PSObject MapFromServiceDesk(ResourceType resourceType, IDictionary<string, object> values);
        object MapToServiceDesk(ResourceType resourceType, IDictionary<string, object> values);

        string GetPrimaryKey(ResourceType resourceType, object value);
        string GetParentKey(ResourceType resourceType, object value);

        ResourceFieldInfo GetFieldInfo(ResourceType resourceType, string fieldName);
        ResourceFieldInfo GetPrimaryKeyField(ResourceType resourceType);
        ResourceFieldInfo GetDisplayValueField(ResourceType resourceType);
        ResourceInfo GetResourceInfo(ResourceType resourceType);
    }
}
