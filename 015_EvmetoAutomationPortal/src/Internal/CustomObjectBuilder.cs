/*
 * Turns ResourceBase objects into PSObjects for PowerShell output. Build hands each resource to a
 * fresh SmartOutputVisitor, whose HandleProperty override reads a discovered property's value from
 * the stored source and adds it to the target PSObject under the attribute's name. Nested
 * resources and collections of resources are converted recursively, so the result is a tree of
 * PSObjects rather than raw resource instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Internal;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.AutomationPortal.Internal
{
    public static class CustomObjectBuilder
    {
        public static IEnumerable< PSObject> Build( IEnumerable<ResourceBase> source )
        {
            Ensure.Any.IsNotNull( source, nameof( source ) );

             // The projection is lazy: each enumeration builds new PSObjects, and a null element
             // throws only when it is reached.
             return source.Select( Build );
        }

        public static PSObject Build( ResourceBase source )
        {
            Ensure.Any.IsNotNull( source, nameof( source ) );
            var builder = new SmartOutputVisitor();
            return builder.Build( source );
        }


        private class SmartOutputVisitor : DiscoverablePropertyVisitor
        {
            private PSObject _target;
            private ResourceBase _source;

            public PSObject Build( ResourceBase source )
            {
                _source = Ensure.Any.IsNotNull( source, nameof( source ) );
                _target = new PSObject();
                // The runtime type is passed rather than ResourceBase, so the derived class's
                // properties are the ones examined.
                Discover(source.GetType());
                return _target;
            }

            protected override void HandleProperty( Type sourceType, PropertyInfo property,
                DiscoveryPropertyAttribute discovery )
            {
                var value = property.GetValue( _source );

                // Enums are considered scalar, whether they are [Flags] or not.
                if (value is Enum enumValue)
                {
                    value = enumValue.GetEnumDescription();
                }

                if ( value is ResourceBase resource )
                {
                    // A new visitor is needed because Build overwrites _source and _target, which
                    // would lose this object's state partway through its own walk.
                    var builder = new SmartOutputVisitor();
                    value = builder.Build( resource );
                }

                if ( value is IEnumerable<ResourceBase> resources )
                {
                    var builder = new SmartOutputVisitor();
                    // One visitor serves every element because each Build call resets its fields;
                    // ToArray runs the conversions now, one after another.
                    value = resources.Select( builder.Build )
                        .ToArray();
                }

                _target.AddNoteProperty( discovery.Name, value);
            }
        }
    }
}
