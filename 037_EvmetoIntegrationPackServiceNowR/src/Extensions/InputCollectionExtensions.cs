/*
 * Null-guarded lookups on an Orchestrator input collection. TryGetValue never sets value to null:
 * a missing name gives NullRuntimeValue.Instance and returns false. ContainsAny and ContainsAll
 * check the given names against the collection's Names.
 */
using System;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Extensions
{
    public static class InputCollectionExtensions
    {
        public static bool TryGetValue(this IInputCollection source, string name, out IRuntimeValue value)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (source.Contains(name))
            {
                value = source[name];
                return true;
            }
            
            value = NullRuntimeValue.Instance;
            return false;
        }

        public static bool ContainsAny(this IInputCollection source, params string[] names)
        { 
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            
            // With no names given, ContainsAny returns false.
            return names.Any(x => source.Names.Contains(x));
        }
            
        public static bool ContainsAll(this IInputCollection source, params string[] names)
        { 
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            
            // With no names given, ContainsAll returns true, because All is true over an empty
            // sequence.
            return names.All(x => source.Names.Contains(x));
        }
    }
}
