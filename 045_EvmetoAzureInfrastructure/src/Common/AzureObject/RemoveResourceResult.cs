/*
 * Defines the six string fields reported for a removal, sorted by label when the class
 * initializes. RemoveAzureResourceDesigner and RemoveAzureVmDesigner both publish these fields as
 * their dynamic outputs.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Common.AzureObject
{
    public class RemoveResourceResult : AzureObjectInfo
    {
        public static IEnumerable<FieldInfo> Fields = AzureObjectInfo.Sort(new List<FieldInfo>
        {
            Field("ResourceId").WithType(typeof(string)),
            Field("ResourceName").WithType(typeof(string)),
            Field("ResourceType").WithType(typeof(string)),
            Field("DeleteStatus").WithType(typeof(string)),
            Field("Error").WithType(typeof(string)),
            Field("ApiVersion").WithType(typeof(string))
        });
    }
}
