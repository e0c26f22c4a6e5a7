/*
 * Base for walkers over a type's public instance properties that carry DiscoveryPropertyAttribute.
 * Subclasses supply HandleProperty, and Discover drives the walk.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

#pragma warning disable CS1591
namespace Evmeto.AutomationPortal.Core.Data;

public abstract class DiscoverablePropertyVisitor
{
    protected abstract void HandleProperty(Type sourceType, PropertyInfo property, DiscoveryPropertyAttribute discovery);

    [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
    protected void Discover<T>()
    {
        Discover(typeof(T));
    }

    public void Discover(Type sourceType)
    {
        var properties = sourceType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        foreach (var property in properties)
        {
            // Properties without the attribute, such as AutomationRequest.Data, are skipped;
            // inherited public ones like Created are visited too.
            var discoveryProperty = property.GetCustomAttribute<DiscoveryPropertyAttribute>();
            if (discoveryProperty != null)
            {
                HandleProperty(sourceType, property, discoveryProperty);
            }
        }
    }
}
