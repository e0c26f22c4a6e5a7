/*
 * Defines the twelve resource output fields, sorted by label when the class initializes. Seven of
 * them also act as filters. Location, ResourceType and the three plan fields accept EqualTo and
 * NotEqualTo. Name and ResourceGroup also accept StartsWith. The plan fields pass an explicit path
 * such as "plan/name" as the filter name. FilterConverter finds a field by that filter name.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Common.AzureObject
{
    public class AzureResourceInfo : AzureObjectInfo
    {
        /// <summary>
        /// GetAzureResourceDesigner looks up Location and ResourceType here by Name with First and
        /// sets their Filter.Values, so both fields must keep their names and their filters.
        /// </summary>
        public static IEnumerable<FieldInfo> Fields = AzureObjectInfo.Sort(new List<FieldInfo>
        {
            Field("ResourceId").WithType(typeof(string)),
            Field("Location").WithType(typeof(string))
                .WithFilter()
                .WithFilterOperator(EqualityOperators),

            Field("ManagedBy").WithType(typeof(string)),

            Field("Name").WithType(typeof(string))
                .WithFilter()
                .WithFilterOperator(StringOperators),

            Field("PlanName").WithType(typeof(string))
                .WithFilter("plan/name")
                .WithFilterOperator(EqualityOperators),

            Field("PlanProduct").WithType(typeof(string))
                .WithFilter("plan/product")
                .WithFilterOperator(EqualityOperators),

            Field("PlanPublisher").WithType(typeof(string))
                .WithFilter("plan/publisher")
                .WithFilterOperator(EqualityOperators),

            Field("ResourceGroup").WithType(typeof(string))
                .WithFilter()
                .WithFilterOperator(StringOperators),

            Field("SkuName").WithType(typeof(string)),
            Field("SkuTier").WithType(typeof(string)),

            Field("Tags").WithType(typeof(object)), 


            Field("ResourceType").WithType(typeof(string))
            .WithFilter()
            .WithFilterOperator(EqualityOperators)
        });
    }
}
