/*
 * Adds lookup helpers to an Orchestrator input collection: TryGetValue for a single name, and
 * checks for whether any or all of a set of names are present. Each helper throws
 * ArgumentNullException for a null collection.
 */
using System;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Extensions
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

         // With no names, ContainsAny returns false and ContainsAll returns true, because
         // Enumerable.Any and All behave that way on an empty sequence.
         return names.Any(x => source.Names.Contains(x));
      }

      public static bool ContainsAll(this IInputCollection source, params string[] names)
      {
         if (source == null)
         {
            throw new ArgumentNullException("source");
         }

         return names.All(x => source.Names.Contains(x));
      }
   }
}
