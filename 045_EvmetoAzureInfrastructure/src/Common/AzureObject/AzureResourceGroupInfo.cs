/*
 * Defines the six output fields of a resource group, sorted by label once when the class
 * initializes. Every field is typed string except Tags, which is typed object, and none of them is
 * set up as a filter.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Common.AzureObject
{
    public class AzureResourceGroupInfo : AzureObjectInfo
    {
        public static IEnumerable<FieldInfo> Fields = AzureObjectInfo.Sort(new List<FieldInfo>
        {
            Field("Name").WithType(typeof(string)),
            Field("ResourceGroupId").WithType(typeof(string)),
            Field("Location").WithType(typeof(string)),
            Field("ProvisioningState").WithType(typeof(string)),
            Field("RegionName").WithType(typeof(string)),
            Field("Tags").WithType(typeof(object)),
        });
    }
}
