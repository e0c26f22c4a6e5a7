/*
 * Attaches an internal property path, such as "Summary.EffectiveCpu", and its type to a published
 * property; ActivityData's display-name lookups read both. AllowMultiple is false, so each
 * property holds at most one.
 */
using System;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class InternalAttribute : Attribute
    {
        public string Name { get; set; }
        public Type Type { get; set; }

        public InternalAttribute(string name, Type type)
        {
            Name = name;
            Type = type;
        }
    }
}
