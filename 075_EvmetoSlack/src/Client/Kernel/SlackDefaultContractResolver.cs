using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace Evmeto.Slack.Client.Kernel
{
    /// <summary>
    /// This is to in an attempt to eliminate the issue of getting
    /// errors where 'a property needs to be writable'.
    /// </summary>
    public sealed class SlackDefaultContractResolver : DefaultContractResolver
    {
        /// <summary>
        /// Lets Json.NET set properties that have a setter of any accessibility, including private
        /// ones, during deserialization.
        /// </summary>
        protected override JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            // Properties that are already writable are returned unchanged.
            if (property.Writable)
            {
                return property;
            }

            // Treat properties that have a setter of any accessibility as writable.

            PropertyInfo prop = member as PropertyInfo;
            // Fields and other non-property members keep the writability the base resolver gave
            // them.
            if (prop == null)
            {
                return property;
            }

            // Passing true to GetSetMethod also finds non-public setters, so a private setter
            // counts as well.
            bool hasSetter = prop.GetSetMethod(true) != null;
            property.Writable = hasSetter;

            return property;
        }
    }
}
