/*
 * Builds a PSObject from any object by reading, through reflection, each property whose
 * ZendeskPropertyInfo has an Output, and naming it with Output.Name.
 */
using System.Collections.Generic;
using System.Management.Automation;

using Evmeto.Zendesk.Library.Helpers;

namespace Evmeto.Zendesk.Extensions
{
    public class ZendeskObjectExtensionsCommon
    {
        public static PSObject ToPsObject(object obj,
            IEnumerable<ZendeskPropertyInfo> properties)
        {
            var psObj = new PSObject();

            foreach (ZendeskPropertyInfo property in properties)
            {
                // Properties without Output are left out entirely, so they never appear in command
                // results.
                if (property.Output != null)
                {
                    object value = property.Property.GetValue(obj,
                        null);
                    psObj.Properties.Add(new PSNoteProperty(property.Output.Name,
                        value));
                }
            }

            return psObj;
        }
    }
}
