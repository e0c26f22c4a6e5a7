/*
 * Looks up well-known CMDB attributes in an attribute list by identifier or name, and selects the
 * attributes a user can set. Lookups either return a match or throw the runbook exception from
 * ExceptionFactory, so callers never receive null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions
{
    public static class AttributeInfoExtensions
    {
        public static AttributeInfo GetDatasetId(this IEnumerable<AttributeInfo> source)
        {
            return source.FindByNameOrId("OBJSTR_ATTR_ID_DATA_SET_ID");
        }

        public static AttributeInfo GetInstanceId(this IEnumerable<AttributeInfo> source)
        {
            return source.FindByNameOrId("OBJSTR_ATTR_ID_INSTANCE_ID");
        }

        public static AttributeInfo GetCreateDate(this IEnumerable<AttributeInfo> source)
        {
            return source.FindByNameOrId("OBJSTR_ATTR_ID_CREATE_DATE");
        }

        public static AttributeInfo GetModifiedDate(this IEnumerable<AttributeInfo> source)
        {
            return source.FindByNameOrId("OBJSTR_ATTR_ID_MODIFIED_DATE");
        }

        public static AttributeInfo FindByNameOrId(this IEnumerable<AttributeInfo> source, string value)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // The first attribute whose Id or Name equals the value wins. A list holding both a
            // matching Id and a matching Name returns whichever comes first.
            var instanceIdInfo = source.FirstOrDefault(x => x.Id == value || x.Name == value);

            if (instanceIdInfo == null)
            {
                throw ExceptionFactory.AttributeNotFoundException(value);
            }

            return instanceIdInfo;
        }

        public static IEnumerable<AttributeInfo> WhereMutable(this IEnumerable<AttributeInfo> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Keeps only Optional or Required entry modes and always drops the dataset id
            // attribute, even when it is Optional or Required. Evaluation is deferred, so the
            // filter runs each time the result is enumerated.
            return source.Where(x => x.EntryMode == EntryMode.Optional || x.EntryMode == EntryMode.Required).Where(x => x.Id != "OBJSTR_ATTR_ID_DATA_SET_ID");
        }
    }
}
