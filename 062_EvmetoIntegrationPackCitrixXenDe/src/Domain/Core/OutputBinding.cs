/*
 * Describes one result property to publish: its name on the object, its .NET type and the display
 * name shown to users.
 */
using System;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class OutputBinding
    {
        public OutputBinding(string propertyName, Type propertyType, string displayName)
        {
            PropertyName = propertyName;
            PropertyType = propertyType;
            DisplayName = displayName;
        }

        /// <summary>
        /// Without a display name, the property name is used for both.
        /// </summary>
        public OutputBinding(string propertyName, Type propertyType)
        {
            PropertyName = propertyName;
            PropertyType = propertyType;
            DisplayName = propertyName;
        }

        public String PropertyName { get; set; }
        public Type PropertyType { get; set; }
        public string DisplayName { get; set; }
    }
}
