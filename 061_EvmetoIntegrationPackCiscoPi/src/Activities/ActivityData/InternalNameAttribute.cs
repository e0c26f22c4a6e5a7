/*
 * Attribute that tags a property with one name string, such as "deviceName". It can be used once
 * per property and is inherited by overrides.
 */
using System;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class InternalNameAttribute : Attribute
    {
        public string Name { get; set; }

        public InternalNameAttribute(string name)
        {
            Name = name;
        }
    }
}
