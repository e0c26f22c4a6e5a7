/*
 * Reads the option list a discovery attribute names. The source string is taken as a public static
 * property on the resource type, and its value is returned as a sequence of objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Discovery
{
    public abstract class SmartDesignerBase : DiscoverablePropertyVisitor
    {
        protected IEnumerable<object> GetSmartPropertyOptions(Type sourceType, string source)
        {
            if (String.IsNullOrEmpty(source))
            {
                return Enumerable.Empty<object>();
            }

            // A null or empty name, or a name with no such property, yields an empty sequence.
            PropertyInfo property = sourceType.GetProperty(source, BindingFlags.Static | BindingFlags.Public);
            if (property == null)
            {
                return Enumerable.Empty<object>();
            }

            return (IEnumerable<object>)property.GetValue(null);
        }
    }
}
