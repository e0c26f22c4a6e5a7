/*
 * Base class for Salesforce activity commands. It offers design-time helpers that list object
 * types as "Label [Name]" choices and map a chosen entry back to its API name. At run time it
 * builds filters from the activity's criteria and a QueryBuilder with optional sort and record
 * limit taken from named inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command
{
    public abstract class SalesforceCmd : ActivityCmdBase
    {
        protected static IEnumerable<string> ObjectTypeOptions(IDesignContext ctx, Func<ObjectInfo, bool> condition)
        {
            return ObjectTypeOptions(ctx, null, condition);
        }

        /// <summary>
        /// The condition is applied first. A null supportedObjects list means no restriction by
        /// name.
        /// </summary>
        protected static IEnumerable<string> ObjectTypeOptions(IDesignContext ctx, IList<string> supportedObjects, Func<ObjectInfo, bool> condition)
        {
            return (ctx.SchemaProvider.GetObjects().Where(condition)
                .Where(objType => supportedObjects == null || supportedObjects.Contains(objType.Name)).Select(FormatObjectTypeOption));
        }

        private static string FormatObjectTypeOption(ObjectInfo obj)
        {
            return obj.Label + " [" + obj.Name + "]";
        }

        /// <summary>
        /// Returns the text after the last '[' without its final character. For example, "My Label
        /// [My_Name__c]" gives "My_Name__c". Text without '[' is returned unchanged.
        /// </summary>
        protected static string InternalObjectName(string objectNameDisplay)
        {
            if (!objectNameDisplay.Contains("["))
            {
                return objectNameDisplay;
            }
            var split = objectNameDisplay.Split('[');
            var name = split[split.Count() - 1];
            return name.Substring(0, name.Length - 1);
        }

        protected static IList<Filter> GetQueryFilters(IExecuteContext ctx, ObjectInfo obj)
        {
            var builder = new FilterBuilder(ctx.ActivityFilters, obj, ctx.DataProvider);
            return builder.Build();
        }

        protected static QueryBuilder QueryBuilder(IExecuteContext ctx, ObjectInfo obj, IList<FieldInfo> fields, IList<Filter> filters)
        {
            var builder = new QueryBuilder(obj.Name, fields.Select(field => field.Name));
            builder.AddFilters(filters);

            // The Order By input holds a field label, which is mapped to its API name. Descending
            // is read only when Order By is present and otherwise defaults to ascending.
            if (ctx.ContainsInput(Display.OrderBy))
            {
                var orderBy = ctx[Display.OrderBy].AsString();
                var descending = false;
                if (ctx.ContainsInput(Display.Descending))
                {
                    descending = ctx[Display.Descending].AsBoolean();
                }
                builder.AddOrderBy(obj.GetFieldByLabel(orderBy).Name, descending);
            }

            if (ctx.ContainsInput(Display.RecordLimit))
            {
                // Read as an unsigned 32-bit value.
                var limit = ctx[Display.RecordLimit].AsUInt32();
                builder.RecordLimit = limit;
            }
            return builder;
        }
    }
}
