/*
 * Reads one named property of a PSObject as a requested type. A missing property gives null, and a
 * null value gives the empty string for string or null otherwise. String and TimeSpan are parsed
 * from the value's text, and any other type is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class XenDesktopPsObject
    {
        private delegate object Parser(string value);
        private readonly PSObject _source;

        /// <summary>
        /// Only types in this table are converted; TimeSpan.Parse throws on text it cannot read.
        /// </summary>
        private readonly Dictionary<Type, Parser> _parsers = new Dictionary<Type, Parser>()
        {
            {typeof(string), (value) => value ?? string.Empty},
            {typeof(TimeSpan), (value) => TimeSpan.Parse(value)},
            
        };

        public XenDesktopPsObject(PSObject source)
        {
            _source = source;
        }
        
        public object GetValue(string name, Type type)
        {
            PSPropertyInfo property = _source.Properties[name];
            if (property == null)
            {
                return null;
            }
            else if (property.Value == null)
            {
                return type == typeof(string) ? string.Empty : null;
            }
            else if (type != null && _parsers.TryGetValue(type, out Parser parser))
            {
                return parser(property.Value.ToString());
            }

            return property.Value;
        }
    }
}
