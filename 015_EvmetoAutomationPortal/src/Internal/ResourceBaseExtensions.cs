/*
 * Extension methods that turn resources into PSObjects through CustomObjectBuilder; automation
 * requests also get a Data property that RequestDataOutputBuilder builds from their request data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.AutomationPortal.Internal
{
    public static class ResourceBaseExtensions
    {
        public static PSObject ToCustomObject(this AutomationRequest source)
        {
            var result = CustomObjectBuilder.Build(Ensure.Any.IsNotNull(source, nameof(source)));
            // A null source.Data throws ArgumentNullException from CreateCustomObject, after the
            // base object has already been built.
            var data = RequestDataOutputBuilder.CreateCustomObject(source.Data);
            result.AddNoteProperty("Data", data);
            
            return result;
        }

        public static IList< PSObject> ToCustomObjectList(this IEnumerable<AutomationRequest> source)
        {
             return Ensure.Any.IsNotNull( source, nameof( source ) ).Select( ToCustomObject ).ToList();
        }

        /// <summary>
        /// A request whose static type is only ResourceBase binds here and gets no Data property.
        /// </summary>
        public static PSObject ToCustomObject(this ResourceBase source)
        {
            return CustomObjectBuilder.Build(source);
        }

        public static IList<PSObject> ToCustomObjectList(this IEnumerable<ResourceBase> source)
        {
            return CustomObjectBuilder.Build(source).ToList();
        }
    }
}
