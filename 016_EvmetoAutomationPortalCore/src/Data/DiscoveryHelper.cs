/*
 * Runs the same property walk as DiscoverablePropertyVisitor, but takes a delegate instead of a
 * subclass. The handler gets each attributed property and its attribute, but not the source type.
 */
using System;
using System.Reflection;

namespace Evmeto.AutomationPortal.Core.Data;

public static class DiscoveryHelper
{
    public static void Discover(Type sourceType, Action<PropertyInfo, DiscoveryPropertyAttribute> handler)
    {
        var properties = sourceType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        foreach (var property in properties)
        {
            var discoveryProperty = property.GetCustomAttribute<DiscoveryPropertyAttribute>();
            if (discoveryProperty != null)
            {
                handler(property, discoveryProperty);
            }
        }
    }
}
